using UnityEngine;

/// <summary>
/// The main camera's weather: rain, fog, a fog filter and the thunder flash, reached through maincam.
/// </summary>
public class Camera1 : MonoBehaviour
{
    public static Camera1 maincam;

    [SerializeField] private GameObject Rain;
    [SerializeField] private GameObject Fog;
    [SerializeField] private GameObject FogFilter;
    [SerializeField] private GameObject ThunderFlashEffect;

    private void Awake()
    {
        maincam = this;
    }

    public void ToggleRain(bool Enable)
    {
        Rain.SetActive(Enable);
        if (Enable)
        {
            AudioManager.AM.Rain.Play();
        }
        else
        {
            AudioManager.AM.Rain.Stop();
        }
    }

    public void ToggleFog(bool Enable)
    {
        Fog.SetActive(Enable);
    }

    public void ToggleFogFilter(bool Enable)
    {
        FogFilter.SetActive(Enable);
    }

    /// <summary>
    /// Turning the flash off first replays it from the start.
    /// </summary>
    public void ThunderFlash()
    {
        ThunderFlashEffect.SetActive(false);
        ThunderFlashEffect.SetActive(true);
    }
}
