/*
 * Serializable float interval with four bound-inclusion checks and a random pick; with Minimum
 * above Maximum every Contains check returns false.
 */
using System;

using UnityEngine;

namespace peldador.Utils
{
    [Serializable]
    public class Range
    {
        public float Minimum;
        public float Maximum;

        public bool ContainsInclusive(float value)
        {
            return value >= Minimum && value <= Maximum;
        }

        public bool ContainsExclusive(float value)
        {
            return value > Minimum && value < Maximum;
        }

        public bool ContainsExcludingMinimum(float value)
        {
            return value > Minimum && value <= Maximum;
        }

        public bool ContainsExcludingMaximum(float value)
        {
            return value >= Minimum && value < Maximum;
        }

        public float RandomInsideInterval()
        {
            // Unity's float Range includes both ends, e.g. Minimum 1 and Maximum 3 can give
            // exactly 1 or 3.
            var result = UnityEngine.Random.Range(Minimum, Maximum);
            return result;
        }
    }
}
