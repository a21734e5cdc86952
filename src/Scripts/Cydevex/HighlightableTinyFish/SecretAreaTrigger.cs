/*
 * Registers itself with the main character while that character is inside this trigger, and
 * unregisters on exit or destruction, so the character's set of secret-area triggers follows the
 * overlap.
 */
using UnityEngine;
using peldador.Cydevex.Characters;

namespace peldador.Cydevex {
	public class SecretAreaTrigger : MonoBehaviour {

		private MainCharacter mCurrentlyCollidingChar;

		private void OnTriggerEnter(Collider collider) {
			ColliderContainer colliderContainer = collider.GetComponent<ColliderContainer>();
			if(colliderContainer != null && colliderContainer.Owner is MainCharacter) {
				mCurrentlyCollidingChar = colliderContainer.Owner as MainCharacter;
				mCurrentlyCollidingChar.AddSecretAreaTrigger(this);
			}
		}

		private void OnTriggerExit(Collider collider) {
			ColliderContainer colliderContainer = collider.GetComponent<ColliderContainer>();
			// Only the character that entered is removed; an exit by any other collider leaves the
			// registration in place.
			if(colliderContainer != null && colliderContainer.Owner is MainCharacter && (colliderContainer.Owner as MainCharacter) == mCurrentlyCollidingChar) {
				mCurrentlyCollidingChar.RemoveSecretAreaTrigger(this);
				mCurrentlyCollidingChar = null;
			}
		}

		/// <summary>
		/// Keeps a destroyed trigger from staying registered with the character.
		/// </summary>
		private void OnDestroy() {
			if(mCurrentlyCollidingChar != null) {
				mCurrentlyCollidingChar.RemoveSecretAreaTrigger(this);
				mCurrentlyCollidingChar = null;
			}
		}
	}
}
