/*
 * Keeps an ordered list of inclusive integer ranges, some of which may have no upper bound, and
 * finds which range a value falls into. A value is matched against the ranges in the order they
 * were added, and the matching Limit object itself is returned.
 */
using UnityEngine;
using System.Collections.Generic;

namespace peldador.Utils
{
    public class LimitGenerator
    {
        public class Limit
        {
            private int mInitialContainingValue;
            /// <summary>
            /// Null marks a range with no upper bound, as created by AddFinalLimit.
            /// </summary>
            private int? mFinalContainingValue;

            public Limit(int initialContainingValue, int? finalContainingValue)
            {
                mInitialContainingValue = initialContainingValue;
                mFinalContainingValue = finalContainingValue;
            }

            public int InitialContainingValue
            {
                get
                {
                    return mInitialContainingValue;
                }
            }

            public int? FinalContainingValue
            {
                get
                {
                    return mFinalContainingValue;
                }
            }
        }

        private List<Limit> mLimits = new List<Limit>();

        public LimitGenerator()
        {

        }

        public void AddLimit(int initialContainingValue, int finalContainingValue)
        {
            AddLimit(new Limit(initialContainingValue, finalContainingValue));
        }

        public void AddFinalLimit(int initialContainingValue)
        {
            AddLimit(new Limit(initialContainingValue, null));
        }

        /// <summary>
        /// Scans in insertion order and returns the first range where Initial &lt;= value &lt;=
        /// Final, or null if none matches. With [0,9], [10,19] and a final limit from 20, the value
        /// 15 skips the first range (15 &gt; 9) and returns the second. The value 25 returns the
        /// final range, and -1 returns null. Overlapping ranges resolve to the one added earlier.
        /// </summary>
        public Limit GetLimit(int value)
        {
            foreach (var limit in mLimits)
            {
                if (value >= limit.InitialContainingValue)
                {
                    if (limit.FinalContainingValue.HasValue)
                    {
                        if (value > limit.FinalContainingValue.Value)
                        {
                            continue;
                        }
                    }

                    return limit;
                }

            }

            return null;
        }

        private void AddLimit(Limit limit)
        {
            mLimits.Add(limit);
        }
    }
}
