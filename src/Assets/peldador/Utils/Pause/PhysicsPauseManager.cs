/*
 * Singleton pause manager that, when the pause state changes, finds every active
 * BasePausableBehaviourGroup in the loaded scenes and passes the new state to each through
 * SetPauseState.
 */
using UnityEngine;

namespace peldador.Utils.Pause
{
    public class PhysicsPauseManager : BasePauseManager
    {
        #region properties

        public static PhysicsPauseManager Instance { get; private set; }

        static PhysicsPauseManager()
	    {
            Instance = new PhysicsPauseManager();
	    }

        #endregion

        #region Overrides of BasePauseManager

        protected override void HandlePauseStateChanged(bool isPaused)
        {
            // Searched fresh on each change, so groups created after an earlier pause are still
            // reached.
            var basePausableBehaviourGroups = UnityEngine.Object.FindObjectsOfType<BasePausableBehaviourGroup>();
            foreach (var basePausableBehaviourGroup in basePausableBehaviourGroups)
            {
                basePausableBehaviourGroup.SetPauseState(isPaused);
            }
        }

        #endregion
    }
}
