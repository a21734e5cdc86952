/*
 * Makes an enemy wander: after each idle pause or arrival it rolls whether to walk to a random
 * point inside a rectangle around its start position or to idle for a random time. SetupPatrol
 * builds that rectangle once from the two configured corners. DoPatrol is the loop: it either
 * schedules itself after the idle time or starts a move whose arrival callback is DoPatrol again,
 * so the chain runs until InternalStopPatrol cancels the timer and the move. Back-to-back moves
 * can happen, since a roll follows every arrival.
 */
using peldador.Cydevex.Characters.Enemies.IdleScripts;
using peldador.Cydevex.VelocityProviders;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies.IdleScripts
{
    /// <summary>
    /// Reprodução de ações randômicas:
    /// (1) pode parar por um tempo aleatório
    /// (2) pode ir para um lugar aleatório dentro de determinada área e repetir
    /// </summary>
    public sealed class RandomPatrolScript : BasePatrolScript
    {
        private enum PatrolAction { Still, MoveToNext }

        #region Editor Creator Configured Variables
        [SerializeField]
        private Vector3 _bottomLeftPatrolLocalPosition, _topRightPatrolLocalPosition;

        [SerializeField]
        private float _minimumIdleTime, _maximumIdleTime;

        /// <summary>
        /// Chance of walking on each roll; the rest of the range means idling.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        private float _movementPercentChance;
        #endregion

        #region Runtime Variables
        /// <summary>
        /// Flat box in world space (zero height) from which destinations are drawn; it is set in
        /// SetupPatrol.
        /// </summary>
        private Bounds mAreaToSortBounds;
        private Utils.SchedulePayload mStillSchedulePayload;
        private bool mIsPatrolStopped;
        #endregion

        #region Runtime Properties
        public Vector3 BottomLeftPatrolLocalPosition
        {
            get { return _bottomLeftPatrolLocalPosition; }
        }
        public Vector3 TopRightPatrolLocalPosition
        {
            get { return _topRightPatrolLocalPosition; }
        }

        private float MovementPercentChance
        {
            get { return _movementPercentChance; }
        }
        private float StayStillPercentChance
        {
            get { return 1 - _movementPercentChance; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Random.Range with floats includes both ends and the test is &lt;=, so a chance of 1
        /// always moves and 0 moves only on an exact 0 roll; with 0.3, a roll of 0.25 moves and 0.8
        /// idles.
        /// </summary>
        private PatrolAction SortAction()
        {
            float sortedNumber = Random.Range(0f, 1f);

            return sortedNumber <= _movementPercentChance ? PatrolAction.MoveToNext : PatrolAction.Still;
        }
        private float SortIdleTime()
        {
            return Random.Range(_minimumIdleTime, _maximumIdleTime);
        }
        /// <summary>
        /// X and Z are drawn within the box; the height is the enemy's current Y rather than the
        /// box's.
        /// </summary>
        private Vector3 SortNextPosition()
        {
            float sortedX = Random.Range(mAreaToSortBounds.min.x, mAreaToSortBounds.max.x);
            float sortedY = Random.Range(mAreaToSortBounds.min.z, mAreaToSortBounds.max.z);

            return new Vector3(sortedX, transform.position.y, sortedY);
        }

        #region States
        private void MoveToSortedPosition()
        {
            Vector3 nextPosition = SortNextPosition();

            Enemy.MoveToPosition(new FixedFollowerVelocityProvider(MovementSpeed, Enemy.Position, nextPosition), DoPatrol, true);
            Enemy.StateMachine.SetState("Patrolling");
        }
        /// <summary>
        /// Each call makes one decision; both branches end by calling back into this method, after
        /// the idle timer or on arrival.
        /// </summary>
        private void DoPatrol()
        {
            PatrolAction action = SortAction();

            switch(action)
            {
                case PatrolAction.Still:

                    // Idle branch: stops the enemy and schedules the next roll after a random time
                    // between the two idle limits.
                    Enemy.StateMachine.SetState("Idle");
                    Enemy.Stop();

                    float idleTime = SortIdleTime();

                    mStillSchedulePayload = Utils.GameTimeScheduler.Schedule(Utils.GameTimeScheduler.ScheduleType.Normal,
                        DoPatrol, 1, idleTime);
                    break;
                case PatrolAction.MoveToNext:
                    MoveToSortedPosition();
                    break;
            }
        }
        #endregion

        #region Stop Behaviours
        private void StopStillSchedule()
        {
            StopSchedules();
        }
        #endregion

        #region Schedules
        private void StopSchedules()
        {
            if(mStillSchedulePayload != null)
            {
                mStillSchedulePayload.Stop();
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
        /// Forwards the pause state to the pending idle timer, if any, so the wait follows the
        /// game's pause.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if(mStillSchedulePayload != null)
            {
                mStillSchedulePayload.Paused = pausableBehaviour.IsPaused;
            }
        }
        protected override void SetupPatrol()
        {
            Vector3 bottomLeftPosition = OriginalPosition + BottomLeftPatrolLocalPosition;
            // Size ignores height. Example: start (10,0,10) with corners (-2,0,-3) and (4,0,5)
            // gives size (6,0,8) and center (11,0,11), so X spans 8 to 14 and Z spans 7 to 15.
            Vector3 size = new Vector3(TopRightPatrolLocalPosition.x - BottomLeftPatrolLocalPosition.x, 0, TopRightPatrolLocalPosition.z - BottomLeftPatrolLocalPosition.z);
            Vector3 center = bottomLeftPosition + (size / 2f);

            mAreaToSortBounds = new Bounds(center, size);
        }

        protected override void InternalStartPatrol()
        {
            // Starting rolls first, so the enemy may idle or walk right away.
            DoPatrol();
        }
        protected override void InternalStopPatrol()
        {
            StopStillSchedule();

            Enemy.CancelMoveToPosition();
        }
        /// <summary>
        /// A restart skips the roll and walks at once to a random point.
        /// </summary>
        protected override void InternalRestartPatrol()
        {
            MoveToSortedPosition();
        }

        protected override BasePatrolScript Clone(GameObject owner)
        {
            var patrol = owner.AddComponent<RandomPatrolScript>();

            patrol._bottomLeftPatrolLocalPosition = _bottomLeftPatrolLocalPosition;
            patrol._topRightPatrolLocalPosition = _topRightPatrolLocalPosition;

            patrol._minimumIdleTime = _minimumIdleTime;
            patrol._maximumIdleTime = _maximumIdleTime;

            patrol._movementPercentChance = _movementPercentChance;

            return patrol;
        }
        #endregion
        #endregion
    }
}
