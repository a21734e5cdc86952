/*
 * Treats two 3D vectors as equal when every component rounds to the same integer, so (0.6, 2, 3)
 * matches (1.4, 2, 3).
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class Vector3Extensions
    {
        public static bool ApproximatelyInt (this Vector3 vector, Vector3 other)
        {
            return Mathf.RoundToInt (vector.x) == Mathf.RoundToInt (other.x) && Mathf.RoundToInt (vector.y) == Mathf.RoundToInt (other.y) && Mathf.RoundToInt (vector.z) == Mathf.RoundToInt (other.z);
        }
    }
}
