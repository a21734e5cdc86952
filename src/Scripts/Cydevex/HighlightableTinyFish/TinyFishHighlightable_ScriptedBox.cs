/*
 * Highlightable for a child scripted box. Each BeganPulling event from the box completes the
 * objective, and the balloon icon is Hook.
 */
using System;
using peldador.Cydevex.HookPullable;
using UnityEngine;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_ScriptedBox : AbstractTinyFishHighlightable {

		protected override void OnDidAwake() {
			ScriptedBox scripted = GetComponentInChildren<ScriptedBox>();
			scripted.BeganPulling += HandleBeganPulling;
		}

		private void HandleBeganPulling(object sender, EventArgs e) {
			OnHighlightableObjectiveCompleted();
		}

		protected override Vector3 GetFishPositioningOffset() {
			return new Vector3(0f, 230f, -10f);
		}

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.Hook;
		}


	}
}
