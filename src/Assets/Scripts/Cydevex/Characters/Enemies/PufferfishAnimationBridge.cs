/*
 * Sends the start, point-change and end of the inflation cycle to the PufferfishEnemy parent with
 * SendMessage. The spiker subclass adds spike firing on top.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	public class PufferfishAnimationBridge : BaseCharacterAnimationBridge
	{
		#region Variables

		private PufferfishEnemy mPufferfishEnemy;

		#endregion

		#region Main Methods

		protected override void Awake ()
		{
			base.Awake ();

			mPufferfishEnemy = GetComponentInParent<PufferfishEnemy> ();
		}

		#endregion

		#region Animation Methods

		public void OnStartInflatying()
		{
			mPufferfishEnemy.SendMessage ("OnStartInflatying");
		}

		public void OnChangePoint()
		{
			mPufferfishEnemy.SendMessage ("OnChangePoint");
		}

		public void OnEndInflatying()
		{
			mPufferfishEnemy.SendMessage ("OnEndInflatying");
		}

		#endregion
	}
}
