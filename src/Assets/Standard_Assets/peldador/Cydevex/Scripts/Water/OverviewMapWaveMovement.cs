/*
 * Sets the animator speed to 0.75 and starts RegularWaveMovement at a random normalized time.
 */
using System;
using UnityEngine;

namespace peldador.Cydevex.Water
{
	public class OverviewMapWaveMovement : MonoBehaviour
	{

		void Awake()
		{
			GetComponentInChildren<Animator>().speed = 0.75f;
			GetComponent<Animator>().Play("RegularWaveMovement", 0, UnityEngine.Random.Range(0f, 1f));	
		}
	}
}
