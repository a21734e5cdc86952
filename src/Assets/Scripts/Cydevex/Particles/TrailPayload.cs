/*
 * Pairs a pooled Unity TrailRenderer with its PoolElement, which is looked up once when the
 * payload is constructed. Projectiles keep one while they fly, then clear the trail and release it
 * through its PoolElement.
 */
using UnityEngine;

using peldador.Utils;

namespace peldador.Cydevex.Particles
{
    public class TrailPayload
    {
        private TrailRenderer _mTrailRenderer;
        private PoolElement _mPoolElement;

        public TrailPayload(TrailRenderer trailRenderer)
        {
            _mTrailRenderer = trailRenderer;
            _mPoolElement = trailRenderer.GetComponent<PoolElement>();
        }

        public TrailRenderer TrailRenderer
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
