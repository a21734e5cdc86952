/*
 * Counts nested locks and calls the constructor's callback on only two changes: AddLock taking the
 * count from 0 to 1, and RemoveLock taking it back to 0. RemoveLock at 0 does nothing.
 */
using System;

namespace peldador.Utils
{
    public class Semaphore
    {
        private int mLocks;
        private Action<Semaphore> mStateChanged;

        public Semaphore(Action<Semaphore> stateChanged)
        {
            mStateChanged = stateChanged;
        }

        public bool IsLocked
        {
            get { return mLocks > 0; }
        }

        public void AddLock()
        {
            mLocks++;

            if (mLocks == 1)
            {
                mStateChanged(this);
            }
        }

        public void RemoveLock()
        {
            if (mLocks > 0)
            {
                mLocks--;

                if (mLocks == 0)
                {
                    mStateChanged(this);
                }
            }
        }
    }
}
