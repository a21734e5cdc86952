/*
 * Extension helpers for vectors and angles. They stretch y (and z) by 1.414, build unit directions
 * from an angle on the XY or XZ plane, and measure angles between points. They also zero or mask
 * the height component and test input axes against a squared deadzone. Several helpers build on
 * others: the angular-position helpers use the direction builders and the distortion scale, and
 * the 3D angle uses NormalizedIgnoringY.
 */
#region Usings

using peldador.Cydevex.Characters;
using UnityEngine;

#endregion

namespace peldador.Cydevex
{
    public static class VectorExtensions
    {
        #region 2d Methods

        /// <summary>
        /// Only y is stretched. For example, (0, 1) becomes (0, 1.414) and (1, 0) is unchanged.
        /// </summary>
        public static Vector2 GetDistortionVector(this Vector2 normalizedCoordinates)
        {
            return new Vector2(normalizedCoordinates.x, normalizedCoordinates.y * 1.414f);
        }

        /// <summary>
        /// Both y and z are stretched by 1.414, and x is left as is.
        /// </summary>
        public static Vector3 GetDistortionVector(this Vector3 normalizedCoordinates)
        {
            return new Vector3(normalizedCoordinates.x, normalizedCoordinates.y * 1.414f, normalizedCoordinates.z * 1.414f);
        }

        /// <summary>
        /// Length after stretching. The unit vector (1, 0) gives 1, (0, 1) gives 1.414, and
        /// diagonals fall in between.
        /// </summary>
        public static float GetDistortionScale(this Vector2 normalizedCoordinates)
        {
            return normalizedCoordinates.GetDistortionVector().magnitude;
        }

        public static float GetDistortionScale(this Vector3 normalizedCoordinates)
        {
            return normalizedCoordinates.GetDistortionVector().magnitude;
        }

        /// <summary>
        /// Unit vector on the XY plane: 0 points along +x and π/2 along +y.
        /// </summary>
        public static Vector2 Build2DDirection(float angleInRadians)
        {
            float x = Mathf.Cos(angleInRadians);
            float y = Mathf.Sin(angleInRadians);
            return new Vector2(x, y);
        }

        /// <summary>
        /// Same as the 2D builder but on the XZ plane with y fixed at 0, so π/2 points along +z.
        /// </summary>
        public static Vector3 Build3DDirection(this float angleInRadians)
        {
            float x = Mathf.Cos(angleInRadians);
            float z = Mathf.Sin(angleInRadians);
            return new Vector3(x, 0, z);
        }

        /// <summary>
        /// Dividing the sine by 1.414 before Atan2 pulls angles toward the x axis but keeps 0 and
        /// ±π/2. For example, π/4 gives atan2(0.5, 0.707) ≈ 0.615 rad.
        /// </summary>
        public static float CompensateOrtographicAngle(this float angleInRadians)
        {
            return Mathf.Atan2(Mathf.Sin(angleInRadians) / 1.414f, Mathf.Cos(angleInRadians));
        }

        /// <summary>
        /// Heading from origin to other on the XZ plane, in −π..π, ignoring height. If both points
        /// share x and z, the direction is zero and Atan2(0, 0) returns 0.
        /// </summary>
        public static float AngleBetweenInRadians(this Vector3 origin, Vector3 other)
        {
            Vector3 direction = NormalizedIgnoringY(other - origin);
            float angle = Mathf.Atan2(direction.z, direction.x);
            return angle;
        }

        public static float AngleBetweenInRadians(this Vector2 origin, Vector2 other)
        {
            Vector2 direction = (other - origin).normalized;
            float angle = Mathf.Atan2(direction.y, direction.x);
            return angle;
        }

        /// <summary>
        /// The direction is not reshaped, only lengthened by its own distortion scale. Angle 0
        /// gives (1, 0), and π/2 gives (0, 1.414).
        /// </summary>
        public static Vector2 Create2DAngularPosition(float angleInRadians)
        {
            var position = Build2DDirection(angleInRadians);
            position *= position.GetDistortionScale();
            return position;
        }

        /// <summary>
        /// The direction lies on XZ, so the scale comes from z × 1.414. For example, π/2 gives (0,
        /// 0, 1.414).
        /// </summary>
        public static Vector3 Create3DAngularPosition(float angleInRadians)
        {
            var position = Build3DDirection(angleInRadians);
            position *= position.GetDistortionScale();
            return position;
        }

        #endregion

        #region Stopped Map Methods

        /// <summary>
        /// Vertical speed is ignored, so something only falling or rising counts as stopped.
        /// </summary>
        public static bool IsStoppedOnlyXAndZ(this Vector3 velocity)
        {
            return Mathf.Approximately(velocity.x, 0.0f) && Mathf.Approximately(velocity.z, 0.0f);
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Vector3 is a struct, so only the local copy is changed and then returned.
        /// </summary>
        public static Vector3 RemoveY(this Vector3 vector)
        {
            vector.y = 0.0f;
            return vector;
        }

        /// <summary>
        /// Normalizes the x,z part alone and outputs y = 0. A vector with zero x and z yields the
        /// zero vector.
        /// </summary>
        public static Vector3 NormalizedIgnoringY(this Vector3 vector)
        {
            var result = new Vector2(vector.x, vector.z).normalized;
            return new Vector3(result.x, 0.0f, result.y);
        }

        /// <summary>
        /// Negating x and z while keeping y turns the vector 180° about the vertical axis.
        /// </summary>
        public static Vector3 ReflectIgnoringY(this Vector3 vector)
        {
            return Vector3.Scale(vector, new Vector3(-1.0f, 1.0f, -1.0f));
        }

        /// <summary>
        /// Moves the point to targetY and shifts z by the height removed. For example, (2, 5, 3)
        /// with targetY 1 becomes (2, 1, 7).
        /// </summary>
        public static Vector3 GetMaskedZPosition(this Vector3 position, float targetY)
        {
            var heightDiff = position.y - targetY;
            return new Vector3(position.x, targetY, position.z + heightDiff);
        }
        
        #endregion

        #region Input Methods

        public static Vector2 ClampDeadzone(this Vector2 axis, float deadzone = 0.0225f)
        {
            if (axis.IsAxisEmpty(deadzone))
            {
                return Vector2.zero;
            }

            return axis;
        }

        /// <summary>
        /// The deadzone is compared with the squared length, so the default 0.0225 means an axis
        /// shorter than 0.15 counts as empty.
        /// </summary>
        public static bool IsAxisEmpty(this Vector2 axis, float deadzone = 0.0225f)
        {
            return axis.sqrMagnitude <= deadzone;
        }

        #endregion
    }
}
