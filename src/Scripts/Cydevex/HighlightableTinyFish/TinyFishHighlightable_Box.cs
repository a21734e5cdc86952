/*
 * Statue highlightable that also listens for a child box's pull start. The first pull switches the
 * icon from Hook to BoxPush and raises IconChanged. The inherited push-time logic still completes
 * the objective.
 */
using System;
using peldador.Cydevex.Characters;
using UnityEngine;
using peldador.Cydevex.HookPullable;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_Box : TinyFishHighlightable_Statue {
		private bool mAlreadyPulled;

		protected override void OnDidAwake() {
			// Runs the statue setup first so push start and stop events are still wired.
			base.OnDidAwake();

			PushableBox box = GetComponentInChildren<PushableBox>();
			box.BeganPulling += HandleBeganPulling;
		}

		private void HandleBeganPulling(object sender, EventArgs e) {
			mAlreadyPulled = true;
			OnIconChanged();
		}

		protected override Vector3 GetFishPositioningOffset() {
			return new Vector3(0f, 230f, -10f);
		}

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			if(mAlreadyPulled) {
				return TinyFlyingFish.eBalloonIconTypes.BoxPush;
			}

			return TinyFlyingFish.eBalloonIconTypes.Hook;
		}


	}
}
