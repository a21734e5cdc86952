/*
 * Passes subtitle and cutscene-end calls through to a CinematicController; each method forwards
 * one call and adds no logic of its own.
 */
using UnityEngine;

namespace peldador.Cydevex.Cinematic {
    public class CinematicAnimationBridge : MonoBehaviour
    {
        #region Unity Editor attributes

        /// <summary>
        /// This field is assigned in the inspector, not in Awake, and every method dereferences it.
        /// The methods are private, so outside this class only Unity's name-based calls, such as
        /// animation events, can reach them.
        /// </summary>
        [SerializeField]
        private CinematicController _cinematicController;

        #endregion

        #region MonoBehaviour callbacks

        private void Awake()
        {
            
        }

        #endregion

        #region Private methods

        private void ActivateText(CinematicController.eSubtitles subtitles)
        {
            this._cinematicController.ActivateText(subtitles);
        }

        private void DeactivateText()
        {
            this._cinematicController.DeactivateText();
        }

        private void OnCutsceneIntroEnded()
        {
            this._cinematicController.OnCutsceneIntroEnded();
        }

        private void OnCutsceneFinalEnded()
        {
            this._cinematicController.OnCutsceneFinalEnded();
        }

        #endregion
    }
}
