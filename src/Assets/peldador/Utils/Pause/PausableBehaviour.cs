/*
 * Lets a script skip its per-frame work while paused: Unity's Update runs every frame, but
 * forwards to UpdateWhenNotPaused only while the pause flag is clear. Pause sets the flag, then
 * runs the OnPauseStateChanged hook, then raises PauseStateChanged, so subclasses and listeners
 * both read the new IsPaused.
 */
using UnityEngine;

namespace peldador.Utils.Pause
{
    /// <summary>
    /// The main pausable behaviour, every script that want to be pausable should inherit from it instead of MonoBehaviour.
    /// </summary>
    public class PausableBehaviour : MonoBehaviour
    {

        #region members
        
		public delegate void PauseStateHandler(PausableBehaviour pausableBehaviour);
        public event PauseStateHandler PauseStateChanged;
        
        private bool _mIsPaused;

        #endregion

        #region properties

        public bool IsPaused
        {
            get { return _mIsPaused; }
        }

        #endregion

        #region MonoBehaviour methods

        private void Update()
        {
            if (!IsPaused)
            {
                UpdateWhenNotPaused();
            }
        }

        #endregion

        #region virtual methods

        protected virtual void OnPauseStateChanged()
        {
            
        }

        protected virtual void UpdateWhenNotPaused()
        {

        }

        #endregion

        #region methods

        /// <summary>
        /// Internal, so only code in this assembly can pause or resume; calling it with the current
        /// value still runs the hook and raises the event.
        /// </summary>
        internal void Pause(bool isPaused)
        {
            _mIsPaused = isPaused;

            OnPauseStateChanged();

            if (PauseStateChanged != null)
            {
                PauseStateChanged(this);
            }
        }

        #endregion

        
    }
}
