/*
 * Maps angles and offsets to directions. An angle gives East when its cosine is not negative and
 * West otherwise. An offset picks its larger axis, with ties going to X, so (2, 0, -3) gives
 * South. GetDirectionToFace returns its input unchanged.
 */
using UnityEngine;

namespace peldador.Cydevex
{
    public static class DirectionExtensions
    {
        public static Direction GetDirectionFromAngleFor2Directions(this float angleInRadians)
        {
            return Mathf.Cos(angleInRadians) >= 0f ? Direction.East : Direction.West;
        }

        public static Direction GetDirectionFromOffset(this Vector3 offset)
        {
            if (Mathf.Abs(offset.x) >= Mathf.Abs(offset.z))
            {
                return offset.x >= 0f ? Direction.East : Direction.West;
            }
            return offset.z >= 0f ? Direction.North : Direction.South;
        }

        public static Direction GetDirectionToFace(this Direction direction)
        {
            return direction;
        }
    }
}
