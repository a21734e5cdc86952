/*
 * Animates the local scale of a set of GameObjects between boxed Vector3 key values, giving every
 * object the same interpolated scale.
 */
using UnityEngine;

namespace peldador.Utils.Animations 
{
	public class GameobjectAbsoluteScaleAnimation:AbstractCodeAnimation 
    {	
		#region Variables

        private GameObject[] mGameobjects;

		#endregion

		#region Standard Methods

		public GameobjectAbsoluteScaleAnimation(float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue,bool loop = false):base(keyTimes,keyValues,initialValue,loop){}

		#endregion

		#region Inherited Methods

		/// <summary>
		/// When any interpolated component is NaN, for example from a zero-length segment, each
		/// object keeps its scale for that frame.
		/// </summary>
		protected override void Lerp(System.ValueType fromValue, System.ValueType toValue, float normalizedTime) {
            Vector3 from = (Vector3)fromValue;
            Vector3 to = (Vector3)toValue;
            for (int i = 0; i < this.mGameobjects.Length; i++)
            {
                float x = Mathf.Lerp(from.x, to.x, normalizedTime);
                float y = Mathf.Lerp(from.y, to.y, normalizedTime);
                float z = Mathf.Lerp(from.z, to.z, normalizedTime);
                // maybe WP8 bug, maybe a program which setup animations ill formated, whatever, neverminf if the scale is NaN.
                if (!(float.IsNaN(x) || float.IsNaN(y) || float.IsNaN(z)))
                {
                    this.mGameobjects[i].transform.localScale = new Vector3(x, y, z);
                }
            }
		}

		protected override void OnActivateAnimation(object[] objs) {		
			// Entries that are not GameObjects become null here and would fail when Lerp reads
			// their transform.
			this.mGameobjects = objs.Select(obj=>obj as GameObject).ToArray();
		}

		#endregion
	}
}
