using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    // This class represents an snapshot module for caching any transform scale and recover this scale.
    public class GlobalScaleModule : ISnapshotModule
    {
        private Vector3 mOriginalScale;
        private Transform mTransform;

        public GlobalScaleModule(Transform transform)
        {
            mTransform = transform;
            // Only localScale is captured, once, here; changes made before Recover are discarded.
            mOriginalScale = transform.localScale;
        }

        public void Recover()
        {
            mTransform.localScale = mOriginalScale;
        }
    }
}
