/*
 * Plays a hit effect on a prop, picking the particle by prop type and turning it to face the hit
 * direction on the ground plane. Emit gets the effect from ParticleRetriever, places it, sets its
 * yaw and then restarts it.
 */
using UnityEngine;

using peldador.Utils;

namespace peldador.Cydevex.Particles
{
    public static class PropParticleEffectMaker
    {
        private static ParticleAlias GetParticle(PropEffectType type)
        {
            switch (type)
            {
                case PropEffectType.NormalBush:
                    return ParticleAlias.BushHit;
                case PropEffectType.CyanBush:
                    return ParticleAlias.CyanBushHit;
                case PropEffectType.PurpleBush:
                    return ParticleAlias.PurpleBushHit;
                case PropEffectType.Stone:
                    return ParticleAlias.StoneHit;
                case PropEffectType.Totem:
                    return ParticleAlias.TotemHit;
            }
            // Types not listed in the switch fall back to the main character's walking-dust
            // effect.
            return ParticleAlias.WalkingDustMainCharacter;
        }

        public static void Emit(PropEffectType type, Vector3 position, Vector3 direction)
        {
            var particleAlias = GetParticle(type);
            // Keeps only the x and z parts, so height is ignored; the vector is not rescaled here.
            var normalizedDirection = new Vector2(direction.x, direction.z);

            var particleSystem = ParticleRetriever.GetParticle(particleAlias);
            particleSystem.transform.position = position;
            // The result of GetAngle is converted to degrees with Rad2Deg, offset by 90° and
            // negated to give the Y rotation, so an angle of 0 gives a yaw of -90°. X and Z are
            // copied from the current angles so that only the yaw changes.
            particleSystem.transform.localEulerAngles = new Vector3(particleSystem.transform.eulerAngles.x,
                                                                    -(normalizedDirection.GetAngle() * Mathf.Rad2Deg + 90f),
                                                                    particleSystem.transform.eulerAngles.z);
            // Restarted only after it has been moved and turned, so emission begins at the new
            // place and orientation.
            particleSystem.Restart();
        }
    }
}
