/*
 * Creates the audio manager and loads the audio data of every child audio source's clip. It then
 * starts loading scene index 1 asynchronously. All of this begins in Awake, as soon as the loading
 * scene opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    [SerializeField] private AudioManager AMPrefab;
    private AsyncOperation ao;
    private bool AudioReady;

    private void Awake()
    {
        // Instantiate runs the prefab's Awake at once; AudioManager.AM must be set by then,
        // because CycleThroughAudioClips reads it next.
        var instance = Instantiate(AMPrefab);
        instance.name = "AudioManager";
        Debug.Log("Loading screen waS HERE.");
        CycleThroughAudioClips();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// AudioReady is already true when this starts, so the loop ends at once; the scene load
    /// carries on in the background anyway.
    /// </summary>
    IEnumerator LoadLevelAsync()
    {
        ao = SceneManager.LoadSceneAsync(1);

        while (!ao.isDone && !AudioReady)
        {
            yield return null;
        }
    }

    public void CycleThroughAudioClips()
    {
        var sources = AudioManager.AM.GetComponentsInChildren<AudioSource>();
        Debug.Log("sources found: " + sources.Length);
        for (var i = 0; i < sources.Length; i++)
        {
            Debug.Log(string.Format("{0} audio clip loaded", sources[i].name));
            // Loads each clip's sample data now rather than at its first play.
            sources[i].clip.LoadAudioData();
        }

        Debug.Log("clips done loading?");
        AudioReady = true;
        StartCoroutine(LoadLevelAsync());
    }
}
