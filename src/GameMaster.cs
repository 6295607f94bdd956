/*
 * Runs one game session as a scene-wide singleton. FixedUpdate adds to the run distance, starts
 * one of two special events and moves through moon phases by distance band. PhaseShift then raises
 * the global time scale, swaps backgrounds, weather and audio, and shows the phase banner.
 * Collectables reach UpdateScore, and hits reach ConsumeHitPoint; both share PlayerHitpoints and
 * the three heart icons with RestoreHitPoint and TransifgurePlayer. Pausing sets the time scale to
 * zero and resuming restores it from currTimeScale, which IncrementSpeed keeps equal to
 * Time.timeScale.
 */
using System;
using System.Linq;
using DG.Tweening;
using static DataAccess;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameMaster : MonoBehaviour
{
    public enum Phase
    {
        Crescent,
        Half,
        ThreeQuater,
        Full,
        Bloodmoon,
        Dark
    }

    [Tooltip("Default is 0.4f")] public float ScrollSpeed = 0.1f;
    [Tooltip("Default is 0.5f")] public float ScrollSpeedMax = 0.5f;


    public enum SpecialEvents
    {
        None,
        GhostUnlockable,
        DarkMoon
    }


    /// <summary>
    /// Assigned in Awake and used by other objects as GameMaster.GM; if several instances exist,
    /// the last one to run Awake wins.
    /// </summary>
    public static GameMaster GM;
    private Camera cam;

    private Vector2 ScrollOffset;

    [SerializeField] private Renderer background;
    [SerializeField] private GameObject PauseGrid;
    [SerializeField] private GameObject PauseMenu;
    [SerializeField] private Canvas UICanvas;
    [SerializeField] private Button PlayButton;
    [SerializeField] public Button PauseButton;
    [SerializeField] private Text txt;
    [SerializeField] public Button btnSpeedUp;
    [SerializeField] public Button btnSlowDown;

    /// <summary>
    /// Starts at 3 in Start, one point per visible heart icon (HP1 to HP3); TransifgurePlayer sets
    /// it to 4.
    /// </summary>
    public int PlayerHitpoints;
    [SerializeField] private Image HP1;
    [SerializeField] private Image HP2;
    [SerializeField] private Image HP3;
    public Image UIPlayerIcon;

    [SerializeField] public GameObject PlayerUIObjects;


    [SerializeField] private Text txtDistance;
    [SerializeField] private Text txtScore;


    public float Distance;
    public int Score;


    [SerializeField] private GameObject BackgroundFog;
    [SerializeField] private GameObject Fullmoon;
    [SerializeField] private GameObject Halfmoon;
    [SerializeField] private GameObject CrescentMoon;

    [SerializeField] private GameObject GameNotification;
    [SerializeField] private Text txtGameNotification;

    [SerializeField] private GameObject NewPhase;
    [SerializeField] private Text txtPhaseNumber;
    [SerializeField] private Text txtPhaseName;


    [SerializeField] public btnPlayerItem PlayerItem1;
    [SerializeField] public btnPlayerItem PlayerItem2;


    [SerializeField] private Controller[] Characters;

    [SerializeField] public GameObject TutorialPage;
    [SerializeField] public GameObject TutorialSpeedUp;
    [SerializeField] public GameObject TutorialSlowDown;
    [SerializeField] private GameObject TrailingGhost;

    [SerializeField] public GameObject DarkMoonEvent;

    /// <summary>
    /// Holds the time scale to return to after a pause; it only changes when IncrementSpeed runs.
    /// </summary>
    public float currTimeScale;
    /// <summary>
    /// Reset to 0 when the dark moon event begins; IncrementDarkMoonCounter ends the event on the
    /// call made while it is 2.
    /// </summary>
    public int DarkMoonCounter;

    public Controller Player;
    private DOTweenAnimation[] NotficationAnims;

    public bool Paused;

    public bool SpecialEventTriggered;

    public bool ShowingAdvert = false;

    public bool bGameOver = false;

    public bool FillBar;

    public bool BackgroundColorShift;
    public Phase currPhase;

    public SpecialEvents currEvent;

    /// <summary>
    /// Chosen once in Start: true allows only the ghost event at 280 to 300 m, false only the dark
    /// moon event at 880 to 900 m, so a run gets one of the two.
    /// </summary>
    private bool UnlockGhostEvent;


    [SerializeField] private GameObject FullMoonBackground;


    [SerializeField] private GameObject HalfMoonBackground;


    [SerializeField] private GameObject CrescentMoonBackground;


    [SerializeField] private GameObject DarkBackground;


    [SerializeField] private GameObject BloodMoonBackground;

    public bool GameStarted;

    /// <summary>
    /// Stops the 2000 m branch in FixedUpdate from repeating the notification and transfiguration
    /// every step.
    /// </summary>
    private bool DeathUnlocked;

    /// <summary>
    /// Hides the banner that PhaseShift turns on at its end.
    /// </summary>
    public void HidePhaseShiftMarker()
    {
        NewPhase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets currPhase first, so FixedUpdate's currPhase checks stop calling this again in the same
    /// band. Phase.Full has no setup and leaves the banner text empty.
    /// </summary>
    public void PhaseShift(Phase phase)
    {
        if (bGameOver)
            return;

        var PhaseName = string.Empty;
        var PhaseNumber = string.Empty;
        currPhase = phase;
        // Clears enemies before the scene changes, whichever phase is chosen.
        ObstacleSpawner.Spawner.ClearEnemies();
        switch (phase)
        {
            case Phase.Full:
                break;

            case Phase.Half:
                AudioManager.AM.TwoBellsChime.Play();
                PhaseName = "Half Moon";
                PhaseNumber = "Phase 2";
                HalfMoonBackground.gameObject.SetActive(true);
                // Speed steps add up: from a scale of 1, Half gives 1.2, Crescent 1.4, Dark 1.5
                // and Bloodmoon 1.7.
                IncrementSpeed(0.2f);
                Camera1.maincam.ToggleRain(true);

                AudioManager.AM.Owl.PlayDelayed(1f);

                // ConsumeHitPoint reads this flag, together with currPhase being Half, to turn a
                // fatal hit into a ghost transfiguration.
                Controller.Player.bPlayerHasMoved = false;
                break;

            case Phase.Crescent:
                AudioManager.AM.ThreeBellsChime.Play();
                PhaseName = "Crescent Moon";
                PhaseNumber = "Phase 3";
                CrescentMoonBackground.gameObject.SetActive(true);
                IncrementSpeed(0.2f);
                // A smaller interval means more frequent spawns; Bloodmoon lowers it again to 1.8.
                ObstacleSpawner.Spawner.EnemySpawnInterval = 2;
                Camera1.maincam.ToggleFog(false);
                Camera1.maincam.ToggleFogFilter(true);
                Camera1.maincam.ToggleRain(false);

                AudioManager.AM.LoonChatter.PlayDelayed(1f);
                break;

            case Phase.Dark:
                AudioManager.AM.FourBellsChime.Play();
                PhaseName = "Twilight";
                PhaseNumber = "Phase 4";
                DarkBackground.gameObject.SetActive(true);
                IncrementSpeed(0.1f);
                Camera1.maincam.ToggleFog(false);
                Camera1.maincam.ToggleFogFilter(false);
                Camera1.maincam.ToggleRain(false);

                AudioManager.AM.LoonCall.PlayDelayed(1f);

                break;

            case Phase.Bloodmoon:
                AudioManager.AM.FiveBellsChime.Play();
                PhaseName = "BloodMoon";
                PhaseNumber = "Phase 5";
                BloodMoonBackground.gameObject.SetActive(true);
                IncrementSpeed(0.2f);
                ObstacleSpawner.Spawner.EnemySpawnInterval = 1.8f;

                Camera1.maincam.ToggleFog(false);
                Camera1.maincam.ToggleFogFilter(false);
                Camera1.maincam.ToggleRain(false);
                AudioManager.AM.Crows.PlayDelayed(1f);
                Camera1.maincam.ThunderFlash();
                break;
        }


        txtPhaseName.text = PhaseName;
        txtPhaseNumber.text = PhaseNumber;

        NewPhase.gameObject.SetActive(true);
        BackgroundColorShift = true;
    }

    /// <summary>
    /// Time.timeScale is global, so this also speeds up FixedUpdate in real time, and distance,
    /// which grows per fixed step, builds up faster after each phase.
    /// </summary>
    public void IncrementSpeed(float step)
    {
        Time.timeScale += step;
        GM.currTimeScale = Time.timeScale;
    }

    /// <summary>
    /// Runs before any Start, so GM is set before other objects read it in their own Start.
    /// </summary>
    private void Awake()
    {
        GM = this;
        cam = Camera.main;
        Application.targetFrameRate = 30;

        if(MainMenu.Menu!=null)
        MainMenu.Menu.ShowMenu(MainMenu.MenuType.None);
    }

    private void Start()
    {
        // Unlike Awake, this uses MainMenu.Menu without a null check, so the menu must already
        // exist.
        MainMenu.Menu.bInGameMode = true;
        PlayerHitpoints = 3;
        // A player already in the scene is kept. Otherwise the prefab whose Type matches the saved
        // character is spawned; if none matches, no player is created.
        if (Controller.Player == null)
        {
            var player = Characters.Where(t => t.Type == DA.Data.currCharacter).FirstOrDefault();
            if (player != null)
            {
                Instantiate(player);
                UIPlayerIcon.sprite = player.PlayerIcon;
            }
        }

        PlayerItem1.Setup();
        PlayerItem2.Setup();

        AudioManager.AM.Rain.Stop();

        MainMenu.Menu.NewRecord.gameObject.SetActive(false);
        MainMenu.Menu.StoreLoaded = false;

        // Random.Range with ints excludes the max, so the result is 0 to 5. Four of the six values
        // (0 to 3) pick the ghost event, a two in three chance.
        var UnlockTypeRand = Random.Range(0, 6);
        if (UnlockTypeRand <= 3)
        {
            UnlockGhostEvent = true;
        }


        // Cached for InGameNotification, which restarts these tweens by index.
        NotficationAnims = GameNotification.GetComponents<DOTweenAnimation>();
    }

    private void Update()
    {
    }

    private void SetPlayerIcon()
    {
    }

    /// <summary>
    /// The first two calls play a chime and count 0 to 1 to 2. The third call ends the event, hides
    /// it and turns the player into a Bat.
    /// </summary>
    public void IncrementDarkMoonCounter()
    {
        if (DarkMoonCounter == 2)
        {
            currEvent = SpecialEvents.None;
            DarkMoonEvent.gameObject.SetActive(false);
            AudioManager.AM.BatSwarm.Play();
            FXHelper.FX.KillEnemyEffect(DarkMoonEvent.gameObject.transform.position, gameObject.transform);
            TransifgurePlayer(StoreItem.Type.Bat);
        }
        else
        {
            AudioManager.AM.PositiveChime.Play();
            DarkMoonCounter += 1;
        }
    }

    /// <summary>
    /// Distance grows by 0.1 per fixed step, so reaching 300 m takes 3000 steps.
    /// </summary>
    private void FixedUpdate()
    {
        if (!bGameOver && GameStarted)
        {
            Distance += 0.1f;
            txtDistance.text = $"Distance: {Mathf.RoundToInt(Distance)}m";

            // Each event's 20 m window and its currEvent check stop the event from starting again
            // on every step inside the window.
            if (Distance > 280 && Distance < 300 && currEvent != SpecialEvents.GhostUnlockable && UnlockGhostEvent)
            {
                currEvent = SpecialEvents.GhostUnlockable;
                Controller.Player.TrailingGameObject = Instantiate(GM.TrailingGhost);
            }
            else if (Distance > 880 && Distance < 900 && currEvent != SpecialEvents.DarkMoon && !UnlockGhostEvent)
            {
                currEvent = SpecialEvents.DarkMoon;
                DarkMoonEvent.gameObject.SetActive(true);

                DarkMoonCounter = 0;
            }

            // Below 300 m no band matches and the starting phase stays. Each later band shifts
            // only once because currPhase is compared first.
            if (Distance > 300 && Distance < 600)
            {
                if (currPhase != Phase.Half)
                    PhaseShift(Phase.Half);
            }
            else if (Distance > 600 && Distance < 900)
            {
                if (currPhase != Phase.Crescent)
                    PhaseShift(Phase.Crescent);
            }
            else if (Distance > 900 && Distance < 1200)
            {
                if (currPhase != Phase.Dark)
                    PhaseShift(Phase.Dark);
            }
            else if (Distance > 1200 && Distance < 2000)
            {
                if (currPhase != Phase.Bloodmoon)
                    PhaseShift(Phase.Bloodmoon);
            }
            else if (Distance >= 2000 && DeathUnlocked == false)
            {
                DeathUnlocked = true;
                InGameNotification("Death can now\nbe unlocked");

                TransifgurePlayer(StoreItem.Type.DeathCharacter);
            }
        }
    }

    /// <summary>
    /// Adds points by collectable type, and most candies also raise the matching saved candy count.
    /// A type with no case adds 0 but still refreshes the text. A heart also restores a hit point.
    /// </summary>
    public void UpdateScore(Collectable.CollectableType Type)
    {
        var PointsToGain = 0;
        switch (Type)
        {
            case Collectable.CollectableType.OrangeCandy:
                DA.Data.CandyStorage.OrangeCandy++;
                PointsToGain = 25;
                break;
            case Collectable.CollectableType.RedCandy:
                DA.Data.CandyStorage.RedCandy++;
                PointsToGain = 25;
                break;
            case Collectable.CollectableType.CreepyCandy:
                DA.Data.CandyStorage.CreepyCandy++;
                PointsToGain = 25;
                break;
            case Collectable.CollectableType.PumpkinCake:
                PointsToGain = 150;
                break;
            case Collectable.CollectableType.PumpkinCream:
                PointsToGain = 150;
                break;
            case Collectable.CollectableType.PurpleCandy:
                DA.Data.CandyStorage.PurpleCandy++;
                PointsToGain = 25;
                break;
            case Collectable.CollectableType.Liqourice:
                DA.Data.CandyStorage.LiquoriceCandy++;
                PointsToGain = 25;
                break;
            case Collectable.CollectableType.WickedWitchCandy:
                DA.Data.CandyStorage.WickedWitchCandy++;
                PointsToGain = 30;
                break;
            case Collectable.CollectableType.MonsterBox:
                DA.Data.CandyStorage.MonsterBoxesUnopened++;
                PointsToGain = 150;
                break;
            case Collectable.CollectableType.GreenCandy:
                DA.Data.CandyStorage.GreenCandy++;
                PointsToGain = 25;
                break;
            case Collectable.CollectableType.AcidPop:
                DA.Data.CandyStorage.AcidPop++;
                PointsToGain = 25;
                break;
            case Collectable.CollectableType.ShieldHit:
                PointsToGain = 10;
                break;
            case Collectable.CollectableType.InvincibilityStar:
                PointsToGain = 50;
                break;
            case Collectable.CollectableType.Heart:
                PointsToGain = 25;
                RestoreHitPoint();
                break;
        }

        Score += PointsToGain;
        txtScore.text = string.Format("Score: {0}", Score);
    }

    /// <summary>
    /// Raises hit points up to a cap of 3 and shows the heart for the new count. At 2 it goes to 3
    /// and shows HP3; at 3 it stays and HP3 is shown again.
    /// </summary>
    public void RestoreHitPoint()
    {
        if (PlayerHitpoints < 3)
            PlayerHitpoints += 1;

        if (PlayerHitpoints >= 3)
        {
            HP3.gameObject.SetActive(true);
        }
        else if (PlayerHitpoints == 2)
        {
            HP2.gameObject.SetActive(true);
        }
        else if (PlayerHitpoints == 1)
        {
            HP1.gameObject.SetActive(true);
        }
        else
        {
            // Reached only from a negative count: for example, -1 rises to 0 and ends the game.
            Controller.Player.GameOver();
        }
    }

    /// <summary>
    /// Plays a hurt sound for the character type. It then hides the heart for the current count and
    /// subtracts one: 3 hides HP3 and leaves 2, and 1 hides HP1 and leaves 0. A hit at 0 either
    /// ends the game or turns the player into a ghost.
    /// </summary>
    public void ConsumeHitPoint(StoreItem.Type Type)
    {
        if (Type == StoreItem.Type.DeathCharacter || Type == StoreItem.Type.MummyCharacter ||
            Type == StoreItem.Type.VladCharacter || Type == StoreItem.Type.FrankieCharacter)
        {
            AudioManager.AM.ManHurt.Play();
        }
        else if (Type == StoreItem.Type.BatCat)
        {
            AudioManager.AM.BatCatHurt.PlayDelayed(0.2f);
        }
        else if (Type == StoreItem.Type.Ghost)
        {
            AudioManager.AM.ManHurt.Play();
        }
        else if (Type == StoreItem.Type.Bat)
        {
            AudioManager.AM.GirlGrowl.Play();
        }
        else
        {
            AudioManager.AM.Ouch_Female.PlayDelayed(0.3f);
        }

        // Counts above 3 are clamped first, so the 4 set by TransifgurePlayer behaves like 3: HP3
        // is hidden and 2 remain.
        if (PlayerHitpoints >= 3)
        {
            PlayerHitpoints = 3;
            HP3.gameObject.SetActive(false);
        }
        else if (PlayerHitpoints == 2)
        {
            HP2.gameObject.SetActive(false);
        }
        else if (PlayerHitpoints == 1)
        {
            HP1.gameObject.SetActive(false);
        }
        else
        {
            // The ghost rescue needs the Half phase, a player that has not moved since Half began,
            // and a character that is not already a ghost. TransifgurePlayer sets 4, and the
            // decrement below leaves 3 with all hearts shown.
            if (Controller.Player.bPlayerHasMoved == false && (currPhase == Phase.Half) &&
                Type != StoreItem.Type.Ghost)
            {
                //TRANSFIGURE INTO GHOST!
                ObstacleSpawner.Spawner.ClearEnemies();
                TransifgurePlayer(StoreItem.Type.Ghost);
            }
            else
            {
                Controller.Player.GameOver();
            }
        }

        // Runs in every branch, including after GameOver, so the count can drop below zero.
        PlayerHitpoints -= 1;
    }


    /// <summary>
    /// The old player's position is saved before it is destroyed, and the new character spawns
    /// there with its prefab's rotation. Characters must hold a prefab of NewType, because the
    /// result of FirstOrDefault is used without a check.
    /// </summary>
    public void TransifgurePlayer(StoreItem.Type NewType)
    {
        var playerPos = Controller.Player.transform.position;
        // Becoming a ghost removes the trailing ghost and ends the ghost event.
        if (NewType == StoreItem.Type.Ghost)
        {
            Controller.Player.DestroyTrailingGameObject();
            currEvent = SpecialEvents.None;
        }

        Camera1.maincam.ThunderFlash();
        Destroy(Controller.Player.gameObject);
        var player = Characters.Where(t => t.Type == NewType).FirstOrDefault();
        var rot = player.transform.rotation;
        Instantiate(player, playerPos, rot);
        UIPlayerIcon.sprite = player.PlayerIcon;
        PlayerHitpoints = 4;
        HP1.gameObject.SetActive(true);
        HP2.gameObject.SetActive(true);
        HP3.gameObject.SetActive(true);
    }

    public void ShowPauseGrid(bool Enable)
    {
        PauseGrid.SetActive(Enable);
    }

    /// <summary>
    /// Toggles pause. Resuming restores currTimeScale and shows the HUD again; pausing sets the
    /// time scale to 0, opens the pause menu and hides the HUD.
    /// </summary>
    public void PauseGame()
    {
        AudioManager.AM.ButtonClick.Play();
        if (Paused)
        {
            Time.timeScale = currTimeScale;
            Paused = false;
            MainMenu.Menu.ShowMenu(MainMenu.MenuType.None);
            PauseButton.gameObject.SetActive(true);
            PlayerItem1.gameObject.SetActive(true);
            PlayerItem2.gameObject.SetActive(true);
            PlayerUIObjects.SetActive(true);
        }
        else
        {
            Time.timeScale = 0;
            Paused = true;
            MainMenu.Menu.ShowMenu(MainMenu.MenuType.Pause);
            PlayerUIObjects.SetActive(false);
            PauseButton.gameObject.SetActive(false);
            PlayerItem1.gameObject.SetActive(false);
            PlayerItem2.gameObject.SetActive(false);
        }

        // Hides the movement buttons while paused and shows them on resume; ToggleMovementButtons
        // also stops any held speed change.
        ToggleMovementButtons(!Paused);
    }

        /// <summary>
        /// Same toggle, but when pausing it opens OverrideMenu instead of the pause menu unless
        /// OverrideMenu is None. When resuming the argument is ignored.
        /// </summary>
        public void PauseGame(MainMenu.MenuType OverrideMenu = MainMenu.MenuType.None)
    {
        AudioManager.AM.ButtonClick.Play();
        if (Paused)
        {
            Time.timeScale = currTimeScale;
            Paused = false;
            MainMenu.Menu.ShowMenu(MainMenu.MenuType.None);
            PauseButton.gameObject.SetActive(true);
            PlayerItem1.gameObject.SetActive(true);
            PlayerItem2.gameObject.SetActive(true);
            PlayerUIObjects.SetActive(true);
        }
        else
        {
            Time.timeScale = 0;
            Paused = true;
            if(OverrideMenu!=MainMenu.MenuType.None)
                MainMenu.Menu.ShowMenu(OverrideMenu);
            else
                MainMenu.Menu.ShowMenu(MainMenu.MenuType.Pause);
            PlayerUIObjects.SetActive(false);
            PauseButton.gameObject.SetActive(false);
            PlayerItem1.gameObject.SetActive(false);
            PlayerItem2.gameObject.SetActive(false);
        }

        ToggleMovementButtons(!Paused);
    }

    /// <summary>
    /// Stops both speed changes in either direction, so an effect from a held button does not carry
    /// over while the buttons are hidden.
    /// </summary>
    public void ToggleMovementButtons(bool Enabled)
    {
        btnSpeedUp.gameObject.SetActive(Enabled);
        btnSlowDown.gameObject.SetActive(Enabled);

        SpeedUpStop();
        SlowDownStop();
    }

    public void RefreshUIItems()
    {
        PlayerItem1.Setup();
        PlayerItem2.Setup();
    }

    /// <summary>
    /// This and the three methods after it pass button events on to Controller.Player, read on each
    /// call because TransifgurePlayer can replace the player.
    /// </summary>
    public void SpeedUp()
    {
        Controller.Player.SpeedUp();
    }

    public void SpeedUpStop()
    {
        Controller.Player.SpeedUpStop();
    }

    public void SlowDown()
    {
        Controller.Player.SlowDown();
    }

    public void SlowDownStop()
    {
        Controller.Player.SlowDownStop();
    }

    /// <summary>
    /// If the notification is already showing, every tween on it restarts. With DelayMessage, the
    /// tween at index 1 is paused straight after its restart. If it is hidden, it is just switched
    /// on. The text is set in both cases.
    /// </summary>
    public void InGameNotification(string msg, bool DelayMessage = false)
    {
        if (GameNotification.activeSelf)
        {
            for (var i = 0; i < NotficationAnims.Length; i++)
            {
                NotficationAnims[i].DORestart();


                if (i == 1 && DelayMessage)
                {
                    NotficationAnims[i].tween.Pause();
                }
            }
        }
        else
        {
            GameNotification.gameObject.SetActive(true);
        }

        txtGameNotification.text = msg;
    }
}
