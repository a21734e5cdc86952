/*
 * Drives a gate whose bars open or close when the Warnable on the same object reports a change in
 * its clear state. CheckGateOpen turns that report into SetOpenedState, which flips the collider
 * between solid and trigger at once. It then either snaps the bar Animators to their end pose or,
 * with camera animation on, pauses time, pans the camera to the gate and back, and plays each
 * bar's animation staggered. Bars report back through GateAnimationBridge, and the last one to
 * finish returns the camera and resumes time. Virtual hooks let subclasses change the opening
 * mode, initial state and how a clear state maps to open.
 */
using Rewired;
using peldador.Utils;
using peldador.Utils.Pause;
using System.Collections.Generic;
using peldador.Cydevex.Objects;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Views;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Gates;
using peldador.Cydevex.Traps;
using peldador.Cydevex.Characters.Enemies;
using peldador.Cydevex;
using UnityEngine;
using UnityEngine.UI;

namespace peldador.Cydevex
{
    /// <summary>
    /// PausableBehaviour is required because Awake subscribes to its PauseStateChanged to pause
    /// pending schedules.
    /// </summary>
    [RequireComponent(typeof(PausableBehaviour))]

    public class Gate : MonoBehaviour
    {
        /// <summary>
        /// Direction of the latest SetOpenedState call; bar-finished messages for the other
        /// direction are ignored so they don't count against mNumberOfPendingBars.
        /// </summary>
        private enum GateOperation
        {
            Open,
            Close,
        }

        public enum eGateOpeningMode
        {
            None,
            Button, // When one/many button(s) is pressed
            TimedLever, // Timed lever
            EnemyKill, // When one/many enemy/ies is/are killed
            ColoredLever, // Special, depends on the color ( not Warnable-dependant )
            EnergyTurretDestruction // When an energy turret is destroyed
        }

        /// <summary>
        /// Passed to the pre-open schedule while time is paused, before the camera starts panning
        /// toward the gate.
        /// </summary>
        private const float PRE_OPEN_DELAY_TIME = 0.3f;
        /// <summary>
        /// Duration given to GameCamera.MoveTo for both the pan to the gate and the pan back.
        /// </summary>
        private const float CAMERA_FOLLOW_TIME = 1f;

        /// <summary>
        /// Unity layer indices compared with gameObject.layer; they must match the project's layer
        /// setup.
        /// </summary>
        private const int CHARACTERS_LAYER = 10;
        private const int VEHICLES_LAYER = 13;
        private const int ENEMIES_LAYER = 20;
        private const int ENEMY_FLOOR_LAYER = 24;
        private const int PLAYER_LAYER = 18;

        private enum eGateOrientations
        {
            Horizontal,
            Vertical
        }

        [SerializeField]
        private eGateOrientations _gateOrientation;

        /// <summary>
        /// Replaced in Awake by TryOverrideInitiallyOpenedValue, and also read by the base
        /// TryOverrideGetOpened to decide which way the bars animate.
        /// </summary>
        [SerializeField]
        private bool _initiallyOpened;

        [SerializeField]
        private CustomCurve _cameraCurve;

        /// <summary>
        /// Replaced in Awake by TryOverrideHasCameraAnimationValue; also gates the pending-bar
        /// countdown in TryToRelieveCamera.
        /// </summary>
        [SerializeField]
        private bool _hasCameraAnimation = true;

        [SerializeField]
        private bool _hasPuzzleSolvedSound = true;

        // Components
        private GameObject mBarsRoot;
        /// <summary>
        /// First Collider found in children; its isTrigger flag is the gate's open state, as
        /// IsOpened reads it.
        /// </summary>
        private Collider mCollider;

        private GateOperation mGateOperation;

        /// <summary>
        /// Bars still expected to report finishing; reset to the bar count on each SetOpenedState
        /// and counted down in TryToRelieveCamera.
        /// </summary>
        private int mNumberOfPendingBars;
        private bool mIsInstantly;
        /// <summary>
        /// True only when this gate itself hid the on-screen controller, so it shows it again only
        /// in that case.
        /// </summary>
        private bool mHidOnScreenController;

