/*
 * Fades the alpha of each GameObject's renderer material colour between boxed float key values,
 * keeping red, green and blue as they are.
 */
using UnityEngine;

namespace peldador.Utils.Animations 
{
    public class GameobjectAlphaAnimation : AbstractCodeAnimation 
    {
        #region Variables

        private GameObject[] mGameobjects;

        #endregion

        #region Standard Methods

        public GameobjectAlphaAnimation(float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue, bool loop = false)
            : base(keyTimes, keyValues, initialValue, loop) { }

        #endregion

        #region Inherited Methods

        /// <summary>
        /// Each object must have a Renderer. The colour is rebuilt from its current RGB and the
        /// interpolated alpha, so going from 0 to 1 at time 0.25 gives alpha 0.25.
        /// </summary>
        protected override void Lerp(System.ValueType fromValue, System.ValueType toValue, float normalizedTime)
        {
            this.mGameobjects.ForEach(
                (obj) => 
                {
                    Renderer trend = obj.GetComponent<Renderer>();

                    trend.material.color =
                        new Color(
                        trend.material.color.r,
                        trend.material.color.g,
                        trend.material.color.b,
                        Mathf.Lerp((float)fromValue, (float)toValue, normalizedTime));                
                });
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            // Entries that are not GameObjects become null here.
            this.mGameobjects = objs.Select( obj => obj as GameObject).ToArray();
        }

        #endregion
    }
}
