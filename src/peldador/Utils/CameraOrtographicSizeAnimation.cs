/*
 * Animates the orthographic size of one or more cameras between boxed float key values.
 */
using UnityEngine;

namespace peldador.Utils 
{
	public class CameraOrtographicSizeAnimation:AbstractCodeAnimation 
    {	
		#region Variables

        /// <summary>
        /// The objects we want to animate, we need it as Camera class here
        /// </summary>
        private Camera[] mCameras;

		#endregion

		#region Standard Methods

		public CameraOrtographicSizeAnimation(float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue,bool loop):base(keyTimes,keyValues,initialValue,loop){}

		#endregion

		#region Inherited Methods

		protected override void Lerp(System.ValueType fromValue, System.ValueType toValue, float normalizedTime) {
            foreach (Camera t in this.mCameras)
            {
            	// Every camera gets the same size; going from 5 to 10 at time 0.5 gives 7.5.
            	t.orthographicSize = Mathf.Lerp((float) fromValue, (float) toValue, normalizedTime);
            }
		}

		protected override void OnActivateAnimation(object[] objs) {		
			// Cast throws InvalidCastException for entries that are not Cameras, unlike the as
			// conversions in the GameObject animations.
			this.mCameras = objs.Cast<Camera>().ToArray();
		}

		#endregion
	}
}