        private UnscaledParticleSystemPlayer mUnscaledParticleSystemPlayer;

        /// <summary>
        /// Camera position saved before panning, used as the target of the pan back.
        /// </summary>
        private Vector3 mOldCameraFocusedPosition;
        private SchedulePayload mPreOpenDelaySchedule;
        /// <summary>
        /// Latest schedule per bar Animator; a new operation overwrites the entry, so pausing and
        /// OnDestroy reach only the newest schedule of each bar.
        /// </summary>
        private Dictionary<Animator, SchedulePayload> mBarOpenDelaySchedule = new Dictionary<Animator, SchedulePayload>();

        /// <summary>
        /// Open is read from the collider: a trigger collider lets characters pass, a solid one
        /// blocks them.
        /// </summary>
        protected bool IsOpened()
        {
            return mCollider.isTrigger;
        }

        protected void SetOpenedState(bool opened, bool instant = false)
        {
            mIsInstantly = instant;
            mGateOperation = opened ? GateOperation.Open : GateOperation.Close;

            TrySetBarsRoot();
            var bars = mBarsRoot.GetComponentsInChildren<Animator>();
            
            // Every bar must report back before the camera returns; with three bars the count
            // starts at 3.
            mNumberOfPendingBars = bars.Length;

            // Changed before any animation so IsOpened reports the new state at once and a
            // repeated CheckGateOpen does not start a second run.
            mCollider.isTrigger = opened;

            // Check if the gate has to be opened instantly or gently
            if (instant)
            {
                // If just opened instantly, animate it just like that :D
                bars.ForEach(bar => bar.Play(GATE_ANIM_NAME[opened], 0, 1f));
            }
            else
            {
                // If opening/closing using animation, check if a nice camera animation must be played
                if (_hasCameraAnimation)
                {
                    // Reset each run so a previous run's flag can't make TryToRelieveCamera show a
                    // controller this run didn't hide.
                    mHidOnScreenController = false;

                    if(OnScreenController.IsShowing)
                    {
                        OnScreenController.Hide();
                        mHidOnScreenController = true;
                    }

                    // Detached so the camera stops following and MoveTo controls it until Attach
                    // in TryToRelieveCamera.
                    GameCamera.Instance.Detach();


                    mOldCameraFocusedPosition = GameCamera.Instance.transform.position;

                    // Game time stays paused for the whole sequence, so the schedule must be
                    // time-scale independent, and Resume comes only after the last bar reports.
                    TimeScalePauseManager.Instance.Pause();

                    // Target is computed now, before the delay, from the gate's position.
                    var movePosition = GameCamera.Instance.GetFocusedPosition(transform.position, true);

                    // After PRE_OPEN_DELAY_TIME the camera pans for CAMERA_FOLLOW_TIME (1 s), and
                    // only when the pan ends do the bars start.
                    mPreOpenDelaySchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.TimeScaleIndependent, () =>
                    {
                        GameCamera.Instance.MoveTo(movePosition, CAMERA_FOLLOW_TIME, _cameraCurve, () =>
                        {
                            CloseOrOpenGate(opened, bars);
                        });
                    }, 
                    1, PRE_OPEN_DELAY_TIME);
                }
                // If no camera animation will be performed, then just open/close the gate
                else
                {
                    CloseOrOpenGate(opened, bars);
                }
            }
        }

        /// <summary>
        /// Base rule: true only when opening a gate that did not start open, so for a gate with
        /// _initiallyOpened set every call plays the close sound and CloseGate animation. Only
        /// CloseOrOpenGate uses it; the instant path in SetOpenedState plays the requested state
        /// directly.
        /// </summary>
        protected virtual bool TryOverrideGetOpened(bool opened)
        {
            return opened && !_initiallyOpened;
        }

