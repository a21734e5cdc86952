/*
 * GetAngle gives the vector's direction in radians from Atan2, between -π and π. IsEmpty compares
 * with zero using Unity's vector ==, which tolerates tiny differences.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class VectorExtensions
    {
        public static float GetAngle(this Vector2 vector)
        {
            return Mathf.Atan2(vector.y, vector.x);
        }

        public static bool IsEmpty(this Vector2 vector)
        {
            return vector == Vector2.zero;
        }

        public static bool IsEmpty(this Vector3 vector)
        {
            return vector == Vector3.zero;
        }
    }
}
