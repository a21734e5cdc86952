/*
 * Declares a MonoBehaviour with no members, so adding it to an object adds no behaviour.
 */
using UnityEngine;

namespace peldador.Cydevex.Particles
{
    public class PropParticleEmitter : MonoBehaviour
    {
    }
}
