/*
 * Helpers that toggle a particle system's emission and replay it from its start.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class ParticleSystemExtensions
    {
        public static void SetEmissionEnabled(this ParticleSystem particleSystem, bool enabled)
        {
            // The emission module is a struct, but its setters write through to the particle
            // system, so setting the copy is enough.
            var emission = particleSystem.emission;
            emission.enabled = enabled;
        }

        public static void Restart(this ParticleSystem particleSystem)
        {
            particleSystem.Clear();
            particleSystem.Simulate(0);
            particleSystem.Play();

        }
    }
}
