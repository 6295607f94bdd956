/*
 * Drives the player character. Start registers this instance with Controller.Player and
 * GameMaster, loads the saved speed and plays an entry sound chosen by character type. Each frame,
 * Update moves the player toward TargetPos; the hold-button handlers push that target 5 units per
 * frame, and the release handlers snap it back. Triggers are handled by lowercased tag: hazards
 * are destroyed with effects and vibration and cost a hit point unless the star shield or a Dark
 * Moon bat rule spares the player, while pickups play sounds and effects. GameOver hides the
 * player, shows the game-over menu and saves the incremented games-played count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;

public class Controller : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it refers to whichever Controller started most recently.
    /// </summary>
    public static Controller Player;
    public StoreItem.Type Type;
    [SerializeField]
    private GameObject FairyDust;
    public GameObject TrailingGameObject;
    public enum ControlType
    {
        Keyboard,
        TouchScreen
    }

    public enum Direction
    {
        Up,
        Down,
        None
    }

    public enum SwipeDirection
    {
        None,
        Left,
        LongLeft,
        Right,
        LongRight,
        Up,
        LongUp,
        Down,
        LongDown
    }

    private Vector3 touchPosition;
    public SwipeDirection CurrentSwipe { get; set; }
    private Camera MainCam;
    private Touch currentTouch;
    private Ray ray;
    private Rigidbody2D Body;
    private ControlType ControllerType;

    public bool bIsAlive;
    private bool InputUp;
    private bool InputDown;
    private bool InputLeft;
    private bool InputRight;
    private Vector3 TargetPos, MaxPosX;
    private SpriteRenderer Sprite;
    private PolygonCollider2D collider;
    [SerializeField]
    private GameObject TouchButton;
    [SerializeField]
    private GameObject PlayerHurt;
    [SerializeField]
    public Sprite PlayerIcon;
    /// <summary>
    /// Holds the speed loaded in Start; SpeedBoost restores it when the boost ends.
    /// </summary>
    private float DefaultSpeed;
    public bool Invulnerable;
    /// <summary>
    /// The GameMaster distance at which the shield ends; Update compares it against the run's
    /// distance.
    /// </summary>
    public float InvulnerableDistance;

    [SerializeField]
    private GameObject InvulnerableEffect;

    public bool SpellReady;
    private bool bWait;

    private float swipeResistanceX = 50.0f;
    private float swipeResistanceY = 50.0f;

    private float longSwipeResistanceX = 50.0f;
    private float longSwipeResistanceY = 50.0f;

    private bool Move;
    public float MovementSpeedVertical = 0.1f;
    public float MovementSpeedHorizontal = 0.1f;
    public UnityEngine.UI.Image UISpeedBoost;
    public UnityEngine.UI.Image UIFireBall;
    public UnityEngine.UI.Image UIPowerBlast;
    [SerializeField]
    private GameObject FireBallPrefab;
    [SerializeField]
    private GameObject PowerBlastPrefab;
    RaycastHit rayHitInfo = new RaycastHit();
    
    const int SWIPE_MIN_DISTANCE = 35;
    Vector2 touchStartPoint;
    Vector2 touchMovePoint;

    private Direction currDirection;

    /// <summary>
    /// Units per second passed to MoveTowards in Update, used on both axes.
    /// </summary>
    public float VerticalMovementSpeed = 0.0f;
    /// <summary>
    /// Update moves the player only while this is true. It is cleared when the player reaches
    /// TargetPos and set again by button holds and Respawn.
    /// </summary>
    public bool MovePlayer;
    public bool RightKeyPressed;
    public bool LeftKeyPressed;
    private float step;
    /// <summary>
    /// Set on the first button hold; nothing in this class clears it.
    /// </summary>
    public bool bPlayerHasMoved;

    void Awake()
    {
        
    }

    void Start()
    {
        this.MainCam = Camera.main;
        Player = this;
        this.bIsAlive = true;
        this.ControllerType = ControlType.TouchScreen;
        this.TargetPos = this.transform.position;
        this.Body = this.GetComponent<Rigidbody2D>();
        this.Sprite = this.GetComponent<SpriteRenderer>();
        this.collider = this.GetComponent<PolygonCollider2D>();
        // A saved speed of 0 is treated as unset and falls back to 5.
        if (DataAccess.DA.Data.PlayerSpeed == 0)
        {
            this.VerticalMovementSpeed = 5.0f;
        }
        else
        {
            this.VerticalMovementSpeed = DataAccess.DA.Data.PlayerSpeed;
        }
        this.DefaultSpeed = this.VerticalMovementSpeed;

        if (DataAccess.DA.Data.EnableFairyDust)
        {
            FairyDust.gameObject.SetActive(true);
        }

        this.MovePlayer = true;

        GameMaster.GM.Player = this;

        if (this.Type == StoreItem.Type.DeathCharacter)
        {
            AudioManager.AM.EvilLaugh.Play();
        }
        else if (this.Type == StoreItem.Type.BatCat)
        {
            AudioManager.AM.BatCatEnter.PlayDelayed(0.5f);
        }
        else if (this.Type == StoreItem.Type.FrankieCharacter)
        {
            AudioManager.AM.FrankieEnterSound.PlayDelayed(0.5f);
        }
        else if (this.Type == StoreItem.Type.ElsaCharacter)
        {
            AudioManager.AM.GirlGrowl.PlayDelayed(0.5f);
        }
    }

    public void TurnOffInvincibility()
    {
        // Acts on the static Player instance rather than on this component.
        Player.InvincibilityToggle(false);
    }

    public void InvincibilityToggle(bool Enable)
    {
        if (Enable)
        {
            // Example: collected at distance 120, the shield lasts until distance 170.
            this.InvulnerableDistance = GameMaster.GM.Distance + 50;
            AudioManager.AM.LoopDarkOne.PlayDelayed(0.2f);
            AudioManager.AM.InWave.Play();
        }
        else
        {
            AudioManager.AM.LoopDarkOne.Stop();
            AudioManager.AM.InWave.Stop();
        }

        this.Invulnerable = Enable;

        if (this.InvulnerableEffect != null)
        {
            this.InvulnerableEffect.gameObject.SetActive(Enable);
        }
    }

    public void SpeedUp()
    {
        this.RightKeyPressed = true;
    }

    public void SpeedUpStop()
    {
        this.RightKeyPressed = false;
        // While the button is held, the target runs far ahead of the player; snapping its x to the
        // current position makes Update stop horizontal travel as soon as the button is released.
        this.TargetPos = new Vector3(transform.position.x, TargetPos.y, 0);
    }

    public void SlowDown()
    {
        this.LeftKeyPressed = true;
    }

    public void SlowDownStop()
    {
        this.LeftKeyPressed = false;
        this.TargetPos = new Vector3(transform.position.x, TargetPos.y, 0);
    }

    public void ToggleTouchButton(bool Enable)
    {
        this.TouchButton.gameObject.SetActive(Enable);
    }

    // Update is called once per frame
    void Update()
    {
        // The star's shield ends once the run passes the distance recorded when it was collected.
        if (this.Invulnerable && GameMaster.GM.Distance >= this.InvulnerableDistance)
        {
            TurnOffInvincibility();
        }

        if (this.RightKeyPressed)
        {
            bPlayerHasMoved = true;
            this.MovePlayer = true;
            // Adds 5 units every frame the button is held, so the target pulls ahead while actual
            // travel is capped by the per-frame step below.
            this.TargetPos = new Vector3(this.TargetPos.x + 5, TargetPos.y, 0);
        }
        else if (this.LeftKeyPressed)
        {
            bPlayerHasMoved = true;
            this.MovePlayer = true;
            this.TargetPos = new Vector3(this.TargetPos.x - 5, TargetPos.y, 0);
        }

        if (bPlayerHasMoved)
        {
            // Any movement during the half phase of the GhostUnlockable event destroys the
            // trailing object, which also ends the event.
            if (GameMaster.GM.currEvent == GameMaster.SpecialEvents.GhostUnlockable && GameMaster.GM.currPhase == GameMaster.Phase.Half)
            {
                DestroyTrailingGameObject();
            }
        }

        if (this.isActiveAndEnabled && this.MovePlayer == true)
        {
            if (this.transform.position != this.TargetPos)
            {
                bool bMove = false;
                // A target at or left of x 0 allows movement only while x is at least -10, and a
                // target right of 0 only while x is below 10. Example: with the target at -30 the
                // player moves until it passes -10, overshooting by at most one step, and then
                // holds there; MovePlayer stays true because the target is never reached.
                if (TargetPos.x <= 0)
                {
                    if (transform.position.x >= -10)
                    {
                        bMove = true;
                    }
                }

                if (TargetPos.x > 0)
                {
                    if (transform.position.x < 10)
                    {
                        bMove = true;
                    }
                }

                if (bMove)
                {
                    // Example: at speed 5 and 60 frames per second, the step is about 0.083 units
                    // per frame.
                    step = this.VerticalMovementSpeed * Time.deltaTime;
                    // TargetPos is built with z 0; using the transform's own z leaves depth
                    // unchanged.
                    var xTarget = new Vector3(TargetPos.x, TargetPos.y, transform.position.z);
                    this.transform.position = Vector3.MoveTowards(this.transform.position, xTarget, step);
                }
            }
            else
            {
                this.MovePlayer = false;
            }

        }

    }

    private void MouseMovement()
    {
    }

    private void TouchInput()
    {
    }

    private void MoveHorizontal()
    {
        // New arrow-key input is read only when x exactly equals the target, and a press moves the
        // target 10 units from the current position.
        if (this.transform.position.x == TargetPos.x)
        {
            InputLeft = Input.GetKeyDown(KeyCode.LeftArrow);
            InputRight = Input.GetKeyDown(KeyCode.RightArrow);

            if (InputLeft)
            {
                this.TargetPos = new Vector2(this.transform.position.x - 10, this.transform.position.y);
            }
            else if (InputRight)
            {
                this.TargetPos = new Vector2(this.transform.position.x + 10, this.transform.position.y);
            }
        }
    }

    private void MoveVertical()
    {
        if (this.transform.position.y == TargetPos.y)
        {
            InputUp = Input.GetKeyDown(KeyCode.UpArrow);
            InputDown = Input.GetKeyDown(KeyCode.DownArrow);

            if (InputUp)
            {
                this.TargetPos = new Vector2(this.transform.position.x, this.transform.position.y + 10);
            }
            else if (InputDown)
            {
                this.TargetPos = new Vector2(this.transform.position.x, this.transform.position.y - 10);
            }
        }
    }

    public void CastSpell()
    {
        if (!this.SpellReady)
        {
            return;
        }

        StartCoroutine(CoolDown(1f));

    }

    private IEnumerator CoolDown(float time)
    {
        yield return new WaitForSeconds(time);
        this.SpellReady = true;
    }

    private void CleanSlate()
    {
    }

    /// <summary>
    /// After the delay, this re-enables the sprite and collider, places the player at a fixed spawn
    /// point and sets a target 3 units to the right, so Update walks the player in.
    /// </summary>
    public IEnumerator Respawn(float time)
    {
        yield return new WaitForSeconds(time);
        this.TogglePlayer(true);
        this.bIsAlive = true;
        this.transform.position = new Vector2(-8.83f, -0.94f);
        this.TargetPos = new Vector2(-5.83f, -0.94f);
        this.MovePlayer = true;
    }

    /// <summary>
    /// Sets speed to 6 for 20 seconds and then restores DefaultSpeed. A second pickup starts
    /// another coroutine, so the first one to finish resets the speed while the later one's time is
    /// still running.
    /// </summary>
    public IEnumerator SpeedBoost()
    {
        this.VerticalMovementSpeed = 6.0f;
        this.UISpeedBoost.gameObject.SetActive(true);
        yield return new WaitForSeconds(20);
        this.VerticalMovementSpeed = DefaultSpeed;
        this.UISpeedBoost.gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Tags are lowercased; cases with no body ignore the pickup.
        switch (coll.tag.ToLower())
        {
            case "gold":
                
                break;

            case "speedboost":
                StartCoroutine(SpeedBoost());
                break;

            case "firespell":
                
                break;

            case "lifeorb":
                
                break;

            case "powerblastspell":
                
                break;

            case "invincibilitystar":
                this.InvincibilityToggle(true);
                break;

            case "enemy":
            case "vines":
            case "obstacle":

                var hazzard = true;
                // Destroy is deferred until the end of the frame, so coll.gameObject.name can
                // still be read below.
                FXHelper.FX.KillEnemyEffect(coll.transform.position, coll.gameObject.transform);
                Destroy(coll.gameObject);
                MMVibrationManager.Haptic(HapticTypes.HeavyImpact);

                // During the dark phase of Dark Moon, hitting anything not named Bat1 ends the
                // event and hides it. Hitting Bat1 instead advances the dark moon counter and
                // costs no hit point.
                if (GameMaster.GM.currEvent == GameMaster.SpecialEvents.DarkMoon && GameMaster.GM.currPhase == GameMaster.Phase.Dark)
                {
                    if (coll.gameObject.name != "Bat1")
                    {
                        GameMaster.GM.currEvent = GameMaster.SpecialEvents.None;
                        GameMaster.GM.DarkMoonEvent.gameObject.SetActive(false);
                        FXHelper.FX.KillEnemyEffect(GameMaster.GM.DarkMoonEvent.gameObject.transform.position, this.gameObject.transform);
                    }
                    else
                    {
                        hazzard = false;
                        GameMaster.GM.IncrementDarkMoonCounter();
                    }
                }

                // The shield overrides every other case: the hit scores ShieldHit and costs
                // nothing.
                if (this.Invulnerable)
                {
                    hazzard = false;
                    GameMaster.GM.UpdateScore(Collectable.CollectableType.ShieldHit);
                    AudioManager.AM.ShieldHit.Play();
                }

                if (hazzard)
                {
                    // Turning the hurt effect off first means it is re-enabled on every hit, even
                    // if it is still showing.
                    if (this.PlayerHurt.gameObject.activeSelf)
                    {
                        this.PlayerHurt.gameObject.SetActive(false);
                    }

                    this.PlayerHurt.gameObject.SetActive(true);
                    GameMaster.GM.ConsumeHitPoint(Type);
                }

                break;

            // Tutorial obstacles show the hurt effect and vibrate but never call ConsumeHitPoint.
            case "tutorialobstacle":
                FXHelper.FX.KillEnemyEffect(coll.transform.position, coll.gameObject.transform);
                if (this.PlayerHurt.gameObject.activeSelf)
                {
                    this.PlayerHurt.gameObject.SetActive(false);
                }

                this.PlayerHurt.gameObject.SetActive(true);
                Destroy(coll.gameObject);
                MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
                break;

            case "healthpotion":
                MMVibrationManager.Haptic(HapticTypes.MediumImpact);
                AudioManager.AM.Chime.Play();
                AudioManager.AM.DrinkPotion.PlayDelayed(0.2f);
                FXHelper.FX.HealthPotion(coll.transform.position, coll.gameObject.transform);
                if (Type == StoreItem.Type.BatCat)
                {
                    AudioManager.AM.CatPurr.PlayDelayed(0.3f);
                }
                break;

            case "monsterbox":
                MMVibrationManager.Haptic(HapticTypes.MediumImpact);
                AudioManager.AM.Chime.Play();
                FXHelper.FX.MonsterBox(coll.transform.position, coll.gameObject.transform);
                break;

            case "candy":
                MMVibrationManager.Haptic(HapticTypes.MediumImpact);
                AudioManager.AM.Chime.Play();
                FXHelper.FX.Magic(coll.transform.position, coll.gameObject.transform);
                break;
        }
    }

    public void ClearActiveSpell()
    {
        this.UIPowerBlast.gameObject.SetActive(false);
        this.UIFireBall.gameObject.SetActive(false);
    }

    /// <summary>
    /// Non-trigger collisions with obstacles or enemies cost a hit point without checking
    /// Invulnerable.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag.ToLower() == "obstacle")
        {
            GameMaster.GM.ConsumeHitPoint(Type);
        }
        else if (coll.gameObject.tag.ToLower() == "enemy")
        {
            GameMaster.GM.ConsumeHitPoint(Type);
        }
    }

    /// <summary>
    /// Both game counters are incremented before SaveLocalData, so the saved data includes this
    /// game.
    /// </summary>
    public void GameOver()
    {
        AudioManager.AM.GameOver.Play();
        GameMaster.GM.bGameOver = true;
        GameMaster.GM.Player.gameObject.SetActive(false);
        MainMenu.Menu.ShowMenu(MainMenu.MenuType.GameOver);
        MainMenu.Menu.CalculateScore();
        GameMaster.GM.ToggleMovementButtons(false);        
        GameMaster.GM.PlayerUIObjects.SetActive(false);
        GameMaster.GM.PauseButton.gameObject.SetActive(false);
        GameMaster.GM.PlayerItem1.gameObject.SetActive(false);
        GameMaster.GM.PlayerItem2.gameObject.SetActive(false);
        DataAccess.DA.Data.Data.GamesPlayed++;
        DataAccess.DA.Data.cache.GamesPlayed++;
        DataAccess.DA.SaveLocalData();
    }

    void OnDestroy()
    {
        // Stops the shield's looping sounds if the player is destroyed while shielded.
        if (this.Invulnerable)
        {
            InvincibilityToggle(false);
        }
    }

    private void TogglePlayer(bool Enable)
    {
        this.Sprite.enabled = Enable;
        this.collider.enabled = Enable;
    }

    public void DestroyTrailingGameObject()
    {
        if (this.TrailingGameObject != null)
        {
            // The current event is cleared only when a trailing object exists to destroy.
            GameMaster.GM.currEvent = GameMaster.SpecialEvents.None;
            Destroy(this.TrailingGameObject);
        }
    }
}
