/*
 * Pooled spike projectile whose hit plays only the spike-shot sound at the hit position, and whose
 * trail uses SpikeTrail.
 */
using UnityEngine;


using peldador.Utils;
using peldador.Cydevex.Particles;

namespace peldador.Cydevex.Traps {
	[PoolElementDescriptor("Prefabs/SpikeProjectile", 20)]
	public class SpikeProjectile : AbstractProjectile {
		
		public override void PlayHitEffect(Vector3 position) {
			SoundManager.PlaySpikeShotHit(position);
		}

		protected override TrailAlias GetTrailAlias() {
			 return TrailAlias.SpikeTrail;
		}
	}
}
