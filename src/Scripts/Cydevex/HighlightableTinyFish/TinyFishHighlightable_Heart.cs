/*
 * Highlightable for a child collectable heart. Pulling the heart completes the objective, and the
 * balloon icon is Hook.
 */
using System;
using peldador.Cydevex.HookPullable;
using UnityEngine;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_Heart : AbstractTinyFishHighlightable {

		protected override void OnDidAwake() {
			CollectableHeart heart = GetComponentInChildren<CollectableHeart>();
			heart.HeartPulled += HandleHeartPulled;
		}

		private void HandleHeartPulled(object sender, EventArgs e) {
			CollectableHeart heart = GetComponentInChildren<CollectableHeart>();
			// Unsubscribing here means the first pull is the only one that raises completion.
			heart.HeartPulled -= HandleHeartPulled;
			OnHighlightableObjectiveCompleted();
		}

		protected override Vector3 GetFishPositioningOffset() {
			return new Vector3(0f, 185f, 0f);
		}

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.Hook;
		}


	}
}