        /// <summary>
        /// Plays the sound and particle and queues the bar animations; it runs straight away or at
        /// the end of the camera pan.
        /// </summary>
        private void CloseOrOpenGate(bool opened, Animator[] bars)
        {
            opened = TryOverrideGetOpened(opened);
            if (opened)
            {
                // Pooled particle: it is parented under GateParticlesRoot and handed back to its
                // pool in OnUnscaledParticleSystemPlayerFinished.
                var particle = ParticleRetriever.GetParticle(ParticleAlias.GateOpening);
                particle.transform.parent = GetComponentInChildren<GateParticlesRoot>().transform;
                particle.transform.localPosition = Vector3.zero;
                // Keeps the X and Z rotation and sets Y to 90 for vertical gates and 0 for
                // horizontal ones.
                particle.transform.localEulerAngles = new Vector3(particle.transform.localEulerAngles.x, _gateOrientation == eGateOrientations.Vertical ? 90 : 0, particle.transform.localEulerAngles.z);
                mUnscaledParticleSystemPlayer = particle.GetComponent<UnscaledParticleSystemPlayer>();
                mUnscaledParticleSystemPlayer.Finished += OnUnscaledParticleSystemPlayerFinished;
                mUnscaledParticleSystemPlayer.Play();

                SoundManager.PlayDoorOpen(transform.position.RemoveY());
            }
            else
            {
                SoundManager.PlayDoorClose(transform.position.RemoveY());
            }

            // Starts at 1, so the first bar gets 0.1 in the last argument (the slot
            // PRE_OPEN_DELAY_TIME uses above), the second 0.2, the third 0.3, staggering the bars.
            int scheduleCount = 1;
            bars.ForEach(bar =>
            {
                mBarOpenDelaySchedule[bar] = GameTimeScheduler.Schedule(
                    GameTimeScheduler.ScheduleType.TimeScaleIndependent,
                    () => bar.Play(GATE_ANIM_NAME[opened]),
                    1,
                    scheduleCount++ * 0.1f);
            });
        }

        /// <summary>
        /// Animator state names by direction: true plays OpenGate, false plays CloseGate.
        /// </summary>
        private readonly Dictionary<bool, string> GATE_ANIM_NAME = new Dictionary<bool, string>
        {
            {true, "OpenGate"},
            {false, "CloseGate"},
        };

        /// <summary>
        /// Hook called just before the GateBase sprite is chosen; RedYellowGate uses it to pass its
        /// color.
        /// </summary>
        protected virtual void OnWillConfigGateOpeningMode(GateBase gateBaseScript)
        {

        }

        #region engine functions

        /// <summary>
        /// Order matters: the collider must be found before SetOpenedState reads and writes it, and
        /// the overrides are applied before the initial state is set, instantly and without camera
        /// work.
        /// </summary>
        private void Awake()
        {
            AssertAndListenWarnable(GetComponent<Warnable>());
            ConfigBase();

            // Check if this Gate controls a switch
            if (GetGateOpeningMode() == eGateOpeningMode.Button)
            {
                GetComponent<Warnable>().SetSwitchActivationTarget(Switch.eSwitchActivationTargets.Gate);
            }


            mCollider = GetComponentInChildren<Collider>();
            var colliderBroadcaster = mCollider.GetComponent<ColliderBroadcaster>();
            colliderBroadcaster.CollisionEnter += HandleCollisionEnter;
            colliderBroadcaster.TriggerEnter += HandleTriggerEnter;

            var pausableBehaviour = GetComponent<PausableBehaviour>();
            pausableBehaviour.PauseStateChanged += OnPauseStateChanged;

            _initiallyOpened = TryOverrideInitiallyOpenedValue();
            _hasCameraAnimation = TryOverrideHasCameraAnimationValue();
            SetOpenedState(_initiallyOpened, true);

            TrySetBarsRoot();
        }

