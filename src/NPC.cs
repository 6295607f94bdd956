using UnityEngine;

/// <summary>
/// An enemy. It is listed in ObstacleSpawner.ActiveEnemies while it exists, so phase changes and
/// bombs can clear it.
/// </summary>
public class NPC : MonoBehaviour
{
    public bool IsTutorialItem;

    private void Start()
    {
        ObstacleSpawner.Spawner.ActiveEnemies.Add(this);
    }

    public void TriggerDemise()
    {
        FXHelper.FX.KillEnemyEffect(transform.position, transform);
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        ObstacleSpawner.Spawner.ActiveEnemies.Remove(this);
        // Tutorial step 6 waits for its monster to be gone, passed or hit.
        if (IsTutorialItem && ObstacleSpawner.Spawner.TutorialStep == 7)
        {
            ObstacleSpawner.Spawner.ContinueTutorial();
        }
    }
}
