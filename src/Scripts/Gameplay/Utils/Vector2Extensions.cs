/*
 * Compares two 2D vectors component by component using Unity's float tolerance instead of exact
 * equality.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class Vector2Extensions
    {
        public static bool Approximately (this Vector2 vector, Vector2 other)
        {
            return Mathf.Approximately (vector.x, other.x) && Mathf.Approximately (vector.y, other.y);
        }
    }
}
