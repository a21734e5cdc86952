/*
 * Base component that creates a Snapshot in Awake and hooks into the lifetime controller's events.
 * When the controller raises OnAwake, the saved snapshot is recovered. Subclasses' InternalUpdate
 * runs each frame only while the controller is Activated and the object is not paused.
 */
using peldador.Cydevex.Snapshots;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Cydevex {
    [RequireComponent(typeof(PausableBehaviour))]
    [RequireComponent(typeof(BaseObjectLifetimeController))]
    public abstract class MonoBehaviourWithLifetime : MonoBehaviour {
        private BaseObjectLifetimeController mLifetimeController;
        private PausableBehaviour mPausableBehaviour;
        private Snapshot _mSnapshot;

        protected abstract void OnActivate();
        protected abstract void OnSleep();
        protected abstract void InternalUpdate();

        public Snapshot Snapshot { get { return _mSnapshot; } }

        private void Awake() {
            // InternalAwake runs before the lifetime events are subscribed, so a subclass override
            // cannot rely on mLifetimeController or mPausableBehaviour yet.
            _mSnapshot = InternalAwake();
            mLifetimeController = GetComponent<BaseObjectLifetimeController>();
            mLifetimeController.OnAwake += OnAwake;
            mLifetimeController.OnActivate += OnActivate;
            mLifetimeController.OnSleep += OnSleep;
            mPausableBehaviour = GetComponent<PausableBehaviour>();
        }

        /// <summary>
        /// Subclasses override this to return their own snapshot; the base returns a new, default
        /// Snapshot.
        /// </summary>
        protected virtual Snapshot InternalAwake() {
            return new Snapshot();
        }

        private void OnAwake() {
            _mSnapshot.Recover();
        }

        private void Update() {
            if (CanUpdate()) {
                InternalUpdate();
            }
        }

        /// <summary>
        /// Subclasses can override this to add conditions; calling the base keeps the activation
        /// and pause checks.
        /// </summary>
        protected virtual bool CanUpdate() {
            return mLifetimeController.CurrentState == ObjectLifetimeState.Activated && !mPausableBehaviour.IsPaused;
        }
    }
}
