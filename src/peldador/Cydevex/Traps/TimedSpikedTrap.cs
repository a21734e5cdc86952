/*
 * Spike trap with its own timer. When activated it waits _timeToBegin, or raises at once if that
 * is zero. It then alternates between raised for _activatedTime and lowered for _deactivatedTime
 * while not paused. Sleeping clears the timer state before the base lowers the spikes.
 */
#region Usings

using peldador.Utils;
using UnityEngine;
using peldador.Utils.Pause;

#endregion

namespace peldador.Cydevex.Traps
{
    public class TimedSpikedTrap : SpikedTrap
    {
        #region Fields

        /// <summary>
        /// All three durations are in seconds of scaled time, accumulated from Time.deltaTime.
        /// </summary>
        [SerializeField] private float _deactivatedTime;
        [SerializeField] private float _activatedTime;
        [SerializeField] private float _timeToBegin;
        
        private float mElapsed;
        private bool mWorking;
        private bool mBeginning;
        #endregion

        #region Set Configs Method

        /// <summary>
        /// There is no validation. New values take effect at the next timer comparison.
        /// </summary>
        public void SetConfigs(float deactivatedTime, float activatedTime, float timeToBegin)
        {
            _deactivatedTime = deactivatedTime;
            _activatedTime = activatedTime;
            _timeToBegin = timeToBegin;
        }

        #endregion

        #region Protected Stuff

        protected override void OnActivate()
        {
            // A Compare result of 0 within a 0.001 tolerance counts as no delay, so the spikes
            // rise immediately.
            if(_timeToBegin.Compare(0,0.001f).Equals(0))
            {
                IsSpiked = true;
                mElapsed = 0.0f;
                mWorking = true;
            }
            else
            {
                mBeginning = true;
            }
        }

        protected override void OnSleep()
        {
            mWorking = mBeginning = false;
            mElapsed = 0.0f;
            base.OnSleep();
        }

        /// <summary>
        /// Pausing is handled by the IsPaused check in InternalUpdate, so nothing is needed here.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
        }

        protected override void InternalUpdate()
        {
            if (!PausableBehaviour.IsPaused)
            {
                if(mWorking)
                {
                    mElapsed += Time.deltaTime;

                    // The phase length is chosen from the current state before toggling.
                    // Subtracting keeps the overshoot: with _activatedTime 2 and mElapsed 2.03,
                    // 0.03 carries into the lowered phase.
                    if (mElapsed.Compare(IsSpiked
                                             ? _activatedTime
                                             : _deactivatedTime, 0.001f) >= 0)
                    {
                        mElapsed -= IsSpiked
                                      ? _activatedTime
                                      : _deactivatedTime;

                        IsSpiked = !IsSpiked;
                    }
                }
                else if(mBeginning)
                {
                    // Delay phase. Once _timeToBegin has passed, the trap enters the working phase
                    // with the overshoot kept and raises the spikes.
                    mElapsed += Time.deltaTime;

                    if (mElapsed.Compare(_timeToBegin, 0.001f) >= 0)
                    {
                        mBeginning = false;
                        mWorking = true;
                        mElapsed -= _timeToBegin;

                        IsSpiked = true;
                    }
                }
            }
        }


		/// <summary>
		/// Clears both phases so no further timing runs for this object.
		/// </summary>
		private void OnDestroy()
		{
			mWorking = mBeginning = false;
		}

        #endregion
    }
}
