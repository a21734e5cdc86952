/*
 * Sends attack, attack-end, slashing-start and walk calls to the SimpleFishEnemy parent with
 * SendMessage, using identical method names on both sides.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	public class SimpleFishAnimationBridge : BaseCharacterAnimationBridge
	{
		#region Variables

		private SimpleFishEnemy mSimpleFishEnemy;

		#endregion

		#region Main Methods

		protected override void Awake ()
		{
			base.Awake ();

			mSimpleFishEnemy = GetComponentInParent<SimpleFishEnemy> ();
		}

		#endregion

		#region Animation Methods

		public void OnAttack()
		{
			mSimpleFishEnemy.SendMessage ("OnAttack");
		}

		public void OnEndAttack()
		{
			mSimpleFishEnemy.SendMessage ("OnEndAttack");
		}

		public void OnStartSlashing()
		{
			mSimpleFishEnemy.SendMessage ("OnStartSlashing");
		}

		public void OnWalk()
		{
			mSimpleFishEnemy.SendMessage ("OnWalk");
		}

		#endregion
	}
}
