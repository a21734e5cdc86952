/*
 * Highlightable for a child chest. Opening the chest completes the objective and destroys every
 * linked secret-area trigger object.
 */
using peldador.Cydevex.Characters;
using peldador.Cydevex.Objects;
using UnityEngine;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_Chest : AbstractTinyFishHighlightable {
		[SerializeField] private GameObject[] _secretAreaTriggerObj;

		protected override void OnDidAwake() {
			Chest chest = GetComponentInChildren<Chest>();
			chest.ChestOpened += HandleChestOpened;
		}

		private void HandleChestOpened(Chest chest) {
			OnHighlightableObjectiveCompleted();
			for(int i = 0; i < _secretAreaTriggerObj.Length; i++) {
				GameObject.Destroy(_secretAreaTriggerObj[i]);
			}
		}

		/// <summary>
		/// For a chest that is already open, this removes the secret-area triggers, this component
		/// and the highlight trigger object, so no highlight is offered. Unity defers Destroy to
		/// the end of the frame, so the call after destroying this still runs.
		/// </summary>
		public void OnChestIsAlreadyUnlocked() {
			for(int i = 0; i < _secretAreaTriggerObj.Length; i++) {
				GameObject.Destroy(_secretAreaTriggerObj[i]);
			}
			GameObject.Destroy(this);
			DestroyHighlightableTriggerObject();
		}

		protected override Vector3 GetFishPositioningOffset() {
			return new Vector3(0f, 230f, -10f);
		}

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.Sword;
		}


	}
}
