/*
 * Shrinks the object while touched and restores it afterwards. Box, sphere and capsule colliders
 * are adjusted so their world size stays about the same. All sizes are computed once in Awake, and
 * the touch handlers only switch between the stored initial and final values.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    [RequireComponent(typeof(ITouchable))]
    public class ResizingEffect : ITouchableEffects
    {
        private const float SCALE = 0.95f;

        private Vector3 mInitialSize;
        private Vector3 mFinalSize;

        private Vector3[] mInitialColliderSize;
        private Vector3[] mFinalColliderSize;

        private Collider[] mCollidersList;

        [SerializeField]
        private float _scale = SCALE;

        private void Awake()
        {
            mCollidersList = GetComponents<Collider>();

            mInitialSize = transform.localScale;
            // With the default 0.95, a scale of (2,2,2) becomes (1.9,1.9,1.9) while touched.
            mFinalSize = mInitialSize * _scale;

            mInitialColliderSize = new Vector3[mCollidersList.Length];
            mFinalColliderSize = new Vector3[mCollidersList.Length];

            for (int i = 0; i < mCollidersList.Length; i++)
            {
                // Stores each collider's dimensions in a Vector3: box size as is, sphere radius in
                // x, and capsule radius in x with height in y. Other collider types keep zero and
                // are never changed.
                if (mCollidersList[i] is BoxCollider)
                {
                    mInitialColliderSize[i] = (mCollidersList[i] as BoxCollider).size;
                }
                else if (mCollidersList[i] is SphereCollider)
                {
                    mInitialColliderSize[i].x = (mCollidersList[i] as SphereCollider).radius;
                }
                else if (mCollidersList[i] is CapsuleCollider)
                {
                    mInitialColliderSize[i].x = (mCollidersList[i] as CapsuleCollider).radius;
                    mInitialColliderSize[i].y = (mCollidersList[i] as CapsuleCollider).height;
                }
                else {

                }
                // Dividing by _scale cancels the shrink. A box size of 1 becomes about 1.0526, and
                // multiplied by the 0.95 transform scale it is 1 again in world space, so the
                // collider's world size is unchanged.
                mFinalColliderSize[i] = mInitialColliderSize[i] * 1f / _scale;
            }
        }

        /// <summary>
        /// Colliders are enlarged before the transform shrinks, and both use the values computed in
        /// Awake.
        /// </summary>
        public override void OnTouchBegan()
        {
            for (int i = 0; i < mCollidersList.Length; i++)
            {
                if (mCollidersList[i] is BoxCollider)
                {
                    (mCollidersList[i] as BoxCollider).size = mFinalColliderSize[i];
                }
                else if (mCollidersList[i] is SphereCollider)
                {
                    (mCollidersList[i] as SphereCollider).radius = mFinalColliderSize[i].x;
                }
                else if (mCollidersList[i] is CapsuleCollider)
                {
                    (mCollidersList[i] as CapsuleCollider).radius = mFinalColliderSize[i].x;
                    (mCollidersList[i] as CapsuleCollider).height = mFinalColliderSize[i].y;
                }
            }

            transform.localScale = mFinalSize;
        }

        public override void OnTouchEnded()
        {
            // Restores the transform first, then the original collider dimensions.
            transform.localScale = mInitialSize;
            for (int i = 0; i < mCollidersList.Length; i++)
            {
                if (mCollidersList[i] is BoxCollider)
                {
                    (mCollidersList[i] as BoxCollider).size = mInitialColliderSize[i];
                }
                else if (mCollidersList[i] is SphereCollider)
                {
                    (mCollidersList[i] as SphereCollider).radius = mInitialColliderSize[i].x;
                }
                else if (mCollidersList[i] is CapsuleCollider)
                {
                    (mCollidersList[i] as CapsuleCollider).radius = mInitialColliderSize[i].x;
                    (mCollidersList[i] as CapsuleCollider).height = mInitialColliderSize[i].y;
                }
            }
        }
    }
}
