/*
 * Moves GameObjects by an interpolated world-space offset added to the positions they had when the
 * animation was activated, so key values act as displacements, not targets.
 */
using UnityEngine;

namespace peldador.Utils.Animations
{
    public class GameobjectPositionIncrementAnimation : AbstractCodeAnimation
    {
        #region Variables

        private GameObject[] mGameobjects;
        /// <summary>
        /// World positions captured in OnActivateAnimation, one per object, in the same order as
        /// mGameobjects.
        /// </summary>
        private Vector3[] mOriginalPositions;

        #endregion

        #region Standard Methods

        public GameobjectPositionIncrementAnimation(float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue, bool loop)
            : base(keyTimes, keyValues, initialValue, loop) { }

        #endregion

        #region Inherited Methods

        protected override void Lerp(System.ValueType fromValue, System.ValueType toValue, float normalizedTime)
        {

            Vector3 from = (Vector3)fromValue;
            Vector3 to = (Vector3)toValue;
            Vector3 lerp = Vector3.Lerp(from, to, normalizedTime);
            // maybe WP8 bug, maybe a program which setup animations ill formated, whatever, neverminf if the scale is NaN.
            if (!(float.IsNaN(lerp.x) || float.IsNaN(lerp.y) || float.IsNaN(lerp.z)))
            {
                for (int i = 0; i < this.mGameobjects.Length; i++)
                {
                    float x = this.mGameobjects[i].transform.position.x;
                    float y = this.mGameobjects[i].transform.position.y;
                    float z = this.mGameobjects[i].transform.position.z;

                    // An axis whose interpolated offset is exactly 0 keeps the object's current
                    // coordinate instead of being reset to the original. Example: original (1, 2,
                    // 0) and offset (0.5, 0, 0) give x = 1.5, while y stays where it is.
                    if (lerp.x != 0)
                    {
                        x = this.mOriginalPositions[i].x + lerp.x;
                    }
                    if (lerp.y != 0)
                    {
                        y = this.mOriginalPositions[i].y + lerp.y;
                    }
                    if (lerp.z != 0)
                    {
                        z = this.mOriginalPositions[i].z + lerp.z;
                    }

                    this.mGameobjects[i].transform.position = new Vector3(x,y,z);
                }
            }
        }

        /// <summary>
        /// A looping animation reaches this again on every restart, so base positions are
        /// recaptured each cycle and the offsets build on where the previous cycle ended.
        /// </summary>
        protected override void OnActivateAnimation(object[] objs)
        {
            this.mGameobjects = objs.Select(obj => obj as GameObject).ToArray();
            this.mOriginalPositions = this.mGameobjects.Select(gameObj => gameObj.transform.position).ToArray();
        }

        #endregion
    }
}
