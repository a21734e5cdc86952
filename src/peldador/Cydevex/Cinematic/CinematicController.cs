/*
 * Runs the intro or final cutscene. At start it reads the cutscene type from the loading
 * parameter, shows the matching object, fills a static table of localized subtitles and starts the
 * music. It also hides the subtitle and skip-hint text and registers itself to receive input on
 * top. Touch, escape and generic commands all go through the same two-step skip: the first press
 * fades in the hint, and a second press while the hint is showing ends the cutscene early.
 * Subtitles are shown and hidden through ActivateText and DeactivateText with fade animations.
 * Ending stops the music, gives up input and loads the next scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using peldador.tk2d.Animations;
using peldador.Utils;
using peldador.Utils.Text;
using peldador.Utils.LayerSystem;
using peldador.Cydevex.Controllers;
using peldador.tk2d;

namespace peldador.Cydevex.Cinematic
{
	public class CinematicController : IInputReceivable
	{
    	public enum eSubtitles
		{
			Take01,
			Take02,
			Take03,
			Take04,
			Take05,
			Take06,
			Take07,
            Take01Ending,
            Take02Ending,
            Take03Ending,
		}
        private static class Prefixes
        {
            public const string SUBTITLES = "SUBS_";
        }
        
        private const float FADE_TIME = 0.5f;
        private const float LINE_SPACING = 15f;
        /// <summary>
        /// The table is static and is filled again on each start, so it always holds the text for
        /// the current language.
        /// </summary>
        private static readonly Dictionary<eSubtitles, string> SUBS_DIC = new Dictionary<eSubtitles, string>();
        
        public override void OnStart ()
        {
            // The loading parameter is unboxed as an int and read as the cutscene type; only Intro
            // and Final lead anywhere when the cutscene is skipped.
            mCutsceneType = (CutsceneType)((int) LoadingManager.CustomParameter);
            _cinematicIntro.SetActive(mCutsceneType == CutsceneType.Intro);
            _cinematicFinal.SetActive(mCutsceneType == CutsceneType.Final);
            
            //Preenche os textos das legendas
            foreach (eSubtitles sub in Enum.GetValues(typeof(eSubtitles))) 
            {
                // Keys follow the pattern SUBS_ plus the upper-cased enum name; for example,
                // Take01Ending looks up SUBS_TAKE01ENDING in the CINEMATIC table.
                SUBS_DIC[sub] = LocalizationManager.GetText("CINEMATIC", Prefixes.SUBTITLES + sub.ToString().ToUpper());
            }

            SoundManager.PlayCutsceneBGM();

            mSubtitlesTextMesh = _subtitlesObj.GetComponent<tk2dTextMesh>();
            // Alpha starts at zero, so subtitles stay hidden until the fade-in sets their alpha.
            mSubtitlesTextMesh.color = new Color(0f, 0f, 0f, 0f);
            mSubtitlesTextMesh.LineSpacing = LINE_SPACING;
            mSubtitlesTextMeshContainer = new Tk2dTextMeshContainer(mSubtitlesTextMesh);
            // The template is taken once from the configured mesh and reused every time
            // ActivateText formats a new line.
            mSubtitlesTextMeshFormatTemplate = TextMeshFormatter.GetTemplate(mSubtitlesTextMeshContainer);
            _touchToSkipObj.GetComponent<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 0f);
            _pressAnyBtnToSkipObj.GetComponent<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 0f);

            // The button-style hint is shown when a joystick is assigned; otherwise the touch hint
            // is used.
            if (ControllerManager.GetController<RewiredController>().HasJoystickAssigned)
            {
                mTouchToSkipTextMesh = _pressAnyBtnToSkipObj.GetComponent<tk2dTextMesh>();
            }
            else
            {
                mTouchToSkipTextMesh = _touchToSkipObj.GetComponent<tk2dTextMesh>();
            }
            
            // This subscription is removed again in OnDestroy.
            mTouchToSkipFadeAnim.AnimationEnded += HandleTouchToSkipFadeAnimEnded;

            LayerManager.Instance.RegisterInputReceivableOnTop(this, true, false);
            LayerManager.Instance.ForceInputBlockValue(false);
        }

        private void HandleTouchToSkipFadeAnimEnded (object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
        {
            if (e.Animation == mTouchToSkipFadeAnim)
            {
                // Once the hint has faded out, the next press shows it again instead of skipping.
                mIsShowingTouchToSkipText = false;
            }
        }

        public override bool OnTouch (Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            if (touchPhase == InputManager.TouchPhases.Began)
            {
                OnPressToQuitCutscene();
            }
            
            // Every touch phase returns true, but only Began triggers the skip logic.
            return true;
        }

        public override bool OnEscapeKeyDown ()
        {
            OnPressToQuitCutscene();
            return true;
        }

        public override bool OnTestGenericInput ()
        {
            // The skip logic runs on command release, so a held button counts once.
            if (ControllerManager.TestAnyCommandUp())
            {
                OnPressToQuitCutscene();
            }

            return true;
        }

        private void OnDestroy()
        {
            mTouchToSkipFadeAnim.AnimationEnded -= HandleTouchToSkipFadeAnimEnded;
            CodeAnimationManager.Instance.StopAndRemoveAllAnimations();
        }

        private void OnPressToQuitCutscene()
        {
            // The hint animation fades in over 0.5 s, holds until 2 s and fades out by 2.5 s. A
            // second press before it ends skips the cutscene.
            if (!mIsShowingTouchToSkipText)
            {
                CodeAnimationManager.Instance.ActivateAnimation(mTouchToSkipFadeAnim, new object[]{ mTouchToSkipTextMesh });
                mIsShowingTouchToSkipText = true;
            }
            else
            {
                OnCutsceneEndedEarly();
            }
        }

        private void AssertNotPlayingAnimations()
        {
            // Either subtitle fade still running is stopped, so the new fade does not compete with
            // it for the text alpha.
            if(CodeAnimationManager.Instance.IsPlaying(mTextFadeOutAnim))
			{
				CodeAnimationManager.Instance.StopAndRemoveAnimation(mTextFadeOutAnim);
			}
			if(CodeAnimationManager.Instance.IsPlaying(mTextFadeInAnim))
			{
				CodeAnimationManager.Instance.StopAndRemoveAnimation(mTextFadeInAnim);
			}
        }

        /// <summary>
        /// Teardown shared by both endings: it stops all music at once and stops receiving input.
        /// </summary>
        private void OnCutsceneEnded()
        {
            SoundManager.OnIntroCinematicEnded();
            SoundManager.StopAllMusic(FMOD.Studio.STOP_MODE.IMMEDIATE);
            LayerManager.Instance.UnregisterInputReceivable(this);
        }

        #region SUBTITLES

		public void DeactivateText()
		{
			AssertNotPlayingAnimations();
			CodeAnimationManager.Instance.ActivateAnimation(mTextFadeOutAnim, new object[]{mSubtitlesTextMesh});
		}
		public void ActivateText(eSubtitles subtitles)
		{
			AssertNotPlayingAnimations();
			TextMeshFormatter.FormatTextMeshFollowingTemplate(mSubtitlesTextMeshContainer, SUBS_DIC[subtitles], mSubtitlesTextMeshFormatTemplate);
			CodeAnimationManager.Instance.ActivateAnimation(mTextFadeInAnim, new object[]{mSubtitlesTextMesh});
            SoundManager.PlayIntroCinematicVoiceOver(subtitles);
		}
        #endregion

        public void OnCutsceneIntroEnded()
        {
            OnCutsceneEnded();
            
            // On the first viewing the intro is marked as seen and the main menu is loaded, with
            // the three chapter sound banks loaded in its callback; later viewings go to level
            // select.
            if(!SaveManager.GetHasAlreadySeenIntroCinematic()){
                SaveManager.SetHasAlreadySeenIntroCinematic();
                LoadingManager.LoadAnotherScene("MainMenu", delegate(){
					// Load banks
					SoundManager.LoadBank(SoundManager.eBankIDs.Chapter1);
					SoundManager.LoadBank(SoundManager.eBankIDs.Chapter2);
					SoundManager.LoadBank(SoundManager.eBankIDs.Chapter3);
				});
            }else{
                LoadingManagerAdditions.LoadLevelSelect(null);
            }
        }

        public void OnCutsceneFinalEnded()
        {
            OnCutsceneEnded();
            LoadingManager.LoadAnotherScene("Credits");
        }

        private void OnCutsceneEndedEarly(){
            // A cutscene type other than Intro or Final does nothing when skipped.
            switch(mCutsceneType){
                case CutsceneType.Intro:
                    OnCutsceneIntroEnded();
                    break;
                case CutsceneType.Final:
                    OnCutsceneFinalEnded();
                    break;
            }
        }
		
        [SerializeField]
        private GameObject
            _cinematicIntro,
            _cinematicFinal,
            _subtitlesObj,
            _touchToSkipObj,
            _pressAnyBtnToSkipObj;

        private bool mIsShowingTouchToSkipText;

		/// <summary>
		/// Keyframes give times and alpha values: the subtitle fades run 1 to 0 and 0 to 1 over
		/// FADE_TIME, and the skip hint runs 0, 1, 1, 0 at 0, 0.5, 2 and 2.5 seconds.
		/// </summary>
		private Tk2dTextAlphaAnimation 
			mTextFadeOutAnim = new Tk2dTextAlphaAnimation(new float[]{0f, FADE_TIME}, new ValueType[]{1f, 0f}, 1f,false),
			mTextFadeInAnim = new Tk2dTextAlphaAnimation(new float[]{0f, FADE_TIME}, new ValueType[]{0f, 1f}, 0f,false),
			mTouchToSkipFadeAnim = new Tk2dTextAlphaAnimation(new float[]{0f, 0.5f, 2f, 2.5f}, new ValueType[]{0f, 1f, 1f, 0f}, 0f,false);
		
		private tk2dTextMesh mSubtitlesTextMesh;
        private Tk2dTextMeshContainer mSubtitlesTextMeshContainer;
        private TextMeshFormatTemplate mSubtitlesTextMeshFormatTemplate;
		private tk2dTextMesh mTouchToSkipTextMesh;
        private CutsceneType mCutsceneType;
	}
}
