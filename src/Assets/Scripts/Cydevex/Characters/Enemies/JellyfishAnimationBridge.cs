/*
 * Sends the jellyfish's end-of-attack and summon-attack calls to the JellyfishEnemy parent with
 * SendMessage. It also plays the jellyfish sounds for pre-attack, attack, steps and damage at this
 * object's position.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	public class JellyfishAnimationBridge : BaseCharacterAnimationBridge
	{
		#region Variables

		private JellyfishEnemy mJellyfishEnemy;

		#endregion

		#region Main Methods

		protected override void Awake ()
		{
			base.Awake ();

			mJellyfishEnemy = GetComponentInParent<JellyfishEnemy> ();
		}

		#endregion

		#region Animation Methods

		public void OnEndAttack()
		{
			mJellyfishEnemy.SendMessage ("OnEndAttack");
		}

		public void OnSummonAttack()
		{
			mJellyfishEnemy.SendMessage ("OnSummonAttack");
			SoundManager.PlayJellyAttack (transform.position);
		}

		public void PreAttack()
		{
			SoundManager.PlayJellyPreAttack (transform.position);
		}

		public void OnStepTook()
		{
			SoundManager.PlayJellyWalk (transform.position);
		}

		/// <summary>
		/// Private, so it can only be reached by message-based calls, not directly from other code.
		/// </summary>
		private void OnDmgTaken()
		{
			SoundManager.PlayJellyDmgTakenShout (transform.position);
		}

		#endregion
	}
}
