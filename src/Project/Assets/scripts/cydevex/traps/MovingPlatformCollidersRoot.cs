/*
 * Marks the object that holds a moving platform's colliders; its Start and Update are empty.
 */
using UnityEngine;

public class MovingPlatformCollidersRoot : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
