/*
 * Plays the pooled combat-hit effect at a world position: the particle system is popped from its
 * pool, moved there and restarted.
 */
using UnityEngine;

using peldador.Utils;

namespace peldador.Cydevex.Particles
{
    public static class CombatHitMaker
    {
        public static void Create(Vector3 position)
        {
            var particleSystem = ParticleRetriever.GetParticle(ParticleAlias.CombatHit);
            particleSystem.transform.position = position;
            particleSystem.Restart();
        }
    }
}
