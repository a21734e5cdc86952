/*
 * Splits a keyframe array into parallel time and value arrays in the same order. Values are boxed
 * as ValueType, the form the animation constructors take.
 */
using System;

namespace peldador.Utils
{
    public static class TimeAndVector3Extensions
    {
        public static float[] GetTimes(this TimeAndVector3[] keyframes)
        {
            return keyframes.Select(keyframe => keyframe.Time).ToArray();
        }

        public static ValueType[] GetValues(this TimeAndVector3[] keyframes)
        {
            return keyframes.Select(keyframe => (ValueType)keyframe.Value).ToArray();
        }
    }
}
