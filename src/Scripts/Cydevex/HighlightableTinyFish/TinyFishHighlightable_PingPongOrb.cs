/*
 * Highlightable for a child ping-pong projectile that has no trigger collider. GetNeedsATrigger
 * returns false, so Awake skips the trigger lookup. A slash on the orb and the orb's removal each
 * complete the objective, so listeners can receive completion twice for one orb.
 */
using UnityEngine;
using peldador.Cydevex.Controllers;
using peldador.Cydevex.Projectiles;
using peldador.Cydevex.Views;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_PingPongOrb : AbstractTinyFishHighlightable {

		protected override void OnDidAwake() {
			CydevexBossPingPongProjectile pingPongProjectile = GetComponentInChildren<CydevexBossPingPongProjectile>();
			pingPongProjectile.Removed += HandlePingPongOrbRemoved;
			pingPongProjectile.SlashReceived += HandlePingPongOrbReceivedSlash;
		}

		private void HandlePingPongOrbReceivedSlash(CydevexBossPingPongProjectile projectile, Collider collider) {
			OnHighlightableObjectiveCompleted();
		}

		private void HandlePingPongOrbRemoved(BaseProjectile projectile) {
			OnHighlightableObjectiveCompleted();
		}

		protected override Vector3 GetFishPositioningOffset() {
			return new Vector3(0f, 120f, 0f);
		}

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.Sword;
		}

		/// <summary>
		/// With this false, the prefab can leave _highlightTriggerObject unset.
		/// </summary>
		protected override bool GetNeedsATrigger() {
			return false;
		}
	}
}
