/*
 * Drives a timed lever. A hit swings it from 60 to -60 degrees, holds briefly, then swings it back
 * over a configurable time while the Warner is told the way is clear and a looping sound plays.
 * Update advances the current phase each unpaused frame and calls SwitchState when that phase's
 * timer ends. Phase timers, angles and effects are set only in SwitchState, which ignores requests
 * it does not list. A press during the return swing restarts activation from the current angle,
 * and OnGateTrespassed stops the lever in Activated.
 */
using peldador.Utils;
using peldador.Utils.Pause;
using peldador.Cydevex.Weapons;
using System;
using UnityEngine;

namespace peldador.Cydevex.Objects
{
    [RequireComponent(typeof(Warner))]
    public class LeverSwitch : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Rest angle in degrees around Z. Activation turns the lever 120 degrees from here to
        /// ACTIVATED_ANGLE, and deactivation turns it back.
        /// </summary>
        private const float DEACTIVATED_ANGLE = 60;
        private const float ACTIVATED_ANGLE = -60;
        /// <summary>
        /// Seconds for the full activation swing, and seconds to pause before the return swing
        /// starts.
        /// </summary>
        private const float ACTIVATING_TIME = 0.15f;
        private const float POST_ACTIVATION_GAP_TIME = 0.15f;

        #endregion Constants

        #region Serialized Fields

        /// <summary>
        /// Seconds the return swing takes, which is also how long the Warner stays in the clear
        /// state.
        /// </summary>
        [SerializeField]
        private float _deactivationTime = 5f;

        [SerializeField]
        private Sprite ActivatedLeverSprite;

        [SerializeField]
        private Sprite DeactivatedLeverSprite;

        [SerializeField]
        private GameObject _rotatableLever;

        #endregion Serialized Fields

        #region Fields

        /// <summary>
        /// Both pause managers write this flag, so whichever one reported last decides whether
        /// Update runs.
        /// </summary>
        private bool mPaused;

        private eLeverSwitchStates _currentState = eLeverSwitchStates.Deactivated;

        private float mElapsed;

        /// <summary>
        /// Duration of the current phase. The rotation rate is mCurrentAngleDisplacement divided by
        /// this, and the phase ends when mElapsed reaches it.
        /// </summary>
        private float mCurrentTargetTime;

        /// <summary>
        /// Degrees to turn over the phase: -120 for a full activation, +120 for deactivation, and
        /// scaled down for a partial reactivation.
        /// </summary>
        private float mCurrentAngleDisplacement;

        /// <summary>
        /// Makes the ending-timer sound play once per return swing. It is cleared when the lever
        /// comes to rest or is pressed again.
        /// </summary>
        private bool mAlreadyWarnedEndingTimerSeconds;

        private SpriteRenderer mSpriteRenderer;

        #endregion

        #region Properties

        private eLeverSwitchStates mCurrentState
        {
            get { return _currentState; }
            set { _currentState = value; }
        }
        
        #endregion Properties

        #region Events

        public event EventHandler<System.EventArgs> LeverPressed;

        #endregion Events

        #region Methods

        private void Awake()
        {
            // Passing true also hooks broadcasters on inactive children, so their colliders press
            // the lever once enabled.
            GetComponentsInChildren<ColliderBroadcaster>(true).ForEach(
                broadcaster =>
                {
                    broadcaster.CollisionEnter += OnCollisionEnter;
                    broadcaster.TriggerEnter += OnTriggerEnter;
                });

            this.mSpriteRenderer = this._rotatableLever.GetComponentInChildren<SpriteRenderer>();

            this.mPaused = false;
            PhysicsPauseManager.Instance.PauseStateChanged += HandlePauseStateChanged;
            TimeScalePauseManager.Instance.PauseStateChanged += HandlePauseStateChanged;
        }

        private void OnDestroy()
        {
            // Unsubscribing from the singleton managers stops them calling into a destroyed lever.
            PhysicsPauseManager.Instance.PauseStateChanged -= HandlePauseStateChanged;
            TimeScalePauseManager.Instance.PauseStateChanged -= HandlePauseStateChanged;
        }

