/*
 * Poisons the main character while it stands over this box, judged by X and Z overlap only. The
 * trigger catches entry, which is checked against the character's scene collider. Update polls for
 * exit each frame, and mHasCharacter keeps the effect from being applied or removed twice.
 */
using UnityEngine;

using peldador.Cydevex.Characters;

namespace peldador.Cydevex.Traps {
	public class SlimyGround : MonoBehaviour {

		BoxCollider mBoxCollider;

		bool mHasCharacter;

		private void Awake() {
			// deactivate child renderer
			if (this.transform.parent.GetComponentInChildren<Renderer>() != null)
				this.transform.parent.GetComponentInChildren<Renderer>().gameObject.SetActive(false);

			this.mBoxCollider = this.GetComponent<BoxCollider>();
		}

		void OnTriggerEnter(Collider other) {
			ColliderContainer container = other.GetComponent<ColliderContainer>();
			if (container != null && container.Owner is MainCharacter) {
				Bounds charBounds = MainCharacter.Instance.SceneColliderContainer.Collider.bounds;
				if (!this.mHasCharacter && this.mBoxCollider.bounds.IntersectsXAndZOnly(charBounds)) {
					this.mHasCharacter = true;
					MainCharacter.Instance.ApplySlimyGroundPoisonEffect();
				}
			}
		}

		void Update() {
			if (this.mHasCharacter) {
				Bounds charBounds = MainCharacter.Instance.SceneColliderContainer.Collider.bounds;
				if (!this.mBoxCollider.bounds.IntersectsXAndZOnly(charBounds)) {
					this.mHasCharacter = false;
					MainCharacter.Instance.RemoveSlimyGroundPoisonEffect();
				}
			}
		}
	}
}
