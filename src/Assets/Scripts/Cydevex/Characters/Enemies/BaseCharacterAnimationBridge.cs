/*
 * Base for components that hand calls up to the Character found among their parents. SendMessage
 * requires that Character to have a method with the matching name.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	public abstract class BaseCharacterAnimationBridge : MonoBehaviour
	{
		#region Variables

		private Character mCharacter;

		#endregion

		#region Main Methods

		protected virtual void Awake()
		{
			mCharacter = GetComponentInParent<Character> ();
		}

		public void OnEndDying()
		{
			mCharacter.SendMessage ("OnEndDying");
		}

		#endregion
	}
}
