/*
 * Abstract trap that follows a BaseObjectLifetimeController. Awake builds a snapshot through
 * InternalAwake and connects the controller's awake, activate and sleep events. Update runs
 * InternalUpdate only while the object is activated and not paused. The controller's awake event
 * restores the snapshot.
 */
#region Usings

using peldador.Cydevex.Snapshots;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

#endregion

namespace peldador.Cydevex.Traps
{
    [RequireComponent(typeof(BaseObjectLifetimeController))]
    [RequireComponent(typeof(PausableBehaviour))]
    public abstract class TrapWithLifetime : Trap
    {
        #region Fields

        private BaseObjectLifetimeController mLifetimeController;
        private PausableBehaviour mPausableBehaviour;

        #endregion

        #region Abstract Methods

        protected abstract void OnActivate();
        protected abstract void OnSleep();
        protected abstract void InternalUpdate();

        #endregion

        #region Properties

        public Snapshot Snapshot
        {
            get { return _mSnapshot; }
        }

        private Snapshot _mSnapshot;

        #endregion

        #region Unity Methods

        private void Awake()
        {
            // InternalAwake runs before the events are connected, so subclasses can fetch their
            // components there and return the snapshot to restore later.
            _mSnapshot = InternalAwake();

            mLifetimeController = GetComponent<BaseObjectLifetimeController>();
            mLifetimeController.OnAwake += OnAwake;
            mLifetimeController.OnActivate += OnActivate;
            mLifetimeController.OnSleep += OnSleep;

            mPausableBehaviour = GetComponent<PausableBehaviour>();
        }

        protected virtual Snapshot InternalAwake()
        {
            return new Snapshot();
        }

        /// <summary>
        /// Restores the state captured during Unity's Awake whenever the lifetime controller raises
        /// its awake event.
        /// </summary>
        private void OnAwake()
        {
            _mSnapshot.Recover();
        }

        private void Update()
        {
            if (CanUpdate())
            {
                InternalUpdate();
            }
        }

        /// <summary>
        /// Subclasses can override this. By default both conditions must hold: lifetime state
        /// Activated and not paused.
        /// </summary>
        protected virtual bool CanUpdate()
        {
            return mLifetimeController.CurrentState == ObjectLifetimeState.Activated &&
                   !mPausableBehaviour.IsPaused;
        }

        #endregion
    }
}