        private void HandlePauseStateChanged(bool isPaused)
        {
            this.mPaused = isPaused;
        }

        private void Update()
        {
            if (!this.mPaused)
            {
                switch (this.mCurrentState)
                {
                    case eLeverSwitchStates.Activating:
                        // Turns at a constant rate, -120 / 0.15 = -800 degrees per second for a
                        // full activation. Frame steps rarely land exactly on the end, so the
                        // angle is snapped to ACTIVATED_ANGLE once the timer is reached within
                        // 0.001.
                        this._rotatableLever.transform.Rotate(0f, 0f, (this.mCurrentAngleDisplacement / this.mCurrentTargetTime) * Time.deltaTime);
                        this.mElapsed += Time.deltaTime;

                        if (this.mElapsed.Compare(this.mCurrentTargetTime, 0.001f) >= 0)
                        {
                            this._rotatableLever.transform.rotation = Quaternion.Euler(0, 0, ACTIVATED_ANGLE);
                            this.SwitchState(eLeverSwitchStates.WaitingPostActivationGap);
                        }

                        break;

                    case eLeverSwitchStates.WaitingPostActivationGap:
                        this.mElapsed += Time.deltaTime;

                        if (this.mElapsed.Compare(this.mCurrentTargetTime, 0.001f) >= 0)
                        {
                            this.SwitchState(eLeverSwitchStates.Deactivating);
                        }

                        break;

                    case eLeverSwitchStates.Deactivating:
                        this._rotatableLever.transform.Rotate(0f, 0f, (this.mCurrentAngleDisplacement / this.mCurrentTargetTime) * Time.deltaTime);
                        this.mElapsed += Time.deltaTime;

                        if (this.mElapsed.Compare(this.mCurrentTargetTime, 0.001f) >= 0)
                        {
                            this._rotatableLever.transform.rotation = Quaternion.Euler(0, 0, DEACTIVATED_ANGLE);
                            this.SwitchState(eLeverSwitchStates.Deactivated);
                        }

                        // With the default 5 s return, the warning plays once at 3.75 s, a quarter
                        // of the time before the lever resets.
                        if (!this.mAlreadyWarnedEndingTimerSeconds && this.mElapsed.Compare(this.mCurrentTargetTime * 0.75f, 0.001f) >= 0)
                        {
                            this.mAlreadyWarnedEndingTimerSeconds = true;
                            SoundManager.PlayDoubleTimeSwitch();
                        }

                        break;
                }
            }
        }