        /// <summary>
        /// Also run from OnValidate, so the base sprite follows the Warnable's elements while
        /// editing.
        /// </summary>
        public void ConfigBase()
        {
            var gateBaseScript = GetComponentInChildren<GateBase>();
            OnWillConfigGateOpeningMode(gateBaseScript);
            gateBaseScript.ConfigGateOpeningMode(GetGateOpeningMode());
        }

        protected virtual void AssertAndListenWarnable(Warnable warnableScript)
        {
            warnableScript.WarnableClearStateChanged += HandleWarnableClearStateChanged;
        }

        /// <summary>
        /// Derived from the Warnable's first element; subclasses may return a fixed mode.
        /// </summary>
        protected virtual eGateOpeningMode GetGateOpeningMode()
        {
            return GetComponent<Warnable>().GetGateOpeningMode();
        }

        protected virtual bool TryOverrideInitiallyOpenedValue()
        {
            return _initiallyOpened;
        }

        protected virtual bool TryOverrideHasCameraAnimationValue()
        {
            return _hasCameraAnimation;
        }

        /// <summary>
        /// Only colliding objects with a PropParticleEmitter cause stone particles at the first
        /// contact point; the sound also needs the hit collider on one of the four listed layers.
        /// </summary>
        private void HandleCollisionEnter(Collision collision)
        {
            if (collision.gameObject.GetComponent<PropParticleEmitter>() != null)
            {
                var contact = collision.contacts.First();
                PropParticleEffectMaker.Emit(PropEffectType.Stone, contact.point, contact.normal);

                if (collision.collider.gameObject.layer == CHARACTERS_LAYER ||
                    collision.collider.gameObject.layer == VEHICLES_LAYER ||
                    collision.collider.gameObject.layer == ENEMIES_LAYER ||
                    collision.collider.gameObject.layer == ENEMY_FLOOR_LAYER)
                {
                    SoundManager.PlayStoneHit(transform.position);
                }
            }
        }

        /// <summary>
        /// Pending schedules follow the gate's pause state so delayed camera and bar steps wait
        /// during a pause.
        /// </summary>
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (mPreOpenDelaySchedule != null)
            {
                mPreOpenDelaySchedule.Paused = pausableBehaviour.IsPaused;
            }

