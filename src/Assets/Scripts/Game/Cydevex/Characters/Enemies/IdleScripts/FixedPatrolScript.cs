/*
 * Walks an enemy around a fixed loop of points placed relative to its starting position, pausing a
 * set time at each one. SetupPatrol must run first: it turns the local offsets into world points
 * and builds the enumerator that the other methods share. Control then alternates between
 * StayStill, which idles and schedules MoveToNextPosition after _stayTime, and MoveToNextPosition,
 * which walks to the next point and passes StayStill as the arrival callback. Stopping cancels
 * both the pending timer and the current move.
 */
using peldador.Cydevex.Characters.Enemies.IdleScripts;
using peldador.Cydevex.VelocityProviders;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies.IdleScripts
{
    /// <summary>
    /// Reprodução de caminho fixo em loop: sempre no mesmo caminho
    /// </summary>
    public sealed class FixedPatrolScript : BasePatrolScript
    {
        #region Editor Creator Configured Variables
        /// <summary>
        /// Offsets from OriginalPosition, visited in array order and then from the first again; at
        /// least one entry is needed.
        /// </summary>
        [SerializeField]
        private Vector3[] _positions;
        [SerializeField]
        private float _stayTime;
        #endregion

        #region Runtime Variables
        /// <summary>
        /// Shared cursor into mCachedGlobalPositions; it is created in SetupPatrol, so SetupPatrol
        /// must run before any start or restart.
        /// </summary>
        private System.Collections.IEnumerator mPositionsEnumerator;
        private Utils.SchedulePayload mStillPayload;
        private Vector3[] mCachedGlobalPositions;
        #endregion

        #region Methods
        /// <summary>
        /// Rewinds the enumerator to before the first element, so the next MoveNext yields index 0.
        /// </summary>
        private void ResetPatrol()
        {
            mPositionsEnumerator.Reset();
        }
        #region States
        private void StayStill()
        {
            Enemy.StateMachine.SetState("Idle");
            Enemy.Stop();
            // The same payload is kept so a stop, destroy or pause can reach the pending wait.
            mStillPayload = Utils.GameTimeScheduler.Schedule(Utils.GameTimeScheduler.ScheduleType.Normal,
                MoveToNextPosition, 1, _stayTime);
        }
        private void MoveToNextPosition()
        {
            // Past the last point the enumerator is rewound and advanced once, so with points A,
            // B, C the order is A, B, C, A, B and so on. With an empty array the second MoveNext
            // also returns false and reading Current throws InvalidOperationException.
            if (!mPositionsEnumerator.MoveNext())
            {
                ResetPatrol();
                mPositionsEnumerator.MoveNext();
            }

            Vector3 currentPosition = (Vector3)mPositionsEnumerator.Current;

            Enemy.MoveToPosition(new FixedFollowerVelocityProvider(MovementSpeed, Enemy.Position, currentPosition),
                StayStill, true);
            Enemy.StateMachine.SetState("Patrolling");
        }
        #endregion

        #region Stop Behaviours
        private void StopStillMode()
        {
            StopSchedules();
        }
        #endregion

        #region Schedules
        private void StopSchedules()
        {
            if(mStillPayload != null)
            {
                mStillPayload.Stop();
            }
        }
        #endregion

        #region Unity Events
        protected override void OnDestroy()
        {
            base.OnDestroy();

            StopSchedules();
        }
        #endregion

        #region BasePatrolScript
        /// <summary>
        /// Forwards the pause state to the pending wait, if there is one, so the timer follows the
        /// game's pause.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if(mStillPayload != null)
            {
                mStillPayload.Paused = pausableBehaviour.IsPaused;
            }
        }
        protected override void SetupPatrol()
        {
            mCachedGlobalPositions = new Vector3[_positions.Length];

            for (int i = 0; i < mCachedGlobalPositions.Length; i++)
            {
                // Each world point is the start position plus the configured offset plus whatever
                // GetOffset returns for that point.
                Vector3 position = OriginalPosition + _positions[i];
                Vector3 offset = GetOffset(position);

                mCachedGlobalPositions[i] = position + offset;
            }

            mPositionsEnumerator = mCachedGlobalPositions.GetEnumerator();
        }

        /// <summary>
        /// Starting waits _stayTime before the first move, whereas a restart heads straight for the
        /// first point.
        /// </summary>
        protected override void InternalStartPatrol()
        {
            ResetPatrol();
            StayStill();
        }
        protected override void InternalStopPatrol()
        {
            StopStillMode();

            Enemy.CancelMoveToPosition();
        }
        protected override void InternalRestartPatrol()
        {
            ResetPatrol();
            MoveToNextPosition();
        }

        protected override BasePatrolScript Clone(GameObject owner)
        {
            var patrol = owner.AddComponent<FixedPatrolScript>();

            patrol._positions = _positions;
            patrol._stayTime = _stayTime;

            return patrol;
        }
        #endregion
        #endregion
    }
}
