/*
 * Plays a bat swarm on the home screen: SpawnBats plays the swarm sound and switches the bat
 * particle object on.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeScreen : MonoBehaviour
{
    [SerializeField] private Button btnSpawnBats;

    [SerializeField] private GameObject BatParticleEffect;


    public void SpawnBats()
    {
        // Turning the object off first makes each call go through a fresh enable, even while the
        // effect is still showing.
        if (BatParticleEffect.gameObject.activeSelf)
        {
            BatParticleEffect.gameObject.SetActive(false);
        }

        AudioManager.AM.BatSwarm.Play();
        BatParticleEffect.gameObject.SetActive(true);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
