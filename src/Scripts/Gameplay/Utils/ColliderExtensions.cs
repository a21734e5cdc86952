/*
 * Approximates a contact point as the spot on this collider's bounds closest to the centre of the
 * other collider's bounds.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class ColliderExtensions
    {
        public static Vector3 GetCollisionPoint (this Collider collider, Collider otherCollider)
        {
            return collider.ClosestPointOnBounds (otherCollider.bounds.center);
        }
    }
}
