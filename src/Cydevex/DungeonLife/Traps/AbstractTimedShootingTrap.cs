/*
 * A turret that fires on a schedule once activated: either at once or after _timeToBegin, and then
 * every _fireInterval, through GameTimeScheduler. Both schedules follow the PausableBehaviour
 * pause state. They are stopped on deactivation, sleep and destroy. The activation flag is saved
 * in the snapshot, and restoring it goes through Activated, which starts or stops shooting again.
 */
using peldador.Cydevex.Snapshots;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    [RequireComponent(typeof(PausableBehaviour))]
    public abstract class AbstractTimedShootingTrap : SpikeTurret
    {
        [SerializeField]
        private float _timeToBegin;

        [SerializeField]
        private float _fireInterval;

        private SchedulePayload mBeginShootingSchedule;
        private SchedulePayload mFireProjectileSchedule;

        /// <summary>
        /// Assign through Activated, since its setter starts or stops the schedules.
        /// </summary>
        private bool _mIsActivated;

        protected AbstractTimedShootingTrap()
        {
        }

        protected bool Activated
        {
            get
            {
                return this._mIsActivated;
            }
            // Each assignment of true creates new schedules, so callers such as the remote variant
            // assign only when the value changes.
            set
            {
                this._mIsActivated = value;
                if (value)
                {
                    // A delay of exactly 0 fires at once; any other value waits _timeToBegin
                    // through GameTimeScheduler.
                    if (this._timeToBegin == 0f)
                    {
                        this.ScheduleShooting();
                    }
                    else
                    {
                        this.mBeginShootingSchedule = GameTimeScheduler.Schedule
                            (GameTimeScheduler.ScheduleType.FixedUpdate, this.ScheduleShooting, 1u, this._timeToBegin);
                    }
                }
                else
                {
                    this.RemoveSchedules();
                }
            }
        }

        protected override Snapshot InternalAwake()
        {
            var myPausableBehaviour = base.GetComponent<PausableBehaviour>();
            myPausableBehaviour.PauseStateChanged += OnPauseStateChanged;
            var mySnapshot = base.InternalAwake();
            // The cache module stores the current activation and restores it through Activated.
            mySnapshot.AddModules(new CacheModule<bool>(this._mIsActivated, lActivated => this.Activated = lActivated));
            return mySnapshot;
        }

        protected override void OnActivate()
        {
            this.Activated = true;
        }

        /// <summary>
        /// Firing is driven by the schedules, not by per-frame updates.
        /// </summary>
        protected override void InternalUpdate()
        {
        }

        /// <summary>
        /// Mirrors the pause state onto each schedule that has been created.
        /// </summary>
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (this.mBeginShootingSchedule != null)
            {
                this.mBeginShootingSchedule.Paused = pausableBehaviour.IsPaused;
            }
            if (this.mFireProjectileSchedule != null)
            {
                this.mFireProjectileSchedule.Paused = pausableBehaviour.IsPaused;
            }
        }

        /// <summary>
        /// Fires once right away, then every _fireInterval.
        /// </summary>
        private void ScheduleShooting()
        {
            this.Fire();
            this.mFireProjectileSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.FixedUpdate,
                                                                     this.Fire, this._fireInterval);
        }

        private void RemoveSchedules()
        {
            if (this.mBeginShootingSchedule != null)
            {
                this.mBeginShootingSchedule.Stop();
            }

            if (this.mFireProjectileSchedule != null)
            {
                this.mFireProjectileSchedule.Stop();
            }
        }

        protected override void OnSleep()
        {
            this.RemoveSchedules();
        }

        private void OnDestroy()
        {
            this.RemoveSchedules();
            this.OnDidDestroy();
        }

        protected virtual void OnDidDestroy()
        {
        }
    }
}
