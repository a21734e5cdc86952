/*
 * Copies a sequence into an array and walks it forwards or backwards with a cursor that rests one
 * step outside either end. Reset places the cursor before the first item or after the last. Move
 * steps it and reports whether it landed on an item. Current reads the item under the cursor.
 */
using System.Collections.Generic;
using System.Linq;

namespace peldador.Utils
{
    public class BidirecionalEnumerator<T>
    {
        private T[] mArray;
        private int? mIndex;

        public BidirecionalEnumerator (IEnumerable<T> items)
        {
            mArray = items.ToArray ();
            Reset ();
        }

        #region methods

        public void Reset (bool fromStart = true)
        {
            if (fromStart)
            {
                mIndex = -1;
            }
            else
            {
                mIndex = mArray.Length;
            }
        }

        public bool Move (bool upwards = true)
        {
            if (upwards)
            {
                if (mIndex != null)
                {
                    ++mIndex;
                }

                // Stepping past the end pins the cursor at Length, so a later downward Move lands
                // on the last item again.
                if (mIndex != null && mIndex >= mArray.Length)
                {
                    mIndex = mArray.Length;
                    return false;
                }
            }
            else
            {
                if (mIndex != null)
                {
                    --mIndex;
                }

                if (mIndex != null && mIndex <= -1)
                {
                    mIndex = -1;
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region properties
        public T Current
        {
            get { return mArray [mIndex.Value]; }
        }

        #endregion
    }
}
