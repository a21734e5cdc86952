/*
 * Lazily finds and caches the Collider on this object and the owning Character on it or a parent;
 * RequireComponent ensures the collider exists.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters
{
    [RequireComponent(typeof(Collider))]
    [DisallowMultipleComponent]
    public class ColliderContainer : MonoBehaviour
    {
        public Collider Collider
        {
            get
            {
                if (_mCollider == null)
                {
                    _mCollider = GetComponent<Collider>();
                }
                return _mCollider;
            }
        }

        public Character Owner
        {
            get
            {
                // A missing owner stays null, so the parent search repeats on each access until
                // one is found.
                if (_mOwner == null)
                {
                    _mOwner = GetComponentInParent<Character>();
                }
                return _mOwner;
            }
        }

        private Collider _mCollider;

        private Character _mOwner;
    }
}
