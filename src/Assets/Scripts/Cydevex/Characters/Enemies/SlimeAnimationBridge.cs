/*
 * Sends the end of the pre-attack, the end of the attack and walk steps to the SlimeEnemy parent
 * with SendMessage under the same names.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	public class SlimeAnimationBridge : BaseCharacterAnimationBridge
	{
		#region Variables

		private SlimeEnemy mSlimeEnemy;

		#endregion

		#region Main Methods

		protected override void Awake ()
		{
			base.Awake ();

			mSlimeEnemy = GetComponentInParent<SlimeEnemy> ();
		}

		#endregion

		#region Animation Methods

		public void OnPreAttackEnd()
		{
			mSlimeEnemy.SendMessage ("OnPreAttackEnd");
		}

		public void OnAttackEnd()
		{
			mSlimeEnemy.SendMessage ("OnAttackEnd");
		}

		public void OnWalk()
		{
			mSlimeEnemy.SendMessage ("OnWalk");
		}

		#endregion
	}
}
