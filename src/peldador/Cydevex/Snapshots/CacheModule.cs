using System;
using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    /// <summary>
    /// This class represents an snapshot module for caching any struct variable and recover this value.
    /// </summary>
    public class CacheModule<T> : ISnapshotModule where T : struct
    {
        private T mOriginalValue;
        private Action<T> mSetter;


        public CacheModule(T originalValue, Action<T> setter)
        {
            // The struct is copied here, so later changes to the source leave the restored value
            // unchanged.
            mOriginalValue = originalValue;
            mSetter = setter;
        }

        public void Recover()
        {
            mSetter.Invoke(mOriginalValue);
        }
    }
}
