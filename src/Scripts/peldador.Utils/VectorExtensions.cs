using UnityEngine;

namespace peldador.Utils
{
	public static class VectorExtensions
	{
		public static float GetAngle(this Vector2 vector)
		{
			return Mathf.Atan2(vector.y, vector.x);
		}
	}
}
