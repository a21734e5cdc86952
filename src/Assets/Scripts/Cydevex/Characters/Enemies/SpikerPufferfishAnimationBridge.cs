/*
 * Extends the pufferfish bridge with a spike-firing call sent to the SpikerPufferfishEnemy parent.
 * The inherited inflation calls are still sent to the PufferfishEnemy lookup.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	public class SpikerPufferfishAnimationBridge : PufferfishAnimationBridge
	{
		#region Variables

		private SpikerPufferfishEnemy mSpikerPufferfishEnemy;

		#endregion

		#region Main Methods

		protected override void Awake ()
		{
			base.Awake ();

			mSpikerPufferfishEnemy = GetComponentInParent<SpikerPufferfishEnemy> ();
		}

		#endregion

		#region Animation Methods

		public void OnFireSpikes()
		{
			mSpikerPufferfishEnemy.SendMessage ("OnFireSpikes");
		}

		#endregion
	}
}
