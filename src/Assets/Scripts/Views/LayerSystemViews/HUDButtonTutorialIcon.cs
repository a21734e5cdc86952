/*
 * A component whose Start and Update callbacks both do nothing.
 */
using UnityEngine;

public class HUDButtonTutorialIcon : MonoBehaviour
{
	void Start ()
	{

	}

	void Update () 
	{

	}
}
