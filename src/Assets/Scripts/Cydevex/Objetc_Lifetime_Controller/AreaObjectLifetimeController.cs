/*
 * Lifetime controller whose Bounds cover the renderers of its object and its children. AreaManager
 * uses these bounds to decide which areas the object belongs to.
 */
using System;
using UnityEngine;
using peldador.Utils;
using peldador.Cydevex.AreaManagement;

namespace peldador.Cydevex {
	[DisallowMultipleComponent]
	public class AreaObjectLifetimeController : BaseObjectLifetimeController {
		private Bounds mBounds;

		public Bounds Bounds {
			get {
				return FindBounds();
			}
		}

		/// <summary>
		/// Recomputed on every Bounds read. Particle and trail renderers are left out. The rest are
		/// merged by starting from the first one's bounds and encapsulating the others.
		/// </summary>
		private Bounds FindBounds() {
		    Renderer[] renderers = GetComponentsInChildren<Renderer>().Where(lRenderer => {
		        return !(lRenderer is ParticleSystemRenderer) && !(lRenderer is TrailRenderer);
		    }).ToArray();

		    Bounds lBounds = renderers.First().bounds;
		    if (renderers.Length > 1) {
		        for (int i = 1; i < renderers.Length; i++) {
		            lBounds.Encapsulate(renderers[i].bounds);
		        }
		    }
		    Vector3 size = lBounds.size;
		    Vector3 center = lBounds.center;
		    Bounds bounds = new Bounds(center, size);
		    return bounds;
		}

		/// <summary>
		/// Returns null when there are no colliders, the first collider on the "Scene" layer if one
		/// exists, and otherwise the first collider found.
		/// </summary>
		private Collider FindCollider() {
			var colliders = GetComponentsInChildren<Collider>();
			if (colliders.Length == 0)
				return null;
		    foreach (Collider collider in colliders) {
		        String layerName = LayerMask.LayerToName(collider.gameObject.layer);
                if (layerName.Equals("Scene")) {
                    return collider;
                }
		    }
		    return colliders[0];
		}
	}
}
