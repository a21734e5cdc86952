/*
 * Declares a component whose Start and Update callbacks are both empty.
 */
using UnityEngine;

public class ImNotAPausable : MonoBehaviour 
{
	void Start() 
	{

	}

	void Update()
	{

	}
}
