/*
 * Highlightable for an armorfish enemy among this object's children. The tiny fish's activation
 * shows the attack tutorial, and the enemy's death completes the objective and hides that tutorial
 * again. The balloon icon is Sword.
 */
using peldador.Cydevex.Characters;
using UnityEngine;
using peldador.Cydevex.Characters.Enemies;
using peldador.Cydevex.Controllers;
using peldador.Cydevex.Views;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_Armorfish : AbstractTinyFishHighlightable {

		protected override void OnDidAwake() {
			SimpleFishEnemy armorEnemy = GetComponentInChildren<SimpleFishEnemy>();
			armorEnemy.Death += HandleArmorfishDied;
		}

		/// <summary>
		/// Virtual so a subclass can complete the objective without hiding the tutorial.
		/// </summary>
		protected virtual void HandleArmorfishDied(Character character) {
			OnHighlightableObjectiveCompleted();
			OnScreenController.SetAttackTutorialActivation(false);
		}

		protected override Vector3 GetFishPositioningOffset() {
			return new Vector3(0f, 275f, 0f);
		}

		public override void OnTinyFishActivatedHeyListen() {
			OnScreenController.SetAttackTutorialActivation(true);
		}

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.Sword;
		}


	}
}
