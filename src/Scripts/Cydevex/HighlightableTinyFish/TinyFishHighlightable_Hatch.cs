/*
 * Highlightable for a child hatch anchor. The tiny fish's activation shows the hook tutorial, and
 * the first arrival at the anchor completes the objective and hides the tutorial again.
 */
using peldador.Cydevex.Characters;
using peldador.Cydevex.Controllers;
using peldador.Cydevex.Objects;
using peldador.Cydevex.Views;
using UnityEngine;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_Hatch : AbstractTinyFishHighlightable {

		protected override void OnDidAwake() {
			GetComponentInChildren<Anchor>().Arrived += HandlePlayerArrivedInHatch;
		}

		private void HandlePlayerArrivedInHatch(Anchor anchor, Character character) {
			// Unsubscribing on the first arrival stops later arrivals from completing the
			// objective again or hiding the tutorial.
			GetComponentInChildren<Anchor>().Arrived -= HandlePlayerArrivedInHatch;
			OnHighlightableObjectiveCompleted();
			OnScreenController.SetHookTutorialActivation(false);
		}

		protected override Vector3 GetFishPositioningOffset() {
			return new Vector3(0f, 150f, 0f);
		}

		public override void OnTinyFishActivatedHeyListen() {
			OnScreenController.SetHookTutorialActivation(true);
		}

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.Hook;
		}


	}
}
