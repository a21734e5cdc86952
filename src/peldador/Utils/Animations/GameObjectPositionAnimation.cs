/*
 * Moves GameObjects in world space between boxed Vector3 key values, placing every object at the
 * same interpolated position.
 */
using UnityEngine;

namespace peldador.Utils.Animations 
{
	public class GameobjectPositionAnimation : AbstractCodeAnimation 
    {	
		#region Variables

        private GameObject[] mGameobjects;

		#endregion

		#region Standard Methods

		public GameobjectPositionAnimation(float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue,bool loop):base(keyTimes,keyValues,initialValue,loop) {}

		#endregion

		#region Inherited Methods

		protected override void Lerp(System.ValueType fromValue, System.ValueType toValue, float normalizedTime) {
			
			Vector3 from = (Vector3)fromValue;
			Vector3 to = (Vector3)toValue;
			Vector3 lerp = Vector3.Lerp(from,to,normalizedTime);
            // maybe WP8 bug, maybe a program which setup animations ill formated, whatever, neverminf if the scale is NaN.
            if (!(float.IsNaN(lerp.x) || float.IsNaN(lerp.y) || float.IsNaN(lerp.z)))
            {
                for (int i = 0; i < this.mGameobjects.Length; i++)
                {
                    // World position is written, so parent transforms do not shift the target, and
                    // all objects end up at the same point.
                    this.mGameobjects[i].transform.position = lerp;
                }
            }
		}

		protected override void OnActivateAnimation(object[] objs) {		
			this.mGameobjects = objs.Select(obj => obj as GameObject).ToArray();
		}

		#endregion
	}
}
