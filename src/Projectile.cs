/*
 * Flies right from its start point at ProjectileSpeed units per second. It destroys itself on
 * passing the x fixed in Start, Distance away, or on touching an object tagged "obstacle" in any
 * letter case.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
  public Vector2 TargetPos;
  public float ProjectileSpeed;
  public float Distance;
  void Start() {
    TargetPos = new Vector2(transform.position.x + Distance, transform.position.y);
  }

  void Update() {
    if (transform.position.x >= TargetPos.x) {
      Destroy(this.gameObject);
    } else {
      float step = ProjectileSpeed * Time.deltaTime;
      transform.position = Vector3.MoveTowards(transform.position, TargetPos, step);
    }

  }

  void OnCollisionEnter2D(Collision2D coll) {
    if (coll.gameObject.tag.ToLower() == "obstacle") {
      Destroy(gameObject);
    }
  }
}
