/*
 * A trigger volume that destroys objects entering it, with its serialized type choosing what it
 * removes. An Obstacles collector destroys every entering collider except those tagged vines, and
 * a Vines collector destroys only vines. Tags are compared in lowercase.
 */
using UnityEngine;

public class Collector : MonoBehaviour
{
    enum CollectorType
    {
        Vines,
        Obstacles
    }

    [SerializeField]
    private CollectorType Type;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (this.Type == CollectorType.Obstacles)
        {
            if (coll.tag.ToLower() ==  "obstacle" || coll.tag.ToLower() == "tutorialobstacle" || coll.tag.ToLower() == "foliage")
            {
                Destroy(coll.gameObject);
            } 
            else if (coll.tag.ToLower() != "vines")
            {
                // Any other tag except vines is destroyed here as well, so the list above adds no
                // extra filtering.
                Destroy(coll.gameObject);
            }
        }
        else
        {
            if (coll.tag.ToLower() == "vines")
            {
                Destroy(coll.gameObject);
            }
        }
    }
}
