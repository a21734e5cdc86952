/*
 * Turns an animation-driven OnCreditsEnded call into the CreditsEnded event for subscribers.
 */
using UnityEngine;
using System;

namespace peldador.Cydevex.Views.LayerSystemViews.Credits
{
	public class CreditsAnimationBridge : MonoBehaviour
	{
		public event Action CreditsEnded;

		public void OnCreditsEnded()
		{
			CreditsEnded();
		}
	}
}
