/*
 * A pickup item identified by its CollectableType. When an object tagged player enters its
 * trigger, it first resumes the tutorial if the item was spawned for one, then reports its type to
 * GameMaster for scoring and destroys itself. The invincibility star starts its power-up sound in
 * Start and stops it in OnDestroy, so the sound lasts as long as the star exists.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public enum CollectableType 
    {
        MonsterBox,
        RedCandy,
        OrangeCandy,
        PurpleCandy,
        GreenCandy,
        ToffeeApple,
        Liqourice,
        Heart,
        PumpkinCake,
        PumpkinCream,
        WickedWitchCandy,
        CreepyCandy,
        AcidPop,
        InvincibilityStar,
        ShieldHit
    }

    private Vector2 TargetPos;

    public CollectableType Type;

    // Item which spawned due to tutorial
    public bool IsTutorialItem;

    void Awake()
    {
        this.TargetPos = new Vector2(-15, this.transform.position.y);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (this.Type == CollectableType.InvincibilityStar)
        {
            AudioManager.AM.StarPowerUpPlay();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The tag is lowercased before comparison, so a tag such as "Player" matches.
        if (collision.gameObject.tag.ToLower() == "player")
        {
            if (this.IsTutorialItem)
            {
                ObstacleSpawner.Spawner.ContinueTutorial();
            }
            GameMaster.GM.UpdateScore(this.Type);
            // Destroying the item also runs OnDestroy, which stops a star's sound.
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Tutorial items ignore this call and stay in play until they are collected.
    /// </summary>
    public void Dissapear()
    {
        if (!IsTutorialItem)
            Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        if (this.Type == CollectableType.InvincibilityStar)
        {
            AudioManager.AM.StarPowerUp.Stop();
        }
    }
}
