/*
 * Spawns effect prefabs at world positions through one static instance. Awake stores that instance
 * in FX, so callers must not use FX before Awake has run. Most methods also parent the new effect
 * under a container held by ObstacleSpawner.Spawner, so that instance must exist by then too.
 */
using UnityEngine;

public class FXHelper : MonoBehaviour {

    /// <summary>
    /// Set in Awake; if several FXHelper components exist, the last one to wake is the one kept.
    /// </summary>
    public static FXHelper FX;

    [SerializeField] private GameObject FX_PurpleSkull;
    [SerializeField] private GameObject FX_MonsterBox;
    [SerializeField] private GameObject FX_HealthPotion;
    [SerializeField] private GameObject FX_Magic;
    [SerializeField] private GameObject FX_Fireworks;
    [SerializeField] private GameObject FX_Ember;
    [SerializeField] private GameObject FX_Bats;
    [SerializeField] private GameObject FX_BrokenHeart;
    [SerializeField] private GameObject FX_Explosion;

    void Awake()
    {
        FX = this;
    }
	// Use this for initialization
	void Start () {
	
	}

    public void PlayerHurt(Vector3 Pos, Transform parentobj)
    {
        // The broken heart goes under SlowMovingContainer, unlike the other parented effects,
        // which use Container.
        Instantiate(FX_BrokenHeart, Pos, Quaternion.identity, ObstacleSpawner.Spawner.SlowMovingContainer.transform);
    }
    public void KillEnemyEffect(Vector3 Pos, Transform parentobj)
    {
        Instantiate(FX_PurpleSkull, Pos, Quaternion.identity, ObstacleSpawner.Spawner.Container.transform);
    }

    public void MonsterBox(Vector3 Pos, Transform parentobj)
    {
        Instantiate(FX_MonsterBox, Pos, Quaternion.identity, ObstacleSpawner.Spawner.Container.transform);
    }

    public void HealthPotion(Vector3 Pos, Transform parentobj)
    {
        Instantiate(FX_HealthPotion, Pos, Quaternion.identity, ObstacleSpawner.Spawner.Container.transform);
    }
    public void Fireworks(Vector3 Pos, Transform parentobj)
    {
        Instantiate(FX_Fireworks, Pos, Quaternion.identity, ObstacleSpawner.Spawner.Container.transform);
    }
    public void Ember(Vector3 Pos, Transform parentobj)
    {
        Instantiate(FX_Ember, Pos, Quaternion.identity, ObstacleSpawner.Spawner.Container.transform);
    }

    public void Magic(Vector3 Pos, Transform parentobj)
    {
        Instantiate(FX_Magic, Pos, Quaternion.identity, ObstacleSpawner.Spawner.Container.transform);
    }

    public void Bats(Vector3 Pos, Transform parentobj)
    {
        // With no parent, the bats stay at Pos at the scene root.
        Instantiate(FX_Bats, Pos, Quaternion.identity);
    }

    public void PumpkinBombExplosion()
    {
        // With no position or parent given, the explosion keeps the prefab's own position and
        // rotation.
        Instantiate(FX_Explosion);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
