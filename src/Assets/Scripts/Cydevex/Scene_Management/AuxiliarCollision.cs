/*
 * On Start, destroys the first Renderer found on this object or its children, since the flag is
 * set to true.
 */
using UnityEngine;

public class AuxiliarCollision : MonoBehaviour {
	private bool _HideMeshOnPlay = true;

	void Start () {
		if(_HideMeshOnPlay)
			Destroy(GetComponentInChildren<Renderer>());
	}
}
