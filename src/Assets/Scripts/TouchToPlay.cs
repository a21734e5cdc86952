/*
 * Runs the title prompt. On start it shows one of two prompts depending on whether a joystick is
 * assigned, blinks that text, takes input at the top layer and starts social sign-in. A touch that
 * begins, or any released controller command, plays a confirm sound, drops the input registration,
 * speeds up the blink and schedules the level-select load 1.7 seconds later.
 */
using peldador.Cydevex.Controllers;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Views;
using peldador.Cydevex.Views.Loading;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using System;
using UnityEngine;
using peldador.tk2d.Animations;

namespace peldador.Cydevex
{
    public class TouchToPlay : IInputReceivable
    {

        [SerializeField]
        private GameObject _touchToPlayObj;

        [SerializeField]
        private GameObject _pressAnyBtnToPlayObj;

        private tk2dTextMesh mTextMesh;
        /// <summary>
        /// Keyframe times in seconds are paired with values: the value climbs from 0.2 to 1 by
        /// 0.7s, holds until 1.0s and falls back to 0.2 at 1.7s.
        /// </summary>
        private Tk2dTextAlphaAnimation textSlowBlinkAnim = new Tk2dTextAlphaAnimation(
                new float[] { 0.0f, 0.7f, 1.0f, 1.7f },
                new System.ValueType[] {
                                            0.2f,
                                            1f,
                                            1f,
                                            0.2f },
                0.2f,
                true
            );

        #region Methods

        public override void OnStart()
        {
            SoundManager.PlayAmbient();

            // With a joystick the "press any button" prompt is kept; otherwise the touch prompt is
            // kept, and the other prompt object is deactivated.
            if (ControllerManager.GetController<RewiredController>().HasJoystickAssigned)
            {
                _touchToPlayObj.SetActive(false);

                mTextMesh = _pressAnyBtnToPlayObj.GetComponent<tk2dTextMesh>();
            }
            else
            {
                _pressAnyBtnToPlayObj.SetActive(false);

                mTextMesh = _touchToPlayObj.GetComponent<tk2dTextMesh>();
            }

            CodeAnimationManager.Instance.ActivateAnimation(textSlowBlinkAnim, new object[] { mTextMesh }, false, 1);

            LayerManager.Instance.RegisterInputReceivableOnTop(this, true, false);

            SocialNetwork.Authenticate();
        }


        public override bool OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            // Only the Began phase counts, so a held or moving finger does not press again within
            // the same touch.
            if (touchPhase == InputManager.TouchPhases.Began)
            {
                OnPressButton();
            }

            return true;
        }

        public override bool OnTestGenericInput()
        {
            if (ControllerManager.TestAnyCommandUp())
            {
                OnPressButton();
            }

            return true;
        }


        private void OnPressButton()
        {
            SoundManager.PlayLevelSelectLevelSelected();

            // This receiver is unregistered before the load is scheduled, so it is no longer
            // registered for touches or generic input while the load is pending.
            LayerManager.Instance.UnregisterInputReceivable(this);

            // The blink was activated at speed 1 in OnStart, so this makes it five times faster
            // during the wait, and the 1.7s delay below equals one normal-speed cycle.
            textSlowBlinkAnim.SetSpeed(5.0f);

            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                LoadingManagerAdditions.LoadLevelSelect();

            }, 1, 1.7f);
        }

        #endregion
    }
}
