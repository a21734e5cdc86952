/*
 * Moves the whale marker across the level-select map one level at a time. GoTo builds a queue of
 * level indices toward the target, and AcquireDestination turns the next one into a waypoint
 * enumerator over the path between two neighbouring levels. FixedUpdate then steps toward each
 * waypoint in turn, but only after the MovingBegin animation reports in through
 * WhaleAnimationBridge. Each level reached updates CurrentLevelIndex and raises Arrived; once the
 * queue is empty the whale stops and plays MovingEnd.
 */
using peldador.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
    /// <summary>
    /// Whale handling.
    /// </summary>
    public class Whale : MonoBehaviour
    {
        #region Delegates
        /// <summary>
        /// Delegate for whale arrived to level event.
        /// </summary>
        /// <param name="whale">The current whale object instance.</param>
        /// <param name="currentIndex">The current shortcut level index.</param>
        public delegate void WhaleArrivedHandler(Whale whale, int currentIndex);
        #endregion

        #region Widgets
        public event WhaleArrivedHandler Arrived;
        #endregion

        #region Constants
        private const string IDLE_ANIMATION = "Idle";
        private const string MOVING_BEGIN_ANIMATION = "MovingBegin";
        private const string MOVING_END_ANIMATION = "MovingEnd";
        private const float WHALE_VELOCITY = 300.0f;
        private const float WHALE_FAST_TRAVEL_VELOCITY = 9000.0f;
        #endregion

        private int _mCurrentLevelIndex;
        private float mCurrentWhaleVelocity = WHALE_VELOCITY;
        /// <summary>
        /// Level indices still to visit after the current destination, in travel order.
        /// </summary>
        private Queue<int> mLevelShortcutPath;
        /// <summary>
        /// Holds +1 toward higher indices, -1 toward lower indices and 0 when standing still.
        /// </summary>
        private int mCurrentDirection;
        /// <summary>
        /// True from the start of MovingBegin until OnShouldBeginMoving is called; FixedUpdate
        /// holds movement while it is set.
        /// </summary>
        private bool mIsInAnimationLock;
        private BidirecionalEnumerator<Transform> mTransformsEnumerator;
        /// <summary>
        /// The level currently headed for; it is null when idle, which is what IsTravelling
        /// reports.
        /// </summary>
        private int? mDestinationIndex;
        private Animator mAnimator;

        #region Properties
        protected Vector2 Position
        {
            get
            {
                return (Vector2)this.transform.position;
            }

            set
            {
                this.transform.position = new Vector3(value.x, value.y, this.transform.position.z);
            }
        }

        public LevelShortcutDatabase LevelShortcuts
        {
            get;
            set;
        }
        public PathDatabase PathDatabase
        {
            get;
            set;
        }
        public int CurrentLevelIndex
        {
            get
            {
                return this._mCurrentLevelIndex;
            }
            private set
            {
                this._mCurrentLevelIndex = value;
            }
        }
        public bool IsTravelling
        {
            get
            {
                return this.mDestinationIndex.HasValue;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Teleports to the level's icon and sets that level as current, without touching the
        /// travel state.
        /// </summary>
        public void ForceLevelPosition(int levelIndex)
        {
            var levelShortcut = this.LevelShortcuts[levelIndex];
            this.Position = (Vector2)levelShortcut.transform.position;
            this.CurrentLevelIndex = levelIndex;
        }

        /// <summary>
        /// Order whale to go to a level.
        /// </summary>
        /// <param name="levelIndex">The target level index.</param>
        public void GoTo(int levelIndex, bool isFastTravel)
        {
            // An idle whale that is already at the target does nothing.
            if (this.mCurrentDirection == 0 && !this.IsTravelling && levelIndex == this.CurrentLevelIndex)
            {
                return;
            }
            var levelsDifference = Mathf.Abs(this.CurrentLevelIndex - levelIndex);
            // Normal speed grows with distance: 1 level gives max(1, 0.5) × 300 = 300, and 6
            // levels give 3 × 300 = 900. Fast travel is a flat 9000.
            this.mCurrentWhaleVelocity = isFastTravel ? WHALE_FAST_TRAVEL_VELOCITY : (Mathf.Max(1.0f, (float)levelsDifference / 2.0f) * WHALE_VELOCITY);
            this.mLevelShortcutPath = new Queue<int>();
            // Mathf.Sign returns 1 for zero, so a target equal to the current level gives +1 until
            // it is corrected below.
            var newDirection = (int)Mathf.Sign(levelIndex - this.CurrentLevelIndex);
            // While moving, CurrentLevelIndex is the last level left. Turning back, or retargeting
            // that same level, first enqueues it so the whale returns to it. At 3 heading to 4
            // with target 1, the queue becomes 3, 2, 1. With target 3 it becomes just 3 and the
            // direction flips to -1. With target 6 it becomes 4, 5, 6 and the current leg carries
            // on.
            if (this.mCurrentDirection != 0)
            {
                //If checking for new destination but whale is already in a level shortcut
                if (this.mCurrentDirection != newDirection || levelIndex == this.CurrentLevelIndex)
                {
                    this.mLevelShortcutPath.Enqueue(this.CurrentLevelIndex);
                    if (levelIndex == this.CurrentLevelIndex)
                    {
                        newDirection = this.mCurrentDirection * -1;
                    }
                }
            }
            //...begin enqueuing levels.
            var index = (this.CurrentLevelIndex + newDirection);
            // Enqueues every index from the current level's neighbour up to and including the
            // target, stepping by the direction; for example, idle at 3 with target 1 gives 2, 1.
            while (true)
            {
                if (newDirection > 0 && index > levelIndex)
                {
                    break;
                }
                else if (newDirection < 0 && index < levelIndex)
                {
                    break;
                }
                this.mLevelShortcutPath.Enqueue(index);
                index += newDirection;
            }
            // Only a standing whale plays MovingBegin and locks movement; a retarget during travel
            // keeps moving.
            if (!this.IsTravelling && !this.mIsInAnimationLock)
            {
                this.mIsInAnimationLock = true;
                this.mAnimator.Play(MOVING_BEGIN_ANIMATION, 0, 0.0f);
            }
            // This must run before mCurrentDirection is updated, because AcquireDestination
            // compares the old direction with the new one.
            this.AcquireDestination(newDirection);
            this.mCurrentDirection = newDirection;
            this.transform.localScale = new Vector3(this.mCurrentDirection < 0 ? -1 : 1, this.transform.localScale.y, this.transform.localScale.z);
        }
        #endregion

        #region Unity methods
        private void Awake()
        {
            this.mAnimator = this.GetComponentInChildren<Animator>();
        }
        /// <summary>
        /// Takes the next queued level as the destination. With no enumerator, it builds one over
        /// the path stored with the lower index as origin, so 3→2 uses path (2,3), and passes true
        /// when the index increases. With an enumerator already set, it only moves it when the
        /// direction changes, which turns the current leg around. An empty queue leaves the state
        /// unchanged.
        /// </summary>
        private void AcquireDestination(int newDirection)
        {
            if (this.mLevelShortcutPath.Count > 0)
            {
                this.mDestinationIndex = this.mLevelShortcutPath.Dequeue();
                if (this.mTransformsEnumerator == null)
                {
                    var estimatedOrigin = Mathf.Min(this.mDestinationIndex.Value, this.CurrentLevelIndex);
                    var estimatedDestination = Mathf.Max(this.mDestinationIndex.Value, this.CurrentLevelIndex);
                    //Create whale's transform's enumerator here
                    this.mTransformsEnumerator = new BidirecionalEnumerator<Transform>(this.PathDatabase.GetPath(estimatedOrigin, estimatedDestination).GetTransforms());
                    this.mTransformsEnumerator.Reset(newDirection == 1);
                    this.mTransformsEnumerator.Move(newDirection == 1);
                }
                else
                if (this.mCurrentDirection != newDirection)
                {
                    this.mTransformsEnumerator.Move(newDirection == 1);
                }
            }
        }
        #endregion

        #region Animation events
        /// <summary>
        /// Whale animation bridge event handler for animation controller's MovingBegin animation
        /// finished.
        /// </summary>
        private void OnShouldBeginMoving()
        {
            this.mIsInAnimationLock = false;
            SoundManager.PlayLevelSelectWhaleMoveStarted();
        }
        #endregion

        #region Update loops
        private void FixedUpdate()
        {
            if (this.IsTravelling && !this.mIsInAnimationLock)
            {
                this.UpdateMove();
            }
        }
        /// <summary>
        /// Steps toward the current waypoint by velocity × fixed step, clamping each axis so the
        /// whale never passes the waypoint; at 300 and a 0.02s step it moves up to 6 units.
        /// Mathf.Sign gives 1 for zero, so a zero component takes the Min branch.
        /// </summary>
        private void UpdateMove()
        {
            var destination = (Vector2)(this.mTransformsEnumerator.Current.position);
            var startPosition = this.Position;
            var direction = (destination - startPosition).normalized;

            var dx = direction.x * this.mCurrentWhaleVelocity * Time.fixedDeltaTime;
            var dy = direction.y * this.mCurrentWhaleVelocity * Time.fixedDeltaTime;

            var newPosition = startPosition;

            if (Mathf.Sign(direction.x) >= 1.0f)
            {
                newPosition.x = Mathf.Min(newPosition.x + dx, destination.x);
            }
            else
            {
                newPosition.x = Mathf.Max(newPosition.x + dx, destination.x);
            }

            if (Mathf.Sign(direction.y) >= 1.0f)
            {
                newPosition.y = Mathf.Min(newPosition.y + dy, destination.y);
            }
            else
            {
                newPosition.y = Mathf.Max(newPosition.y + dy, destination.y);
            }

            this.Position = newPosition;
            // Move is tried only once the waypoint is reached. If it advances, the next step heads
            // for the new waypoint; if it cannot, the level has been reached.
            if (newPosition.Approximately(destination) && !this.mTransformsEnumerator.Move(this.mCurrentDirection == 1))
            {
                this.CurrentLevelIndex = this.mDestinationIndex.Value;
                this.mDestinationIndex = null;
                this.mTransformsEnumerator = null;
                // Chains straight into the next queued level and builds a fresh enumerator, since
                // the old one was just cleared.
                if (this.mLevelShortcutPath.Count > 0)
                {
                    this.AcquireDestination(this.mCurrentDirection);
                }
                else
                {
                    this.mCurrentDirection = 0;
                    this.mAnimator.Play(MOVING_END_ANIMATION, 0, 0.0f);
                    SoundManager.PlayLevelSelectWhaleMoveEnded();
                }
                // Raised for every level reached, not only the final target.
                if (this.Arrived != null)
                {
                    this.Arrived(this, this.CurrentLevelIndex);
                }
            }
        }
        #endregion
    }
}
