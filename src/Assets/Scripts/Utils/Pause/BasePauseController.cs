/*
 * Counts pause requests through a Semaphore: Pause adds a lock and Resume removes one. When the
 * semaphore reports a change, the subclass handler runs first with the IsLocked value.
 * PauseStateChanged subscribers then receive the same value.
 */
using UnityEngine;

namespace peldador.Utils.Pause
{
    public abstract class BasePauseManager
    {
        public BasePauseManager()
        {
            if (mSemaphore == null)
            {
                mSemaphore = new Semaphore(SemaphoreStateChanged);
            }
        }

        private Semaphore mSemaphore;

        public delegate void PauseStateChangedDelegate(bool isPaused);
        public event PauseStateChangedDelegate PauseStateChanged;

        private void SemaphoreStateChanged(Semaphore semaphore)
        {
            // Ignores callbacks coming from any other semaphore.
            if (semaphore == mSemaphore)
            {
                HandlePauseStateChanged(semaphore.IsLocked);

                if (PauseStateChanged != null)
                {
                    PauseStateChanged(semaphore.IsLocked);
                }
            }
        }

        protected abstract void HandlePauseStateChanged(bool isPaused);

        public void Pause()
        {
            mSemaphore.AddLock();
        }

        public void Resume()
        {
            mSemaphore.RemoveLock();
        }
    }
}
