using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    /// <summary>
    /// This class represents an snapshot module for caching any Transform position and recover this value.
    /// </summary>
    public class GlobalPositionModule : ISnapshotModule
    {
        private Transform mTransform;
        private Vector3 mOriginalPosition;

        public GlobalPositionModule(Transform transform)
        {
            mTransform = transform;
            // World-space position is captured once; Recover writes it back however the parent has
            // moved since.
            mOriginalPosition = mTransform.position;
        }

        public void Recover()
        {
            mTransform.position = mOriginalPosition;
        }
    }
}
