/*
 * Moves GameObjects in local space between boxed Vector3 key values. It writes only the axes
 * chosen by a Coordinate3D mask, so the other axes keep whatever value they already had. All
 * objects receive the same interpolated coordinates on the chosen axes.
 */
using UnityEngine;

namespace peldador.Utils.Animations 
{
	public class GameobjectLocalPositionAnimation : AbstractCodeAnimation 
    {	
		#region Variables

        private GameObject[] mGameobjects;
        /// <summary>
        /// Axis mask tested flag by flag in Lerp; the constructor default selects all three axes.
        /// </summary>
        private Coordinate3D mUsedAxis;

		#endregion

		#region Standard Methods

		public GameobjectLocalPositionAnimation(float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue,bool loop, Coordinate3D usedAxis = Coordinate3D.X|Coordinate3D.Y|Coordinate3D.Z):base(keyTimes,keyValues,initialValue,loop) { this.mUsedAxis = usedAxis;}

		#endregion

		#region Inherited Methods

		/// <summary>
		/// The whole frame is skipped for every object when any interpolated component is NaN.
		/// </summary>
		protected override void Lerp(System.ValueType fromValue, System.ValueType toValue, float normalizedTime) {
			
			Vector3 from = (Vector3)fromValue;
			Vector3 to = (Vector3)toValue;
			Vector3 lerp = Vector3.Lerp(from,to,normalizedTime);
            // maybe WP8 bug, maybe a program which setup animations ill formated, whatever, neverminf if the scale is NaN.
            if (!(float.IsNaN(lerp.x) || float.IsNaN(lerp.y) || float.IsNaN(lerp.z)))
            {
                // Each axis flag is tested separately. A mask of X|Y sets x and y and leaves z at
                // its current local value.
                for (int i = 0; i < this.mGameobjects.Length; i++)
                {
                    Vector3 origin = this.mGameobjects[i].transform.localPosition;
                    if ((this.mUsedAxis & Coordinate3D.X) == Coordinate3D.X)
                    {
                        origin.x = lerp.x;
                    }
                    if ((this.mUsedAxis & Coordinate3D.Y) == Coordinate3D.Y)
                    {
                        origin.y = lerp.y;
                    }
                    if ((this.mUsedAxis & Coordinate3D.Z) == Coordinate3D.Z)
                    {
                        origin.z = lerp.z;
                    }
                    this.mGameobjects[i].transform.localPosition = origin;
                }
            }
		}

		protected override void OnActivateAnimation(object[] objs) {		
			this.mGameobjects = objs.Select(obj=>obj as GameObject).ToArray();
		}

		#endregion
	}
}
