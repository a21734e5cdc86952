/*
 * A time paired with a Vector3 value, the element the extension methods split.
 */
using UnityEngine;

namespace peldador.Utils
{
    public struct TimeAndVector3
    {
        public float Time;
        public Vector3 Value;

        public TimeAndVector3(float time, Vector3 value)
        {
            Time = time;
            Value = value;
        }
    }
}
