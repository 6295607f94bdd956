/*
 * Holds a _2dxFX_GrayScale reference and a StoreItem.Type value; Start and Update are empty.
 */
using UnityEngine;

public class Portrait : MonoBehaviour {
  public _2dxFX_GrayScale GrayScale;
  public StoreItem.Type Character;
	void Start () {
		
	}
	
	void Update () {
		
	}
}