        private void SwitchState(eLeverSwitchStates newState)
        {
            // Each branch accepts one transition from one state. Any other request leaves the
            // state, timer and angle unchanged.
            if (this.mCurrentState == eLeverSwitchStates.Deactivated
                && newState == eLeverSwitchStates.Activating)
            {
                this.mCurrentState = newState;

                this.mCurrentTargetTime = ACTIVATING_TIME;
                this.mCurrentAngleDisplacement = ACTIVATED_ANGLE - DEACTIVATED_ANGLE;
                this.mElapsed = 0;
            }
            else if (this.mCurrentState == eLeverSwitchStates.Activating
                && newState == eLeverSwitchStates.WaitingPostActivationGap)
            {
                this.mCurrentState = newState;

                this.mCurrentTargetTime = POST_ACTIVATION_GAP_TIME;
                this.mElapsed = 0;
            }
            else if (this.mCurrentState == eLeverSwitchStates.WaitingPostActivationGap
                && newState == eLeverSwitchStates.Deactivating)
            {
                this.mCurrentState = newState;

                this.mCurrentTargetTime = this._deactivationTime;
                this.mCurrentAngleDisplacement = DEACTIVATED_ANGLE - ACTIVATED_ANGLE;
                this.mElapsed = 0;

                // The clear state and the loop sound start only when the return swing begins, not
                // when the lever is pressed.
                GetComponent<Warner>().OnClearStateChanged(true);
                SoundManager.PlayTimedSwitchLoop();
                this.mSpriteRenderer.sprite = ActivatedLeverSprite;
            }
            else if (this.mCurrentState == eLeverSwitchStates.Deactivating
                && newState == eLeverSwitchStates.Deactivated)
            {
                this.mCurrentState = newState;

                this.mElapsed = 0;
                this.mAlreadyWarnedEndingTimerSeconds = false;

                GetComponent<Warner>().OnClearStateChanged(false);
                SoundManager.StopTimedSwitchLoop();
                this.mSpriteRenderer.sprite = DeactivatedLeverSprite;
            }
            else if (this.mCurrentState == eLeverSwitchStates.Deactivating
                && newState == eLeverSwitchStates.Activating)
            {
                // Pressed mid-return: the ratio is the share of the return swing already done, and
                // activation undoes only that much at the normal speed. For example, 2.5 s into a
                // 5 s return gives ratio 0.5, a 0.075 s target and -60 degrees, still -800 degrees
                // per second. The Warner, sprite and loop sound are not touched here.
                this.mCurrentState = newState;

                this.mAlreadyWarnedEndingTimerSeconds = false;
                float reducedRatio = this.mElapsed / this.mCurrentTargetTime;

                this.mCurrentTargetTime = ACTIVATING_TIME * reducedRatio;
                this.mCurrentAngleDisplacement = (ACTIVATED_ANGLE - DEACTIVATED_ANGLE) * reducedRatio;

                this.mElapsed = 0;
            }
            else if (this.mCurrentState == eLeverSwitchStates.Deactivating
                && newState == eLeverSwitchStates.Activated)
            {
                // Update has no case for Activated, and SwitchState has no way out of it. The
                // lever therefore stops at its current angle, and OnCollisionOrTrigger ignores
                // later hits.
                this.mCurrentState = newState;
                SoundManager.StopTimedSwitchLoop();
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            OnCollisionOrTrigger(collider.gameObject.layer, IsHookAndIsGoing(collider.gameObject));
        }

        private void OnCollisionEnter(Collision collision)
        {
            OnCollisionOrTrigger(collision.gameObject.layer, IsHookAndIsGoing(collision.gameObject));
        }

        /// <summary>
        /// Walks from the hit object up through its parents until it finds a Hook, and returns
        /// whether that hook is Going. Returns false if no Hook is found.
        /// </summary>
        private bool IsHookAndIsGoing(GameObject hookCollisionGameobj)
        {
            Transform obj = hookCollisionGameobj.transform;
            Hook hook = null;

            if (obj != null)
            {
                hook = obj.gameObject.GetComponent<Hook>();
            }

            while (hook == null && obj != null)
            {
                obj = obj.parent;

                if (obj != null)
                {
                    hook = obj.gameObject.GetComponent<Hook>();
                }
            }

            if (hook != null)
            {
                return hook.CurrentMode == HookMode.Going;
            }

            return false;
        }

        private void OnCollisionOrTrigger(int otherLayer, bool hookGoing)
        {
            // Hits press the lever only at rest or during the return swing, and only from objects
            // on layers 10, 12 or 13.
            if (this.mCurrentState == eLeverSwitchStates.Deactivated || this.mCurrentState == eLeverSwitchStates.Deactivating)
            {
                if (otherLayer == 10 || otherLayer == 13 || otherLayer == 12)
                {
                    this.SwitchState(eLeverSwitchStates.Activating);
                    SoundManager.PlayTimedSwitchPressed(transform.position);

                    // Raised after SwitchState, so listeners already see the lever as Activating.
                    if (this.LeverPressed != null)
                    {
                        this.LeverPressed(this, System.EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Verifica se a porta vai começar a fechar ou se a porta acabou de fechar. Caso já esteja fechando,
        /// não deixa fechar mais rápido, deixando fechada o mais tarde possível.
        /// </summary>
        public void OnGateTrespassed()
        {
            // Only a lever in its return swing moves to Activated. In any other state this call
            // has no effect.
            this.SwitchState(eLeverSwitchStates.Activated);
        }

        /// <summary>
        /// Normal cycle: Deactivated, Activating, WaitingPostActivationGap, Deactivating, then back
        /// to Deactivated.
        /// </summary>
        private enum eLeverSwitchStates
        {
            Unititialized,
            Deactivated,
            Activating,
            Deactivating,
            WaitingPostActivationGap,
            Activated
        }

        #endregion
    }
}
