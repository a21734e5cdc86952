/*
 * Rotates GameObjects in local space between boxed Quaternion key values, setting every object to
 * the same interpolated rotation.
 */
using UnityEngine;

namespace peldador.Utils.Animations 
{
	public class GameobjectLocalRotationAnimation : AbstractCodeAnimation 
    {	
		#region Variables

        private GameObject[] mGameobjects;

		#endregion

		#region Standard Methods

		public GameobjectLocalRotationAnimation(float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue,bool loop):base(keyTimes,keyValues,initialValue,loop) {}

		#endregion

		#region Inherited Methods

		protected override void Lerp(System.ValueType fromValue, System.ValueType toValue, float normalizedTime) {
			
			Quaternion from = (Quaternion)fromValue;
			Quaternion to = (Quaternion)toValue;
			// Quaternion.Lerp normalises its result, so intermediate rotations stay unit
			// quaternions. The frame is skipped when x, y or z is NaN.
			Quaternion lerp = Quaternion.Lerp(from,to,normalizedTime);
            // maybe WP8 bug, maybe a program which setup animations ill formated, whatever, neverminf if the scale is NaN.
            if (!(float.IsNaN(lerp.x) || float.IsNaN(lerp.y) || float.IsNaN(lerp.z)))
            {
                for (int i = 0; i < this.mGameobjects.Length; i++)
                {
                    this.mGameobjects[i].transform.localRotation = lerp;
                }
            }
		}

		protected override void OnActivateAnimation(object[] objs) {		
			this.mGameobjects = objs.Select(obj=>obj as GameObject).ToArray();
		}

		#endregion
	}
}
