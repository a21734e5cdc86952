/*
 * Gives a character a lifetime driven by its BaseObjectLifetimeController. Awake builds a Snapshot
 * of the starting state and subscribes to the controller's awake, activate and sleep events. On
 * awake the snapshot is recovered. On activate the animator is enabled and the current area is
 * recorded. On sleep the animator, movement, stun and poison scheduling are stopped. The recorded
 * area then bounds every rigidbody move, and movement is allowed only while the controller is
 * Activated.
 */
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Snapshots;
using UnityEngine;

namespace peldador.Cydevex.Characters
{
    [RequireComponent(typeof(BaseObjectLifetimeController))]
    public abstract class CharacterWithLifetime : Character
    {
        public Snapshot Snapshot
        {
            get { return _mSnapshot; }
        }

        protected override bool CanMove
        {
            // Movement needs both the base conditions and the Activated lifetime state, so any
            // other lifetime state blocks it.
            get { return base.CanMove && mLifetimeController.CurrentState == ObjectLifetimeState.Activated; }
        }

        private BaseObjectLifetimeController mLifetimeController;

        private Area mCurrentArea;

        private Snapshot _mSnapshot;

        /// <summary>
        /// Sealed, so subclasses customise setup through InternalAwake; base.Awake runs before the
        /// snapshot is built, so the snapshot captures values after base initialisation.
        /// </summary>
        protected sealed override void Awake()
        {
            base.Awake();
            _mSnapshot = InternalAwake();

            mLifetimeController = GetComponent<BaseObjectLifetimeController>();
            mLifetimeController.OnAwake += OnAwake;
            mLifetimeController.OnActivate += OnActivate;
            mLifetimeController.OnSleep += OnSleep;
        }

        protected override void MoveRigidbodyPosition(Vector3 newPosition)
        {
            var areaBounds = mCurrentArea.Bounds;
            var selfBounds = SceneColliderContainer.Collider.bounds;

            // Clamps x and z so the collider's extents stay inside the area, while y is left free;
            // for example, with area x from 0 to 10 and extents 0.5, a requested x of 12 becomes
            // 9.5.
            newPosition.x = Mathf.Clamp(newPosition.x, areaBounds.min.x + selfBounds.extents.x, areaBounds.max.x - selfBounds.extents.x);
            newPosition.z = Mathf.Clamp(newPosition.z, areaBounds.min.z + selfBounds.extents.z, areaBounds.max.z - selfBounds.extents.z);
            base.MoveRigidbodyPosition(newPosition);
        }

        /// <summary>
        /// Each cache module is handed the value its property holds when Awake runs, plus a setter
        /// to write it back; the action modules reset death, poison and the state machine to Idle.
        /// </summary>
        protected virtual Snapshot InternalAwake()
        {
            return new Snapshot(
                new GlobalPositionModule(transform),
                new GlobalScaleModule(transform),
                new ActionModule(() =>
                {
                    IsDead = false;
                }),
                new CacheModule<Direction>(CurrentLookingDirection, direction =>
                {
                    CurrentLookingDirection = direction;
                }),
                new CacheModule<bool>(CanUpdateInternally, lCanUpdateInternally =>
                {
                    CanUpdateInternally = lCanUpdateInternally;
                }),
                new CacheModule<bool>(DetectCollisions, lDetectCollisionsMoving =>
                {
                    DetectCollisions = lDetectCollisionsMoving;
                }),
                new CacheModule<bool>(IsTravellingWithHook, lIsTravellingWithHook =>
                {
                    IsTravellingWithHook = lIsTravellingWithHook;
                }),
                new ActionModule(() =>
                {
                    TryEndPoisonEffect(false);
                }),
                new RestoreObjectStatesModule(Animator),
                new ActionModule(() =>
                {
                    StateMachine.SetState(CharacterStates.IDLE_STATE, false);
                }),
                new ActivateObjectModule(gameObject)
            );
        }

        protected virtual void OnActivate()
        {
            Animator.enabled = true;
            mCurrentArea = AreaManager.Instance.CurrentArea;
        }

        protected virtual void OnSleep()
        {
            Animator.enabled = false;
            CancelMoveToPosition();
            CancelStun();
            StopPoisonEndSchedule();
        }

        /// <summary>
        /// Deactivates the object first, then has the lifetime controller run its sleep step.
        /// </summary>
        protected void Remove()
        {
            gameObject.SetActive(false);
            mLifetimeController.InvokeOnSleep();
        }

        protected virtual void OnEndDying()
        {
            Remove();
        }

        private void OnAwake()
        {
            _mSnapshot.Recover();
        }
    }
}
