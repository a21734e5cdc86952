/*
 * Sends the attack moment and attack end to the SeaHorseEnemy parent with SendMessage.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	public class SeaHorseAnimationBridge : BaseCharacterAnimationBridge
	{
		#region Variables

		private SeaHorseEnemy mSeaHorseEnemy;

		#endregion

		#region Main Methods

		protected override void Awake ()
		{
			base.Awake ();

			mSeaHorseEnemy = GetComponentInParent<SeaHorseEnemy> ();
		}

		#endregion

		#region Animation Methods

		public void OnAttack()
		{
			// The receiving method is named OnAttackMoment, not OnAttack.
			mSeaHorseEnemy.SendMessage ("OnAttackMoment");
		}

		public void OnEndAttack()
		{
			mSeaHorseEnemy.SendMessage ("OnEndAttack");
		}

		#endregion
	}
}
