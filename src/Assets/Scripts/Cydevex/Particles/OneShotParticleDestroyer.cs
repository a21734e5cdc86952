/*
 * Sends a one-shot effect back to its pool once none of the particle systems on it or its children
 * is still alive.
 */
using UnityEngine;

using peldador.Utils;

namespace peldador.Cydevex.Particles
{
    public class OneShotParticleDestroyer : MonoBehaviour
    {
        private ParticleSystem[] mParticleSystems;
        private PoolElement mPoolElement;

        private void Awake()
        {
            // Cached once in Awake, so child systems added to the object later are never checked.
            mParticleSystems = GetComponentsInChildren<ParticleSystem>();
            mPoolElement = GetComponent<PoolElement>();
        }

        private void LateUpdate()
        {
            bool particleAlive = false;
            if (mParticleSystems != null)
            {
                // Counts as alive only when the First helper finds a system whose IsAlive returns
                // true.
                particleAlive = (mParticleSystems.First(particleSystem => particleSystem.IsAlive()) != null);
            }
            if (!particleAlive)
            {
                mPoolElement.OnPoolElementActionFinished();
            }
        }
    }
}
