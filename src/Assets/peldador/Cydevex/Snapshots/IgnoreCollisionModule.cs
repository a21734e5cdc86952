using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    /// <summary>
    /// This class represents a special case for an snapshot module that makes two colliders
    /// ignore the collision between them again on recover.
    /// </summary>
    public class IgnoreCollisionModule : ISnapshotModule
    {
        private Collider mCollider1;
        private Collider mCollider2;

        public IgnoreCollisionModule(Collider collider1, Collider collider2)
        {
            mCollider1 = collider1;
            mCollider2 = collider2;
        }

        public void Recover()
        {
            // IgnoreCollision's ignore argument defaults to true, so Recover makes the pair stop
            // colliding again.
            Physics.IgnoreCollision(mCollider1, mCollider2);
        }
    }
}
