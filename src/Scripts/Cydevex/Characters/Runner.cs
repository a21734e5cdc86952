/*
 * Moves a Character along a stored direction at a speed that ramps up and then down, recomputed
 * every physics step. Configure stores the start speed, cap, rates and stop callback that
 * FixedUpdate reads, so it must run before Run; until then every float is zero. Run starts the
 * ramp up and BeginBreaking switches to slowing. FixedUpdate pushes each speed to the Character
 * and calls Stop once its X and Z velocity counts as stopped. Nothing advances while the
 * PausableBehaviour reports a pause.
 */
using UnityEngine;
using peldador.Utils.Pause;
using System;

namespace peldador.Cydevex.Characters
{
    [RequireComponent(typeof(Character))]
    [RequireComponent(typeof(PausableBehaviour))]
    [DisallowMultipleComponent]
    public class Runner : MonoBehaviour
    {
        #region Private classes

        private enum RunnerState
        {
            Stopped,
            Accelerating,
            Breaking
        };

        #endregion

        #region Private attributes

        private Character mCharacter;
        private PausableBehaviour mPausableBehaviour;

        private float mAbsInitialVelocity;
        private float mAccelerationTime;
        private float mDeccelerationTime;

        private float mAcceleration;
        private float mDecceleration;

        private float mTime;

        private Vector3 mNormalizedDirection;

        private Action mOnStop;

        private float _mAbsMaxVelocity;
        private float _mCurrentVelocity;
        private RunnerState _mCurrentState;

        #endregion

        #region Properties

        private RunnerState CurrentState
        {
            get
            {
                return this._mCurrentState;
            }
            set
            {
                if (value != this._mCurrentState)
                {
                    // mTime measures time since the state last changed. Setting the same state
                    // again keeps it, so repeated Run calls while accelerating do not restart the
                    // ramp.
                    this.mTime = 0;
                }
                this._mCurrentState = value;
            }
        }

        public float MaxVelocity
        {
            get
            {
                return this._mAbsMaxVelocity;
            }
            set
            {
                this._mAbsMaxVelocity = value;
            }
        }

        public float CurrentAbsoluteVelocity
        {
            get
            {
                return this._mCurrentVelocity;
            }
        }

        #endregion

        #region MonoBehaviour callbacks     

        private void Awake()
        {
            this.mCharacter = GetComponent<Character>();
            this.mPausableBehaviour = GetComponent<PausableBehaviour>();
        }

        #endregion

        #region Public methods

        public void Configure(float absInitialVelocity, float absMaxVelocity, float accelerationTime, float deccelerationTime, Action onStop)
        {
            this.mAbsInitialVelocity = absInitialVelocity;
            this._mAbsMaxVelocity = absMaxVelocity;
            this.mAccelerationTime = accelerationTime;
            this.mDeccelerationTime = deccelerationTime;

            // Both rates come from the helper for a start speed, end speed and duration.
            // FixedUpdate multiplies the first by the ramp time and adds the second once per fixed
            // step.
            this.mAcceleration = SimulatedPhysicsHelper.CalculateUniformVariatedAcceleration(this.mAbsInitialVelocity, this._mAbsMaxVelocity, this.mAccelerationTime);
            this.mDecceleration = SimulatedPhysicsHelper.CalculateUniformVariatedAcceleration(this._mAbsMaxVelocity, 0, this.mDeccelerationTime);

            this.mOnStop = onStop;
        }

        public void Run(Vector3 normalizedDirection)
        {
            this.mNormalizedDirection = normalizedDirection;

            // Coming from Breaking or Stopped resets mTime, so the speed restarts from the initial
            // speed, not from the current one.
            this.CurrentState = RunnerState.Accelerating;
        }

        public void BeginBreaking()
        {
            // A runner that is stopped or already breaking ignores the call.
            if (this.CurrentState == RunnerState.Accelerating)
            {
                this.CurrentState = RunnerState.Breaking;
            }
        }

        /// <summary>
        /// FixedUpdate also reaches this method. A direct call runs the callback too, even if the
        /// runner was already stopped.
        /// </summary>
        public void Stop()
        {
            this.CurrentState = RunnerState.Stopped;
            this._mCurrentVelocity = 0;

            this.mCharacter.Stop();

            if (this.mOnStop != null)
            {
                this.mOnStop();
            }
        }

        #endregion

        #region Private methods

        private void FixedUpdate()
        {
            if (!this.mPausableBehaviour.IsPaused)
            {
                if (this.CurrentState == RunnerState.Accelerating || this.CurrentState == RunnerState.Breaking)
                {
                    this.mTime += Time.fixedDeltaTime;

                    this._mCurrentVelocity = 0;

                    if (this.CurrentState == RunnerState.Accelerating)
                    {
                        // The ramp is linear. For example, with a start speed of 0 and a rate of
                        // 6000 per second, 0.04 s gives 240; at 0.06 s it would be 360, and Min
                        // clamps that to a MaxVelocity of 300.
                        this._mCurrentVelocity = this.mAbsInitialVelocity + this.mAcceleration * this.mTime;

                        this._mCurrentVelocity = Mathf.Min(this._mCurrentVelocity, this.MaxVelocity);
                    }
                    else if (this.CurrentState == RunnerState.Breaking)
                    {
                        // Each breaking step starts from the Character's actual velocity, divided
                        // by the magnitude of its direction's distortion vector, rather than from
                        // _mCurrentVelocity. Any outside change to that velocity therefore carries
                        // over.
                        float mCurrentAbsoluteVelocity = (this.mCharacter.Velocity / this.mCharacter.Velocity.NormalizedIgnoringY().GetDistortionVector().magnitude).magnitude;

                        this._mCurrentVelocity = mCurrentAbsoluteVelocity + this.mDecceleration * Time.fixedDeltaTime;
                        // Max keeps the speed from going below zero.
                        this._mCurrentVelocity = Mathf.Max(this._mCurrentVelocity, 0);
                    }
                    
                    this.mCharacter.SetAbsoluteVelocity(this._mCurrentVelocity, this.mNormalizedDirection);

                    // The check runs after the new velocity is applied, so the step that reaches
                    // zero also triggers Stop.
                    if (this.mCharacter.Velocity.IsStoppedOnlyXAndZ())
                    {
                        this.Stop();
                    }
                }
            }
        }

        #endregion
    }
}
