/*
 * Plays the same stone effect and layer-dependent stone-hit sound as Rock, but takes collisions
 * straight from Unity's OnCollisionEnter message on this object.
 */
using UnityEngine;
using peldador.Cydevex.Particles;
using peldador.Utils;

namespace peldador.Cydevex.Props
{
    public class Wall : MonoBehaviour
    {
        private BoxCollider mCollider;

        private void Awake()
        {
            // GetComponentInParent checks this object first and then its ancestors.
            mCollider = GetComponentInParent<BoxCollider>();
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.GetComponent<PropParticleEmitter>() != null)
            {
                ContactPoint contactPoint = collision.contacts.First();
                // The effect uses the first contact's point and normal.
                PropParticleEffectMaker.Emit(PropEffectType.Stone, contactPoint.point, contactPoint.normal);
                if (collision.collider.gameObject.layer == (int)Layers.Wall ||
                    collision.collider.gameObject.layer == (int)Layers.MainCharacter ||
                    collision.collider.gameObject.layer == (int)Layers.Rock ||
                    collision.collider.gameObject.layer == (int) Layers.Slash)
                {
                    SoundManager.PlayStoneHit(transform.position);
                }
            }
        }
    }
}
