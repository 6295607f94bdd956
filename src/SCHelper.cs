/*
 * Pauses the editor through Debug.Break once per Space press, waiting for the key's release before
 * it can pause again.
 */
using UnityEngine;

public class SCHelper : MonoBehaviour {
  
  private bool IgnoreInput;
	void Awake () {
	}
	
  void Start() {

  }
	void Update () {
    if (Input.GetKeyUp(KeyCode.Space)) {
      IgnoreInput = false;
    }
    if (Input.GetKey(KeyCode.Space) && !IgnoreInput) {
      IgnoreInput = true;
      Debug.Break();
    }
  }
}