            foreach (var barSchedule in mBarOpenDelaySchedule.Values)
            {
                barSchedule.Paused = pausableBehaviour.IsPaused;
            }
        }

        /// <summary>
        /// Fires only while the collider is a trigger, which is when the gate is open.
        /// </summary>
        protected virtual void HandleTriggerEnter(Collider collider)
        {
            if (collider.gameObject.layer == PLAYER_LAYER)
            {
                // Gate has been trespassed
                GetComponent<Warnable>().OnGateTrespassed();

                // Timed-lever gates disable the collider after the first player pass, so the pass
                // is reported once, and chime here because CheckGateOpen skips the chime for this
                // mode.
                if (GetGateOpeningMode() == eGateOpeningMode.TimedLever)
                {
                    mCollider.enabled = false;
                    SoundManager.PlayChimeSolved();
                }
            }
        }

        /// <summary>
        /// Unsubscribes and stops pending schedules so their callbacks don't run after this gate is
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (GetComponent<Warnable>() != null)
            {
                GetComponent<Warnable>().WarnableClearStateChanged -= HandleWarnableClearStateChanged;
            }

            if (mPreOpenDelaySchedule != null)
            {
                mPreOpenDelaySchedule.Stop();
            }

            foreach (var barSchedule in mBarOpenDelaySchedule.Values)
            {
                barSchedule.Stop();
            }
        }

        #endregion

        #region private functions

        /// <summary>
        /// Editor-time: shows only the root for the chosen orientation; the true argument lets
        /// GetComponentInChildren find the inactive one.
        /// </summary>
        private void OnValidate()
        {
            switch (_gateOrientation)
            {
                case eGateOrientations.Horizontal:
                    GetComponentInChildren<GateVerticalRoot>(true).gameObject.SetActive(false);
                    GetComponentInChildren<GateHorizontalRoot>(true).gameObject.SetActive(true);
                    break;
                case eGateOrientations.Vertical:
                    GetComponentInChildren<GateVerticalRoot>(true).gameObject.SetActive(true);
                    GetComponentInChildren<GateHorizontalRoot>(true).gameObject.SetActive(false);
                    break;
            }

            ConfigBase();
        }

        /// <summary>
        /// Lazy lookup of the GateBarsRoot child, whose Animators are the bars.
        /// </summary>
        private void TrySetBarsRoot()
        {
            if (mBarsRoot == null)
            {
                mBarsRoot = GetComponentInChildren<GateBarsRoot>().gameObject;
            }
        }

        /// <summary>
        /// Unsubscribed before going back to the pool so a reused particle does not call back into
        /// this gate.
        /// </summary>
        private void OnUnscaledParticleSystemPlayerFinished(UnscaledParticleSystemPlayer unscaledParticleSystemPlayer)
        {
            unscaledParticleSystemPlayer.Finished -= OnUnscaledParticleSystemPlayerFinished;

            var particlePoolElement = unscaledParticleSystemPlayer.GetComponent<PoolElement>();
            particlePoolElement.OnPoolElementActionFinished();
        }

        #endregion

        #region event handlers

        private void HandleWarnableClearStateChanged(object sender, Warnable.WarnableClearStateChangedEventArgs e)
        {
            CheckGateOpen(e.ClearState);
        }

        #endregion

        /// <summary>
        /// "isClear" for AND, "!isClear" for OR
        /// </summary>
        public void CheckGateOpen(bool elementsClearState)
        {
            // Subclasses can remap the reported state; only a change from the current IsOpened
            // state calls SetOpenedState, so repeated reports of the same state do nothing.
            bool cleared = ConvertClearState(elementsClearState);

            if (cleared)
            {
                if (!IsOpened())
                {
                    // Open the gate
                    SetOpenedState(true, false);

                    // Colored and timed lever gates get no chime here; timed-lever gates chime in
                    // HandleTriggerEnter instead.
                    var gateMode = GetGateOpeningMode();
                    // Play stone sound if needed
                    if (gateMode != eGateOpeningMode.ColoredLever && gateMode != eGateOpeningMode.TimedLever && _hasPuzzleSolvedSound)
                    {
                        SoundManager.PlayChimeSolved();
                    }
                }
            }
            else if (IsOpened())
            {
                // Close the gate again
                SetOpenedState(false, false);
            }
        }

        protected virtual bool ConvertClearState(bool clearState)
        {
            return clearState;
        }

        /// <summary>
        /// Reached by name through SendMessageUpwards from GateAnimationBridge when a bar finishes;
        /// counts only when it matches the running operation.
        /// </summary>
        private void OnGateBarOpened()
        {
            if (mGateOperation == GateOperation.Open)
            {
                TryToRelieveCamera();
            }
        }

        private void OnGateBarClosed()
        {
            if (mGateOperation == GateOperation.Close)
            {
                TryToRelieveCamera();
            }
        }

        /// <summary>
        /// With three bars the third report takes the count from 1 to 0 and starts the pan back;
        /// instant runs never move the camera back because no pan was made.
        /// </summary>
        private void TryToRelieveCamera()
        {
            if (_hasCameraAnimation)
            {
                --mNumberOfPendingBars;

                if (mNumberOfPendingBars == 0 && !mIsInstantly)
                {
                    GameCamera.Instance.MoveTo(mOldCameraFocusedPosition, CAMERA_FOLLOW_TIME, _cameraCurve, () =>
                    {
                        // Undoes the Pause, Hide and Detach from SetOpenedState once the camera is
                        // back in place.
                        TimeScalePauseManager.Instance.Resume();

                        if (mHidOnScreenController)
                        {
                            OnScreenController.Show();
                        }

                        GameCamera.Instance.Attach(false);
                    });
                }
            }
        }
    }
}
