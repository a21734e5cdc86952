/*
 * Sends attack, point-change and shielding calls to the RangedShieldedEnemy parent with
 * SendMessage, so that enemy must define each named method.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	public class RangedShieldedAnimationBridge : BaseCharacterAnimationBridge
	{
		#region Variables

		private RangedShieldedEnemy mRangedShielded;

		#endregion

		#region Main Methods

		protected override void Awake ()
		{
			base.Awake ();

			mRangedShielded = GetComponentInParent<RangedShieldedEnemy> ();
		}

		#endregion

		#region Animation Methods

		public void OnAttack()
		{
			// Sent under a different name: the receiver's method is OnAttackMoment, not OnAttack.
			mRangedShielded.SendMessage ("OnAttackMoment");
		}

		public void OnEndAttack()
		{
			mRangedShielded.SendMessage ("OnEndAttack");
		}

		public void OnChangePoint()
		{
			mRangedShielded.SendMessage ("OnChangePoint");
		}

		public void OnStartShielding()
		{
			mRangedShielded.SendMessage ("OnStartShielding");
		}

		public void OnFinishShielding()
		{
			mRangedShielded.SendMessage ("OnFinishShielding");
		}

		#endregion
	}
}
