/*
 * Armorfish highlightable that completes on hook attachment or on death and shows a Hook icon. It
 * neither shows nor hides the attack tutorial, and it keeps the base positioning offset.
 */
using System;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Characters.Enemies;
using UnityEngine;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_PullableArmorfish : TinyFishHighlightable_Armorfish {

		protected override void OnDidAwake() {
			// base.OnDidAwake then subscribes to Death, and that subscription dispatches to the
			// override below.
			GetComponentInChildren<SimpleFishEnemy>().HookAttached += HandleHookAttachedOnArmorfish;
			base.OnDidAwake();
		}

		protected override void HandleArmorfishDied(Character character) {
			OnHighlightableObjectiveCompleted();
		}

		private void HandleHookAttachedOnArmorfish(object sender, EventArgs e) {
			OnHighlightableObjectiveCompleted();
		}

		public override void OnTinyFishActivatedHeyListen() { }

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.Hook;
		}


	}
}
