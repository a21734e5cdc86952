/*
 * Highlightable for a child totem. The totem's Destroyed event completes the objective; the icon
 * is Sword, and the fish offset is shifted on all three axes.
 */
using peldador.Cydevex.Objects;
using UnityEngine;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_Totem : AbstractTinyFishHighlightable {

		protected override void OnDidAwake() {
			Totem totem = GetComponentInChildren<Totem>();
			totem.Destroyed += HandleTotemDestroyed;
		}

		private void HandleTotemDestroyed(Totem totem) {
			OnHighlightableObjectiveCompleted();
		}

		protected override Vector3 GetFishPositioningOffset() {
			return new Vector3(-65f, 200f, -55f);
		}

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.Sword;
		}


	}
}
