/*
 * Animates the local scale of a set of GameObjects, treating key values as factors of each
 * object's scale captured on activation. OnActivateAnimation stores the objects and their current
 * scales. Lerp relies on both arrays and multiplies the from and to factors by each base scale
 * before interpolating.
 */
using UnityEngine;
using System.Linq;

namespace peldador.Utils.Animations
{
    public class GameobjectRelativeScaleAnimation : AbstractCodeAnimation
    {
        private GameObject[] mGameobjects;
        private Vector3[] mBaseScales;

        public GameobjectRelativeScaleAnimation (float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue, bool loop) : base (keyTimes, keyValues, initialValue, loop)
        {

        }

        protected override void Lerp (System.ValueType fromValue, System.ValueType toValue, float normalizedTime)
        {
            var fromScale = (Vector3)fromValue;
            var toScale = (Vector3)toValue;
            for (int i = 0; i < mGameobjects.Length; ++i)
            {
                // Per axis: a base of 2 with factors 1 to 1.5 at time 0.5 gives 2.5.
                var newX = Mathf.Lerp (fromScale.x * mBaseScales [i].x, toScale.x * mBaseScales [i].x, normalizedTime);
                var newY = Mathf.Lerp (fromScale.y * mBaseScales [i].y, toScale.y * mBaseScales [i].y, normalizedTime);
                var newZ = Mathf.Lerp (fromScale.z * mBaseScales [i].z, toScale.z * mBaseScales [i].z, normalizedTime);
                // An object whose interpolated scale has any NaN component keeps its current
                // scale.
                if (!(float.IsNaN (newX) || float.IsNaN (newY) || float.IsNaN (newZ)))
                {
                    mGameobjects [i].transform.localScale = new Vector3 (newX, newY, newZ);
                }
            }
        }

        protected override void OnActivateAnimation (object[] objs)
        {
            mGameobjects = objs.Select (obj => obj as GameObject).ToArray ();
            mBaseScales = mGameobjects.Select (text => text.transform.localScale).ToArray ();
        }
    }
}
