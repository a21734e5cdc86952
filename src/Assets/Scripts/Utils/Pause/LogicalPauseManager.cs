/*
 * Pause manager whose shared Instance is created by the static constructor. On each pause state
 * change it calls Pause on every PausableBehaviour it finds.
 */
using UnityEngine;

namespace peldador.Utils.Pause
{
    // only one instance
    public class LogicalPauseManager : BasePauseManager
    {
        // ensure the application has this instance
        static LogicalPauseManager()
        {
            Instance = new LogicalPauseManager();
        }

        public LogicalPauseManager()
        {
        }

        public static LogicalPauseManager Instance
        {
            get;
            private set;
        }

        protected override void HandlePauseStateChanged(bool isPaused)
        {
            // FindObjectsOfType returns only active objects in loaded scenes, so inactive
            // behaviours are not told of the change.
            UnityEngine.Object.FindObjectsOfType<PausableBehaviour>()
                .ForEach(pausableBehaviour => pausableBehaviour.Pause(isPaused));
        }
    }
}
