/*
 * Float helpers for wrapping angles into one turn, tolerant comparison, range tests and relative
 * position within a range.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class FloatExtensions
    {
        #region Constants

        private const float EPSILON = 0.001f;

        #endregion

        #region Normalizations

        public static float NormalizeAngleInDegrees (this float angle)
        {
            // The C# remainder keeps the dividend's sign, so -30 stays -30 and is then lifted to
            // 330, while 725 becomes 5.
            angle = angle % 360;

            if (angle < 0)
                angle += 360;

            return angle;
        }

        public static float NormalizeAngleInRadians (this float angle)
        {
            angle = angle % (Mathf.PI * 2);

            if (angle < 0)
                angle += Mathf.PI * 2;

            return angle;
        }

        #endregion

        #region Operations
        public static bool Aproximate (this float num1, float num2, float precision = EPSILON)
        {
            return Mathf.Abs (num1 - num2) < precision;
        }

        public static int Compare (this float num1, float num2, float precision = EPSILON)
        {
            var diference = num1 - num2;
            return (Mathf.Abs (diference) < precision) ? 0 : (int)Mathf.Sign (diference);
        }

        public static bool Between (this float value, float lesser, float greater)
        {
            // Compares twice the distance from the midpoint with the full width: true only
            // strictly inside, in either bound order; 5 in [0,10] gives 0 < 10.
            return Mathf.Abs (value * 2 - (greater + lesser)) < Mathf.Abs (greater - lesser);
        }

        #endregion

        public static float GetPercentageBetween (float value, float minimum, float maximum)
        {
            var mod = maximum - minimum;
            // Clamping first keeps the result in 0..1: 15 in 10..20 gives 0.5, and 25 gives 1.
            value = Mathf.Clamp (value, minimum, maximum);
            return (value - minimum) / mod;
        }
    }
}
