/*
 * Moves the object around a looping path of points that alternate between the X and Z axes.
 * InternalAwake stores the start position, builds the points with RefreshTargetPositions,
 * subscribes to Warnable and lifetime events, and resets to the start. Activation follows the
 * Warnable clear state. While active, each update first waits out _timeToBegin and then moves the
 * object along the current leg by a curve of elapsed time over that leg's duration. At the end of
 * a leg the object snaps to the point it reached and the next leg begins. A measured speed with
 * two thresholds decides when the subclass sound hooks are started, updated and stopped.
 */
using System;
using System.Collections.Generic;
using static peldador.Cydevex.Objects.Switch;
using peldador.Cydevex.Snapshots;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    /// <summary>
    /// Subclasses supply the switch target given to the Warnable and the three sound hooks. Each
    /// sound hook receives a per-instance id and the current position.
    /// </summary>
    [RequireComponent(typeof(Warnable))]
    public abstract class AbstractMovingElement : TrapWithLifetime
    {
        /// <summary>
        /// Members are cast from the result of FloatExtensions.Compare, so their values stay at 1
        /// and -1.
        /// </summary>
        protected enum eMovementSign
        {
            Positive = 1,
            Negative = -1
        }

        /// <summary>
        /// X and Z are 1 and -1, so negating the integer value switches to the other axis; the path
        /// alternates between axes this way.
        /// </summary>
        protected enum ePlatformMovementAxis
        {
            X = 1,
            Z = -1
        }

        private const float MAX_TIME_TO_BEGIN = 60f;

        private const float DEFAULT_TIME_TO_BEGIN = 0f;

        private const float DEFAULT_MOVEMENT_DURATION = 3f;

        /// <summary>
        /// Stop and start thresholds, in units per second, for the measured speed. The gap between
        /// them keeps the sound from switching on and off when the speed stays near one value.
        /// </summary>
        private const float FAKE_SPEED_THRESHOLD_STOP = 20f;

        private const float FAKE_SPEED_THRESHOLD_MOVE = 100f;

        /// <summary>
        /// Unit vector for each axis. It scales leg distances and also masks components in
        /// RefreshTargetPositions.
        /// </summary>
        private static readonly Dictionary<ePlatformMovementAxis, Vector3> AXIS_VECTOR_PAIRS = new Dictionary<ePlatformMovementAxis, Vector3>
            {
                {ePlatformMovementAxis.X, new Vector3(1f, 0f, 0f)},
                {ePlatformMovementAxis.Z, new Vector3(0f, 0f, 1f)}
            };

        [SerializeField]
        private CustomCurve _curve;

        /// <summary>
        /// Signed distance of each leg along its axis. Entry i moves from point i-1 to point i.
        /// Entry 0 is forced to 0 because point 0 is the start. With more than two entries, the
        /// last entry is recomputed so the path closes.
        /// </summary>
        [SerializeField]
        private List<float> _movementPoints;

        /// <summary>
        /// Seconds per leg, indexed by the point the leg ends at, so index 0 is the leg back to the
        /// start. RefreshTargetPositions keeps this list the same length as _movementPoints.
        /// </summary>
        [SerializeField]
        private List<float> _movementDurations;

        [SerializeField]
        private ePlatformMovementAxis _initialMovementAxis;

        [SerializeField]
        [Range(0f, MAX_TIME_TO_BEGIN)]
        private float _timeToBegin;

        /// <summary>
        /// Fraction of the first leg already covered when the element is reset.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        private float _progressInFirstMovement;

        /// <summary>
        /// World positions of the path points, rebuilt by RefreshTargetPositions. They are
        /// serialized so the result built in the editor is stored with the object.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private List<Vector3> mTargetPositions;

        /// <summary>
        /// Index of the point being moved toward; the current leg starts at GetPreviousIndex().
        /// </summary>
        private byte mCurrentTargetPositionIndex;

        /// <summary>
        /// While waiting, seconds counted toward _timeToBegin; after that, seconds into the current
        /// leg.
        /// </summary>
        private float mElapsed;

        /// <summary>
        /// Full vector from the previous point to the current target, so its length is the leg
        /// distance.
        /// </summary>
        private Vector3 mCurrentDirectionVector;

        private Vector3 mInitialPosition;

        private bool mWaitingTimeToBegin;

        private bool _isActivated;

        /// <summary>
        /// Distance moved on the current axis in the last update, divided by that update's
        /// deltaTime.
        /// </summary>
        private float mCurrentFakeSpeed;

        /// <summary>
        /// True while the moving sound is playing.
        /// </summary>
        private bool mCurrentFakeIsMoving;

        public override Vector3 AnchorPoint
        {
            get
            {
                return base.transform.position;
            }
        }

        protected ePlatformMovementAxis CurrentMovementAxis { get; private set; }

        protected eMovementSign CurrentDirectionSign { get; private set; }

        protected bool IsActivated
        {
            get
            {
                return this._isActivated;
            }
            // Clearing activation also stops a moving sound that is playing.
            private set
            {
                this._isActivated = value;
                if (!value)
                {
                    this.StopFakeSpeed();
                }
            }
        }

        /// <summary>
        /// Lifecycle work is done in the BaseObjectLifetimeController handlers subscribed in
        /// InternalAwake.
        /// </summary>
        protected override void OnActivate()
        {
        }

        protected override void OnSleep()
        {
        }

        /// <summary>
        /// The start position is captured before the path is built from it. The curve is
        /// initialized before ResetToInitialState, because its UpdateMovement(0f) already samples
        /// the curve.
        /// </summary>
        protected override Snapshot InternalAwake()
        {
            this.mInitialPosition = base.transform.position;
            this.RefreshTargetPositions();
            base.GetComponent<Warnable>().WarnableClearStateChanged += this.HandleWarnableClearStateChanged;
            this._curve.Initialize();
            base.GetComponent<BaseObjectLifetimeController>().OnAwake += this.HandleAwake;
            base.GetComponent<BaseObjectLifetimeController>().OnSleep += this.HandleSleep;
            base.GetComponent<BaseObjectLifetimeController>().OnActivate += this.HandleActivate;
            Warnable warnable = base.GetComponent<Warnable>();
            warnable.SetSwitchActivationTarget(this.GetSwitchActivationTarget());
            this.ResetToInitialState();
            // Runs after the element is at its start state, so subclasses see a built path.
            this.OnDidAwake();
            return base.InternalAwake();
        }

        protected abstract eSwitchActivationTargets GetSwitchActivationTarget();

        protected abstract void PlayMovingSound(int id, Vector3 position);

        protected abstract void StopMovingSound(int id, Vector3 position);

        protected abstract void UpdateMovingSound(int id, Vector3 position);

        protected virtual void OnDidAwake()
        {
        }

        protected ePlatformMovementAxis GetInitialMovementAxis()
        {
            return this._initialMovementAxis;
        }

        /// <summary>
        /// Puts the element back on point 0 heading toward point 1, inactive, with the start delay
        /// and first-leg progress restored.
        /// </summary>
        private void ResetToInitialState()
        {
            base.transform.position = this.mInitialPosition;
            this.mCurrentTargetPositionIndex = 1;
            this.CurrentMovementAxis = this._initialMovementAxis;
            // The sign compares point 1 with the start on the initial axis. For example, point 1
            // at z = 4 seen from z = 0 gives Positive.
            if (this._initialMovementAxis == ePlatformMovementAxis.Z)
            {
                this.CurrentDirectionSign =
                    (eMovementSign)
                        FloatExtensions.Compare(this.mTargetPositions[this.mCurrentTargetPositionIndex].z,
                            base.transform.position.z, 0.001f);
            }
            else
            {
                this.CurrentDirectionSign =
                    (eMovementSign)
                        FloatExtensions.Compare(this.mTargetPositions[this.mCurrentTargetPositionIndex].x,
                            base.transform.position.x, 0.001f);
            }
            // Set inactive before UpdateMovement(0f), so its speed step, which divides by
            // deltaTime, is skipped.
            this.IsActivated = false;
            this.RecalculateCurrentDirectionVector();
            // Only a delay above 0.01 seconds counts as a wait.
            this.mWaitingTimeToBegin = FloatExtensions.Compare(this._timeToBegin, 0f, 0.01f) > 0;
            // Example: a duration of 3 and progress of 0.5 give 1.5 seconds into the first leg.
            // When a wait is pending, this offset also counts toward _timeToBegin in
            // InternalUpdate.
            this.mElapsed = this._movementDurations[this.mCurrentTargetPositionIndex]*this._progressInFirstMovement;
            // Places the element at the offset position right away.
            this.UpdateMovement(0f);
        }

        private void RefreshActivatedState()
        {
            // The element is active exactly while the Warnable reports a clear state.
            this.IsActivated = base.GetComponent<Warnable>().GetClearState();
        }

        private void HandleActivate()
        {
            this.RefreshActivatedState();
        }

        private void HandleSleep()
        {
            // The element returns to its start and stays inactive until the next activation or
            // clear-state change.
            this.StopFakeSpeed();
            this.ResetToInitialState();
        }

        private void HandleAwake()
        {
        }

        private void HandleWarnableClearStateChanged(object sender, Warnable.WarnableClearStateChangedEventArgs e)
        {
            this.RefreshActivatedState();
        }

        /// <summary>
        /// Rebuilds mTargetPositions from the current transform position and _movementPoints, and
        /// normalizes both serialized lists in place.
        /// </summary>
        public void RefreshTargetPositions()
        {
            // Pads with DEFAULT_MOVEMENT_DURATION, or trims from the end, until the two lists have
            // the same length.
            while (this._movementDurations.Count < this._movementPoints.Count)
            {
                this._movementDurations.Add(DEFAULT_MOVEMENT_DURATION);
            }

            while (this._movementDurations.Count > this._movementPoints.Count)
            {
                this._movementDurations.RemoveAt(this._movementDurations.Count - 1);
            }

            // Needs at least one entry in _movementPoints; the list indexer throws on an empty
            // list.
            this._movementPoints[0] = 0f;
            // With two points the path is one segment travelled out and back, so both directions
            // use durations[0].
            if (this._movementDurations.Count == 2)
            {
                this._movementDurations[1] = this._movementDurations[0];
            }
            this.mTargetPositions = new List<Vector3>();
            this.mTargetPositions.Add(base.transform.position);
            ePlatformMovementAxis movementAxis = this._initialMovementAxis;
            // Each point is offset from the previous one along the current axis, and the axis
            // flips after every point.
            for (int i = 1; i < this._movementPoints.Count; i++)
            {
                this.mTargetPositions.Add(this.mTargetPositions[i - 1] + AXIS_VECTOR_PAIRS[movementAxis] * this._movementPoints[i]);
                movementAxis = (ePlatformMovementAxis)(-(int)movementAxis);
            }

            // For longer paths, the last point takes the start's coordinate on the initial axis.
            // The closing leg back to point 0 then runs along the other axis. Example with X first
            // and points 0, 4, 2, 9: the points are (0,0,0), (4,0,0), (4,0,2), then (0,0,2)
            // instead of (13,0,2), and the last entry becomes -4.
            if (this._movementPoints.Count > 2)
            {
                // Component-wise mask: the initial axis vector takes the start's value on that
                // axis and keeps the last point's other two components.
                this.mTargetPositions[this.mTargetPositions.Count - 1] = new Vector3(this.mTargetPositions[0].x * AXIS_VECTOR_PAIRS[this._initialMovementAxis].x + (1 - AXIS_VECTOR_PAIRS[this._initialMovementAxis].x) * this.mTargetPositions[this.mTargetPositions.Count - 1].x,
                                                                                     this.mTargetPositions[0].y * AXIS_VECTOR_PAIRS[this._initialMovementAxis].y + (1 - AXIS_VECTOR_PAIRS[this._initialMovementAxis].y) * this.mTargetPositions[this.mTargetPositions.Count - 1].y,
                                                                                     this.mTargetPositions[0].z * AXIS_VECTOR_PAIRS[this._initialMovementAxis].z + (1 - AXIS_VECTOR_PAIRS[this._initialMovementAxis].z) * this.mTargetPositions[this.mTargetPositions.Count - 1].z);

                // Stores the signed distance of the adjusted last leg back into _movementPoints.
                if (this._initialMovementAxis == ePlatformMovementAxis.X)
                {
                    this._movementPoints[this._movementPoints.Count - 1] = this.mTargetPositions[0].x - (this.mTargetPositions[this.mTargetPositions.Count - 2].x);
                }
                else
                {
                    this._movementPoints[this._movementPoints.Count - 1] = this.mTargetPositions[0].z - (this.mTargetPositions[this.mTargetPositions.Count - 2].z);
                }
            }
        }

        /// <summary>
        /// Runs only outside play mode. The rebuild takes the current transform position as point
        /// 0, so running it while the element moves would shift the whole path.
        /// </summary>
        private void OnValidate()
        {
            if (!Application.isPlaying)
            {
                this.RefreshTargetPositions();
                this.OnDidValidate();
            }
        }

        protected virtual void OnDidValidate()
        {
        }

        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        public List<Vector3> GetTargetPositions()
        {
            return this.mTargetPositions;
        }

        public List<float> GetMovementDurations()
        {
            return this._movementDurations;
        }

        /// <summary>
        /// The leg toward point 0 starts at the last point, which closes the loop.
        /// </summary>
        private int GetPreviousIndex()
        {
            if (this.mCurrentTargetPositionIndex > 0)
            {
                return this.mCurrentTargetPositionIndex - 1;
            }
            return this._movementPoints.Count - 1;
        }

        /// <summary>
        /// Does nothing while inactive, and mElapsed and the index are kept, so movement resumes
        /// where it stopped.
        /// </summary>
        protected override void InternalUpdate()
        {
            if (this.IsActivated)
            {
                if (this.mWaitingTimeToBegin)
                {
                    this.mElapsed += Time.deltaTime;
                    // Time left over past the delay carries into the first leg.
                    if (FloatExtensions.Compare(this.mElapsed, this._timeToBegin, 0.001f) >= 0)
                    {
                        this.mElapsed -= this._timeToBegin;
                        this.mWaitingTimeToBegin = false;
                    }
                }
                else
                {
                    this.UpdateMovement(Time.deltaTime);
                }

                // Subclass hook, called on every active frame, including during the wait.
                this.OnDidUpdate();
            }
        }

        protected virtual void OnDidUpdate()
        {
        }

        /// <summary>
        /// The pose is computed from mElapsed before this call's deltaTime is added.
        /// </summary>
        private void UpdateMovement(float deltaTime)
        {
            Vector3 lastPosition = base.transform.position;
            // The curve receives the fraction of the current leg that has elapsed. Its result
            // scales the full leg vector from the previous point.
            float space = this._curve.GetSpace(this.mElapsed / this._movementDurations[this.mCurrentTargetPositionIndex]);
            base.transform.TranslateTo(this.mTargetPositions[this.GetPreviousIndex()] + this.mCurrentDirectionVector * space);
            this.mElapsed += deltaTime;
            // At most one leg boundary is handled per call; the remainder carries into the next
            // leg.
            if (this.mElapsed >= this._movementDurations[this.mCurrentTargetPositionIndex])
            {
                this.mElapsed -= this._movementDurations[this.mCurrentTargetPositionIndex];
                // This snaps the element onto the reached point, replacing the pose set above for
                // this call.
                this.IncIndexAndRecalcCurrentValues();
            }

            if (this.IsActivated)
            {
                // Example: 3 units along the axis in a 0.02 s frame gives 150, which is above 100,
                // so the sound starts. It stops only after the speed falls below 20.
                this.mCurrentFakeSpeed = Mathf.Abs(this.CurrentMovementAxis == ePlatformMovementAxis.X
                                                    ? base.transform.position.x - lastPosition.x
                                                    : base.transform.position.z - lastPosition.z) / deltaTime;
                if (!this.mCurrentFakeIsMoving && this.mCurrentFakeSpeed > FAKE_SPEED_THRESHOLD_MOVE)
                {
                    this.StartFakeSpeed();
                }
                else if (this.mCurrentFakeIsMoving && this.mCurrentFakeSpeed < FAKE_SPEED_THRESHOLD_STOP)
                {
                    this.StopFakeSpeed();
                }

                if (this.mCurrentFakeIsMoving)
                {
                    // The sound position follows the element only while the sound is playing.
                    this.UpdateMovingSound(this.GetElementID(), base.transform.position);
                }
            }
        }

        /// <summary>
        /// Guarded so PlayMovingSound runs once per start.
        /// </summary>
        private void StartFakeSpeed()
        {
            if (!this.mCurrentFakeIsMoving)
            {
                this.mCurrentFakeIsMoving = true;
                this.PlayMovingSound(this.GetElementID(), base.transform.position);
            }
        }

        private void StopFakeSpeed()
        {
            if (this.mCurrentFakeIsMoving)
            {
                this.mCurrentFakeIsMoving = false;
                this.StopMovingSound(this.GetElementID(), base.transform.position);
            }
        }

        /// <summary>
        /// The hash code gives each instance an id, so the sound hooks can match Play, Update and
        /// Stop calls.
        /// </summary>
        private int GetElementID()
        {
            return this.GetHashCode();
        }

        /// <summary>
        /// Advances to the next point, wrapping to 0 after the last one.
        /// </summary>
        private void IncIndexAndRecalcCurrentValues()
        {
            // Snapping here makes each leg start exactly on its point, whatever the frame
            // overshoot was.
            base.transform.position = this.mTargetPositions[this.mCurrentTargetPositionIndex];
            this.mCurrentTargetPositionIndex++;
            if (this.mCurrentTargetPositionIndex >= this.mTargetPositions.Count)
            {
                this.mCurrentTargetPositionIndex = 0;
            }

            // A two-point path stays on one axis and just reverses; longer paths switch axis on
            // every leg.
            if (this.mTargetPositions.Count > 2)
            {
                this.CurrentMovementAxis = (ePlatformMovementAxis)(-(int)this.CurrentMovementAxis);
            }

            // The sign compares the new target with the snapped position on the new axis.
            if (this.CurrentMovementAxis == ePlatformMovementAxis.X)
            {
                this.CurrentDirectionSign = (eMovementSign)FloatExtensions.Compare(this.mTargetPositions[this.mCurrentTargetPositionIndex].x, base.transform.position.x, 0.001f);
            }
            else
            {
                this.CurrentDirectionSign = (eMovementSign)FloatExtensions.Compare(this.mTargetPositions[this.mCurrentTargetPositionIndex].z, base.transform.position.z, 0.001f);
            }
            this.RecalculateCurrentDirectionVector();
        }

        private void RecalculateCurrentDirectionVector()
        {
            this.mCurrentDirectionVector = this.mTargetPositions[this.mCurrentTargetPositionIndex] - this.mTargetPositions[this.GetPreviousIndex()];
        }
    }
}
