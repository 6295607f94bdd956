using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Holds one AudioSource per game sound, reached through AM and kept across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager AM;

    public AudioMixer Mixer;

    public AudioSource BatCatEnter;
    public AudioSource BatCatHurt;
    public AudioSource BatSwarm;
    public AudioSource ButtonClick;
    public AudioSource CatPurr;
    public AudioSource Chime;
    public AudioSource Crows;
    public AudioSource DrinkPotion;
    public AudioSource EvilLaugh;
    public AudioSource Explosion;
    public AudioSource FiveBellsChime;
    public AudioSource FourBellsChime;
    public AudioSource FrankieEnterSound;
    public AudioSource GameOver;
    public AudioSource GirlGrowl;
    public AudioSource InWave;
    public AudioSource LoonCall;
    public AudioSource LoonChatter;
    public AudioSource LoopDarkOne;
    public AudioSource ManHurt;
    public AudioSource NegativeChime;
    public AudioSource OpenBox;
    public AudioSource Ouch_Female;
    public AudioSource Owl;
    public AudioSource PositiveChime;
    public AudioSource PumpkinBurst;
    public AudioSource PumpkinTap;
    public AudioSource Rain;
    public AudioSource ShieldHit;
    public AudioSource StarPowerUp;
    public AudioSource ThreeBellsChime;
    public AudioSource TwoBellsChime;
    public AudioSource WolfHowl;

    private void Awake()
    {
        AM = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Several stars can be on screen at once; the sound starts only if it is not already playing.
    /// </summary>
    public void StarPowerUpPlay()
    {
        if (!StarPowerUp.isPlaying)
        {
            StarPowerUp.Play();
        }
    }
}
