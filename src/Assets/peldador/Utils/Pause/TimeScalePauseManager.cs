/*
 * Singleton pause manager that pauses by setting Unity's Time.timeScale to zero and resumes by
 * restoring the scale saved at pause time, for example 0.5 before pausing becomes 0 and then 0.5
 * again.
 */
using UnityEngine;

namespace peldador.Utils.Pause
{
    public class TimeScalePauseManager : BasePauseManager
    {
        #region members

        private static float sOriginalTimeScale;

        #endregion

        #region properties

        public static TimeScalePauseManager Instance { get; private set; }

        static TimeScalePauseManager()
        {
            Instance = new TimeScalePauseManager();
        }

        #endregion

        #region Overrides of BasePauseManager

        protected override void HandlePauseStateChanged(bool isPaused)
        {
            if (isPaused)
            {
                // A second pause before a resume saves 0 here, so the later resume restores 0.
                sOriginalTimeScale = Time.timeScale;
                Time.timeScale = 0f;
            }
            else
            {
                Time.timeScale = sOriginalTimeScale;
            }
        }

        #endregion
    }
}
