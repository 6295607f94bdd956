/*
 * Drives a side-scrolling level by spawning content and scrolling it left. Update moves three
 * container objects toward a point 15 units to their left, each at a different speed, and spawned
 * objects are parented to these containers so they scroll with them. Start either runs the
 * first-play tutorial or goes straight to StartLevel. The tutorial is a step sequence in
 * ContinueTutorial, advanced by timers or by outside calls. StartLevel launches self-rescheduling
 * coroutines for collectables, enemies, vines, foreground and background; each one waits, spawns
 * one object and then starts a fresh copy of itself. Other scripts reach the instance through the
 * static Spawner, which Awake sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class ObstacleSpawner : MonoBehaviour {


  /// <summary>
  /// Assigned in Awake, so any script that reads it before this object's Awake sees null.
  /// </summary>
  public static ObstacleSpawner Spawner;

  /// <summary>
  /// Prefabs copied into the obstaclesForSpawing pool by InitializeObstacles, three instances per
  /// prefab.
  /// </summary>
  [SerializeField]
  private GameObject[] obstacles;
  /// <summary>
  /// Enemy prefabs act as position templates: each spawn takes the prefab's own y and rotation and
  /// its x shifted 19.1 units right.
  /// </summary>
  [SerializeField]
  private GameObject[] Enemies;
  /// <summary>
  /// Random.Range(0, 0) returns 0, so indexing an empty rare, uncommon or common array throws. The
  /// tutorial also needs common[0], common[1] and rare[0] to exist.
  /// </summary>
  [SerializeField]
  private GameObject[] rare;
  [SerializeField]
  private GameObject[] uncommon;
  [SerializeField]
  private GameObject[] common;


  /// <summary>
  /// Phase3Exclusive is drawn in the Crescent phase and Phase4Exclusive in the Bloodmoon phase;
  /// each must be non-empty once its phase can occur.
  /// </summary>
  [SerializeField]
  private GameObject[] Phase3Exclusive;
  [SerializeField]
  private GameObject[] Phase4Exclusive;

  [SerializeField]
  private LayerMask ObstacleLayerMask;
  [SerializeField]
  private Sprite[] Background;
  [SerializeField]
  private Sprite[] midground;
  [SerializeField]
  private Sprite[] Foreground;
  [SerializeField]
  private GameObject[] Vines;
  [SerializeField]
  private GameObject ForegroundObjectPrefab;
  [SerializeField]
  private GameObject BackgroundObjetPrefab;
  [SerializeField]
  private GameObject InteractableObjectPrefab;

  /// <summary>
  /// Pool of inactive obstacle instances built in Awake.
  /// </summary>
  private List<GameObject> obstaclesForSpawing = new List<GameObject>();

  /// <summary>
  /// Per-frame distance for Container; the slow and fast containers move half and ten times this.
  /// </summary>
  float step;
  /// <summary>
  /// Created fresh in Awake, so any object assigned in the inspector is replaced.
  /// </summary>
  public GameObject Container;

  public GameObject SlowMovingContainer;
  public GameObject FastMovingContainer;

  /// <summary>
  /// Added to each container's own x to form its MoveTowards target; Start sets it to -15, so
  /// motion is leftward.
  /// </summary>
  float TargetXPos;

  [SerializeField]
  private float MovementMulitplier;
  [SerializeField]
  private float MovementSpeed;
  [SerializeField]
  private float VineSpawnSpeed;

  [SerializeField]
  public float EnemySpawnInterval;


  public List<NPC> ActiveEnemies;
  //Tutorial Configuration
  [SerializeField]
  private GameObject TutorialItemIndicator;
  /// <summary>
  /// Index of the next tutorial step; ContinueTutorial runs that step and then increments it.
  /// </summary>
  public int TutorialStep;
  /// <summary>
  /// Steps 0, 3, 5, 7 and 9 schedule their successor through NextStep. Steps 1, 2, 4, 6 and 8 start
  /// no timer, so the tutorial waits until ContinueTutorial is called again from outside this
  /// method. Step 10 starts the real level, and any call after it only increments the counter.
  /// </summary>
  public void ContinueTutorial() {

    if (TutorialStep == 0) {
      // The pause and both item buttons are disabled here; nothing in this class enables them
      // again.
      GameMaster.GM.PauseButton.interactable = false;
      GameMaster.GM.PlayerItem1.GetComponent<Button>().interactable = false;
      GameMaster.GM.PlayerItem2.GetComponent<Button>().interactable = false;
      GameMaster.GM.InGameNotification("Hiya friend!", false);
      StartCoroutine(NextStep(3));
    } else if (TutorialStep == 1) {
      GameMaster.GM.TutorialPage.gameObject.SetActive(true);
      GameMaster.GM.TutorialSpeedUp.gameObject.SetActive(true);
      GameMaster.GM.TutorialSlowDown.gameObject.SetActive(false);
      // Placed at x 9, the same right-hand spot SpawnCollectables uses, and flagged IsTutorialItem
      // on its Collectable.
      GameObject Candy = Instantiate(common[0], new Vector3(9, 10.3f, 0), Quaternion.identity);
      Candy.GetComponentInChildren<Collectable>().IsTutorialItem = true;
      GameMaster.GM.InGameNotification("Speed up to\ncollect the candy", false);
    } else if (TutorialStep == 2) {
      GameMaster.GM.TutorialSpeedUp.gameObject.SetActive(false);
      GameMaster.GM.TutorialSlowDown.gameObject.SetActive(true);
      // The left-hand x of -6 pairs with the slow-down prompt, mirroring the speed-up candy on the
      // right.
      GameObject Candy2 = Instantiate(common[1], new Vector3(-6, 10.3f, 0), Quaternion.identity);
      Candy2.GetComponentInChildren<Collectable>().IsTutorialItem = true;
      GameMaster.GM.InGameNotification("Slow down to\ncollect the candy", false);
    } else if (TutorialStep == 3) {
      GameMaster.GM.TutorialPage.gameObject.SetActive(false);
      GameMaster.GM.InGameNotification("Nice Job!", false);
      StartCoroutine(NextStep(3));
    } else if (TutorialStep == 4) {
      GameObject Candy2 = Instantiate(rare[0], new Vector3(9, 10.3f, 0), Quaternion.identity);
      Candy2.GetComponentInChildren<Collectable>().IsTutorialItem = true;
      GameMaster.GM.InGameNotification("Collect the\nmonster box", false);
    } else if (TutorialStep == 5) {
      GameMaster.GM.InGameNotification("You can open that\nlater in the store", false);
      StartCoroutine(NextStep(3));
    } else if (TutorialStep == 6) {
      GameMaster.GM.InGameNotification("Now lets dodge\nsome monsters!", false);
      SpawnTutorialMonster();
    } else if (TutorialStep == 7) {
      GameMaster.GM.InGameNotification("Good Job!", false);
      StartCoroutine(NextStep(3));
    } else if (TutorialStep == 8) {
      GameMaster.GM.InGameNotification("Here's some stuff on the\nhouse to get you started!", false);
      // Opens the welcome package menu; no timer follows, so step 9 waits for another call.
      MainMenu.Menu.ShowMenu(MainMenu.MenuType.WelcomePackage);
    } else if (TutorialStep == 9) {
      GameMaster.GM.InGameNotification("Don't forget to\ntry your new items!", true);
      TutorialItemIndicator.gameObject.SetActive(true);
      // Waits 4.5 seconds instead of 3, so the item indicator stays visible longer before step 10
      // hides it.
      StartCoroutine(NextStep(4.5f));
    } else if (TutorialStep == 10) {
      GameMaster.GM.InGameNotification("Good luck!", false);
      TutorialItemIndicator.gameObject.SetActive(false);
      StartLevel();
    }
    // Runs after the branch. Because NextStep waits seconds before calling back, the delayed call
    // always sees the new value. Example: step 0 starts NextStep(3), TutorialStep becomes 1, and
    // three seconds later step 1 runs.
    TutorialStep++;
  }

  /// <summary>
  /// Spawns Enemies[0] the same way as a regular enemy, but tags both the root and its NPC child
  /// "tutorialobstacle" instead of "Obstacle". Projectile's lowercase "obstacle" comparison
  /// therefore does not match it. Parenting it to Container makes it scroll.
  /// </summary>
  public void SpawnTutorialMonster() {
    GameObject ob = Instantiate(Enemies[0], new Vector3(Enemies[0].transform.position.x + 19.1f, Enemies[0].transform.position.y, 0), Enemies[0].transform.rotation);
    ob.GetComponentInChildren<NPC>().IsTutorialItem = true;
    ob.GetComponentInChildren<NPC>().tag = "tutorialobstacle";
    ob.gameObject.tag = "tutorialobstacle";
    ob.transform.parent = Container.transform;
  }

  /// <summary>
  /// WaitForSeconds counts scaled time, so a Time.timeScale of 0 also holds the tutorial.
  /// </summary>
  IEnumerator NextStep(float time) {
    yield return new WaitForSeconds(time);
    ContinueTutorial();
  }
  /// <summary>
  /// The values set here override the serialized EnemySpawnInterval, MovementSpeed and
  /// VineSpawnSpeed.
  /// </summary>
  void Awake() {
    Spawner = this;
    InitializeObstacles();
    Container = new GameObject();
    Container.gameObject.name = "Container";

    SlowMovingContainer = new GameObject();
    SlowMovingContainer.gameObject.name = "SlowMovingContainer";

    FastMovingContainer = new GameObject();
    FastMovingContainer.gameObject.name = "FastMovingContioner";
    EnemySpawnInterval = 2.2f;

    MovementSpeed = 4;
    VineSpawnSpeed = 5.5f;

  }
  /// <summary>
  /// Forces the normal time scale and mirrors it into GameMaster.currTimeScale.
  /// </summary>
  void Start() {
    Time.timeScale = 1;
    GameMaster.GM.currTimeScale = Time.timeScale;

    TargetXPos = -15;
    // GamesPlayed is incremented as soon as the tutorial starts, not when it ends. With no save
    // data, the tutorial is skipped.
    if (DataAccess.DA.Data != null) {
      if (DataAccess.DA.Data.Data.GamesPlayed == 0) {
        ContinueTutorial();
        DataAccess.DA.Data.Data.GamesPlayed++;
      } else {
        StartLevel();
      }
    } else {
      StartLevel();
    }
  }
  /// <summary>
  /// First delays are 0 s for background, 1 s foreground, 2 s enemies, 3 s vines and 20 s for the
  /// first collectable. Every coroutine restarts itself, so each extra StartLevel call adds another
  /// parallel stream of spawns.
  /// </summary>
  void StartLevel() {
    GameMaster.GM.GameStarted = true;
    StartCoroutine(SpawnCollectables(20));
    StartCoroutine(SpawnRandomForeground(1));
    StartCoroutine(SpawnRandomBackground(0));
    StartCoroutine(SpawnRandomObstacle(2));

    StartCoroutine(SpawnVines(3));
  }

  IEnumerator SpeedIncrease(float time) {
    yield return new WaitForSeconds(time);
    

    
    StartCoroutine(SpeedIncrease(time));
  }
  void Update () {
    // Example: ScrollSpeed 1, deltaTime 0.02 and MovementSpeed 4 give a step of 0.08 units.
    step = GameMaster.GM.ScrollSpeed * Time.deltaTime * MovementSpeed;
    // The target is always 15 units left of the current position, so the container is never
    // reached; it moves a full step left each frame while step stays under 15. The Vector2 target
    // also pins z to 0.
    Container.transform.position = Vector3.MoveTowards(Container.transform.position,
        new Vector2(Container.transform.position.x + TargetXPos, Container.transform.position.y), step);

    // With a step of 0.08, this layer moves 0.04 per frame and the fast layer below moves 0.8,
    // which gives the parallax.
    SlowMovingContainer.transform.position = Vector3.MoveTowards(SlowMovingContainer.transform.position,
      new Vector2(SlowMovingContainer.transform.position.x + TargetXPos, SlowMovingContainer.transform.position.y), step / 2.0f);

    FastMovingContainer.transform.position = Vector3.MoveTowards(FastMovingContainer.transform.position,
      new Vector2(FastMovingContainer.transform.position.x + TargetXPos, FastMovingContainer.transform.position.y), step * 10.0f);

  }

  /// <summary>
  /// Cycles Count through the prefab array, so with 4 prefabs the 12 instances follow
  /// 0,1,2,3,0,1,2,3,0,1,2,3. They sit at the spawner's x and y with z -10, inactive. An empty
  /// array creates nothing.
  /// </summary>
  void InitializeObstacles() {
    int Count = 0;
    for (int i = 0; i < obstacles.Length * 3; i++) {
      int Description = Random.Range(0,2);
      Vector3 pos = new Vector3(transform.position.x, transform.position.y, -10);
      GameObject tempObj = Instantiate(obstacles[Count], pos, Quaternion.identity);

      obstaclesForSpawing.Add(tempObj);
      obstaclesForSpawing[i].SetActive(false);
      Count++;
      if(Count == obstacles.Length) {
        Count = 0;
      }
    }
  }

  void Shuffle() {
    for (int i = 0; i < obstaclesForSpawing.Count; i++) {
      GameObject temp = obstaclesForSpawing[i];
      int rand = Random.Range(i, obstaclesForSpawing.Count);
      obstaclesForSpawing[i] = obstaclesForSpawing[rand];
      obstaclesForSpawing[rand] = temp;
    }
  }
  void SafePos(GameObject obj) {
    RaycastHit2D hit = Physics2D.Raycast(obj.transform.position, Vector3.left, 1, ObstacleLayerMask);

    float Position = 0;

    if(hit.collider != null) {
      Position = obj.transform.position.x- hit.collider.bounds.size.x;
      obj.transform.position = new Vector2(Position, obj.transform.position.y);
    } else {
      hit = Physics2D.Raycast(obj.transform.position, Vector3.right, 1, ObstacleLayerMask);
      if (hit.collider != null) {
        Position = obj.transform.position.x + hit.collider.bounds.size.x;
        obj.transform.position = new Vector2(Position, obj.transform.position.y);
      }
    }
  }
  IEnumerator SpawnCollectables(float time) {
    yield return new WaitForSeconds(time);
    // chance runs from 0 to 10: 0 picks rare (1 in 11), 1 to 3 uncommon or phase-exclusive (3 in
    // 11), and 4 to 10 common (7 in 11).
    int chance = Random.Range(0, 11);
    float Xpos = 9;
    bool SpawnExlusive = false;
    // Spawns on the side opposite the player, at x -6 when the player is right of 0 and otherwise
    // at x 9. Collectables are not parented to any container here.
    if (Controller.Player.transform.position.x > 0) {
      Xpos = -6;
    }

    if (chance == 0) {
      int index = Random.Range(0, rare.Length);
      Instantiate(rare[index], new Vector3(Xpos, 10.3f, 0), Quaternion.identity);
    } else if (chance > 0 && chance <= 3) {

      GameMaster.Phase Phase = GameMaster.GM.currPhase;
      // In the Crescent and Bloodmoon phases the exclusive arrays fully replace the uncommon pool.
      if (Phase == GameMaster.Phase.Crescent || Phase == GameMaster.Phase.Bloodmoon) {
        SpawnExlusive = true;
      }


      if (SpawnExlusive == true) {
        if (Phase == GameMaster.Phase.Crescent) {
          int index = Random.Range(0, Phase3Exclusive.Length);
          Instantiate(Phase3Exclusive[index], new Vector3(Xpos, 10.3f, 0), Quaternion.identity);
        } else {
          int index = Random.Range(0, Phase4Exclusive.Length);
          Instantiate(Phase4Exclusive[index], new Vector3(Xpos, 10.3f, 0), Quaternion.identity);
        }

      } else {

        int index = Random.Range(0, uncommon.Length);
        Instantiate(uncommon[index], new Vector3(Xpos, 10.3f, 0), Quaternion.identity);
      }
    } else {
      int index = Random.Range(0, common.Length);
      Instantiate(common[index], new Vector3(Xpos, 10.3f, 0), Quaternion.identity);
    }

    // The next collectable follows in 15 to 40 seconds.
    StartCoroutine(SpawnCollectables(Random.Range(15f, 40f)));
  }

  IEnumerator SpawnRandomObstacleOld() {
    yield return new WaitForSeconds(Random.Range(1.5f, 4.5f));
    int i = Random.Range(0, obstaclesForSpawing.Count);
    while(true) {
      Vector3 newPos = new Vector3(transform.position.x, transform.position.y, 0);
      float Rotation = 0;
      int chance = Random.Range(0, 2);
      int left = Random.Range(0, 2);
      if(!obstaclesForSpawing[i].activeInHierarchy) {


        if (left == 0) {
          Rotation = 0;
        } else {
          Rotation = 180;
        }


        if (chance == 0) {
          newPos = new Vector3(transform.position.x, 4.2f, 0);
          obstaclesForSpawing[i].transform.rotation = new Quaternion(obstaclesForSpawing[i].transform.rotation.x,
            Rotation, 180, obstaclesForSpawing[i].transform.rotation.w);

        } else {
          obstaclesForSpawing[i].transform.rotation = new Quaternion(obstaclesForSpawing[i].transform.rotation.x,
            Rotation, 0, obstaclesForSpawing[i].transform.rotation.w);
        }
        obstaclesForSpawing[i].SetActive(true);
        obstaclesForSpawing[i].transform.position = newPos;
        obstaclesForSpawing[i].transform.parent = Container.transform;
        break;
      }
      i = Random.Range(0, obstaclesForSpawing.Count);

    }
    StartCoroutine(SpawnRandomObstacleOld());
  }

  /// <summary>
  /// Each vine uses its prefab's own x, y and rotation, is tagged "Vines" and goes into Container.
  /// It repeats every VineSpawnSpeed seconds, 5.5 after Awake.
  /// </summary>
  IEnumerator SpawnVines(float time) {
    yield return new WaitForSeconds(time);
    int index = Random.Range(0, Vines.Length);
    GameObject newVines = Instantiate(Vines[index], 
      new Vector3(Vines[index].transform.position.x, Vines[index].transform.position.y, 0), 
      Vines[index].transform.rotation);
    newVines.gameObject.tag = "Vines";
    newVines.transform.parent = Container.transform;
    StartCoroutine(SpawnVines(VineSpawnSpeed));
  }

  /// <summary>
  /// The "Obstacle" tag matches Projectile's lowercase comparison. Container makes each enemy
  /// scroll at the main speed.
  /// </summary>
  IEnumerator SpawnRandomObstacle(float time) {
    yield return new WaitForSeconds(time);
    int index = Random.Range(0, Enemies.Length);
    GameObject newObstacle = Instantiate(Enemies[index],
      new Vector3(Enemies[index].transform.position.x + 19.1f, Enemies[index].transform.position.y, 0),
      Enemies[index].transform.rotation);
    newObstacle.gameObject.tag = "Obstacle";

    newObstacle.transform.parent = Container.transform;

    // The enemy interval is EnemySpawnInterval, set to 2.2 seconds in Awake.
    StartCoroutine(SpawnRandomObstacle(EnemySpawnInterval));
  }
  /// <summary>
  /// Setting transform.parent keeps world position, so each background appears at the spawner's x
  /// however far the container has moved, then drifts at half speed. The next one follows in 5 to
  /// 10 seconds.
  /// </summary>
  IEnumerator SpawnRandomBackground(float time) {
    yield return new WaitForSeconds(time);
    int index = Random.Range(0, Background.Length);
    Vector3 newPos = new Vector3(transform.position.x, -1, 0);
    GameObject newBackground = Instantiate(BackgroundObjetPrefab, newPos, Quaternion.identity);
    newBackground.GetComponent<SpriteRenderer>().sprite = Background[index];
    newBackground.transform.parent = SlowMovingContainer.transform;
    float newtime = Random.Range(5f, 10f);
    StartCoroutine(SpawnRandomBackground(newtime));
  }
  /// <summary>
  /// Same pattern as the background, but placed in the fast container at ten times the main speed,
  /// with the next spawn in 1 to 4.5 seconds.
  /// </summary>
  IEnumerator SpawnRandomForeground(float time) {
    yield return new WaitForSeconds(time);
    int index = Random.Range(0, Foreground.Length);
    Vector3 newPos = new Vector3(transform.position.x, -1, 0);
    GameObject newForeground = Instantiate(ForegroundObjectPrefab, newPos, Quaternion.identity);
    newForeground.GetComponent<SpriteRenderer>().sprite = Foreground[index];
    newForeground.transform.parent = FastMovingContainer.transform;
    float newtime = Random.Range(1f, 4.5f);
    StartCoroutine(SpawnRandomForeground(newtime));
  }
  IEnumerator SpawnMidObjects(float time) {
    yield return new WaitForSeconds(time);
    int index = Random.Range(0, obstacles.Length);
    GameObject newObstacle = Instantiate(obstacles[index]);
    newObstacle.gameObject.tag = "Obstacle";
    float newtime = Random.Range(3, 5.5f);
    StartCoroutine(SpawnMidObjects(newtime));
  }

  /// <summary>
  /// Calls TriggerDemise on each NPC listed in ActiveEnemies; this class adds nothing to that list.
  /// </summary>
  public void ClearEnemies() {
    foreach(NPC npc in ActiveEnemies) {
      npc.TriggerDemise();
    }
  }

}
