/*
 * Marks its objective complete whenever a LeverSwitch on this object or a child is pressed, and
 * positions the fish 150 units up with a sword balloon icon.
 */
using System;
using UnityEngine;
using peldador.Cydevex.Characters;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_TimedLeverAttack : AbstractTinyFishHighlightable {

		protected override void OnDidAwake() {
			// Only the first LeverSwitch found is subscribed; any others do not complete the
			// objective.
			Objects.LeverSwitch lever = GetComponentInChildren<Objects.LeverSwitch>();
			lever.LeverPressed += HandleLeverPressed;
		}

		private void HandleLeverPressed(object sender, EventArgs e) {
			OnHighlightableObjectiveCompleted();
		}

		protected override Vector3 GetFishPositioningOffset() {
			return new Vector3(0f, 150f, 0f);
		}

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.Sword;
		}


	}
}
