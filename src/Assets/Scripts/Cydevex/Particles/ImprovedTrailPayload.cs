/*
 * Wraps a pooled TrailRenderer_Base together with its PoolElement, which is looked up once at
 * construction. The holder can then drive the trail and later hand it back to its pool.
 */
using UnityEngine;

using PigeonCoopToolkit.Effects.Trails;
using peldador.Utils;

namespace peldador.Cydevex.Particles
{
    public class ImprovedTrailPayload
    {
        private TrailRenderer_Base _mTrailRenderer;
        private PoolElement _mPoolElement;

        public ImprovedTrailPayload(TrailRenderer_Base trailRenderer)
        {
            _mTrailRenderer = trailRenderer;
            // GetComponent yields null when the renderer's object has no PoolElement, and the
            // PoolElement property then returns null.
            _mPoolElement = trailRenderer.GetComponent<PoolElement>();
        }

        public TrailRenderer_Base TrailRenderer
        {
            get
            {
                return _mTrailRenderer;
            }
        }

        public PoolElement PoolElement
        {
            get
            {
                return _mPoolElement;
            }
        }
    }
}
