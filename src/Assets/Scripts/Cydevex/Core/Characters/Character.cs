/*
 * Base behaviour for a character built on a Rigidbody and a state machine with idle, stunned,
 * damaged and dead states. Unity callbacks forward to overridable Internal hooks only while not
 * paused, and Update and FixedUpdate also skip them while dead or while CanUpdateInternally is
 * false. Hits lower life, then either knock back and return to idle or enter the dead state. Stun
 * and timed poison run as GameTimeScheduler payloads that follow the pause state. A scripted move
 * set by MoveToPosition is advanced in FixedUpdate until it arrives or is cancelled.
 */
using System;
using System.Collections.Generic;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.HookPullable;
using peldador.Cydevex.Traps;
using peldador.Cydevex.VelocityProviders;
using peldador.Cydevex.Weapons;
using peldador.Utils;
using peldador.Utils.Pause;
using peldador.Cydevex.Effects;
using UnityEngine;

namespace peldador.Cydevex.Characters
{
    /// <summary>
    /// Unity adds a Rigidbody, PausableBehaviour and HitTintApply when this is attached; subclasses
    /// supply animation trigger names and the reaction to state changes.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(PausableBehaviour))]
    [RequireComponent(typeof(HitTintApply))]
    public abstract class Character : MonoBehaviour, IHookPullable
    {
        #region Constants

        /// <summary>
        /// These must match the names of the child objects Awake looks up for the scene and combat
        /// ColliderContainers.
        /// </summary>
        private const string SCENE_COLLIDER_CONTAINER = "SceneCollider";
        private const string COMBAT_COLLIDER_CONTAINER = "CombatCollider";
        /// <summary>
        /// Poisoned speed is halved, so LimitToPoisonedVelocity turns 4 into 2.
        /// </summary>
        private const float POISONED_VELOCITY_MULTIPLIER = 0.5f;
        /// <summary>
        /// SetPoisoned scales each sprite's RGB by this value and forces one channel to 1; white
        /// poisoned on G becomes (0.5, 1, 0.5) with its alpha kept.
        /// </summary>
        private const float POISON_OTHER_CHANNELS_VALUE = 0.5f;

        #endregion

        #region Events

        public delegate void CharacterHandler(Character character);
        public delegate void CharacterParentHandler(Character character, Transform newParent);

        public event CharacterHandler LifeChanged;
        public event CharacterHandler Death;
        public event CharacterHandler DamageTook;
        public event CharacterParentHandler ParentChanged;
        public event EventHandler HookAttached;

        #endregion

        #region Fields

        [SerializeField]
        private Direction _startingDirection = Direction.East;

        private int _mCurrentLife;
        private Direction _mCurrentLookingDirection;
        private BaseCharacterPiece[] mPieces;
        private SpriteRenderer[] mSpriteRenderers;
        /// <summary>
        /// These are the sprite colours saved when poison first starts and restored index by index
        /// when it ends, so mSpriteRenderers must not change in between.
        /// </summary>
        private Color[] mColorsBeforePoison;
        private HitTintApply mHitTintApply;
        /// <summary>
        /// This is set by ApplyPoisonEffect and stops a timed poison's end from removing the tint.
        /// </summary>
        private bool mIsPermanentlyPoisoned;

        /// <summary>
        /// A non-null provider means a scripted move is active; FixedUpdate advances it, and
        /// mMoveToElapsedTime is compared with a time-stoppable provider's Time.
        /// </summary>
        private IMoveToProvider mMoveToProvider;
        private Action mOnMoveToPositionArrived;
        private bool mLookToMoveToDestination;
        private float mMoveToElapsedTime;

        /// <summary>
        /// This is non-null only while a stun is pending; the callback and StopStunSchedule reset
        /// it.
        /// </summary>
        private SchedulePayload mStunSchedule;
        private SchedulePayload mPoisonEndSchedule;

        #endregion

        #region Properties

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Vector3 Velocity
        {
            get { return Rigidbody.velocity; }
        }

        public Bounds Bounds
        {
            get { return SceneColliderContainer.Collider.bounds; }
        }

        public Bounds CameraBounds
        {
            get { return CombatColliderContainer.Collider.bounds.ConvertYToZ(transform.position.z); }
        }

        public Animator Animator { get; private set; }

        public Rigidbody Rigidbody { get; private set; }

        public StateMachineManager StateMachine { get; private set; }

        public ColliderContainer SceneColliderContainer { get; private set; }

        public ColliderContainer CombatColliderContainer { get; private set; }

        public KnockbackReceiver KnockbackReceiver { get; private set; }

        public PausableBehaviour PausableBehaviour { get; private set; }

        /// <summary>
        /// The setter raises LifeChanged only on a real change, so assigning the current value
        /// again is silent.
        /// </summary>
        public int CurrentLife
        {
            get { return _mCurrentLife; }
            set
            {
                if (_mCurrentLife != value)
                {
                    _mCurrentLife = value;
                    if (LifeChanged != null)
                    {
                        LifeChanged(this);
                    }
                }
            }
        }

        public bool IsDead { get; protected set; }

        public bool IsPoisoned { get; private set; }

        /// <summary>
        /// This is cleared during stun and hook pulling. While it is false, the Internal hooks are
        /// skipped, but a scripted move still advances.
        /// </summary>
        public bool CanUpdateInternally { get; set; }

        protected virtual bool CanMove
        {
            get { return !PausableBehaviour.IsPaused && !IsDead; }
        }

        public bool DetectCollisions
        {
            get { return Rigidbody.detectCollisions; }
            set { Rigidbody.detectCollisions = value; }
        }

        public bool IsTravellingWithHook { get; protected set; }

        /// <summary>
        /// The setter pushes the direction to every piece cached in Awake, so it cannot be used
        /// before mPieces is filled.
        /// </summary>
        public Direction CurrentLookingDirection
        {
            get { return _mCurrentLookingDirection; }
            set
            {
                _mCurrentLookingDirection = value;
                foreach (BaseCharacterPiece piece in mPieces)
                {
                    piece.CurrentDirection = value;
                }
            }
        }

        /// <summary>
        /// The setter raises ParentChanged even when the new parent equals the old one.
        /// </summary>
        public Transform Parent
        {
            get { return transform.parent; }
            set
            {
                transform.parent = value;
                if (ParentChanged != null)
                {
                    ParentChanged(this, value);
                }
            }
        }

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Caches components and children, registers the four states and subscribes to state and
        /// pause changes. The starting direction is applied last because it needs mPieces.
        /// </summary>
        protected virtual void Awake()
        {
            Animator = GetComponentInChildren<Animator>();
            Rigidbody = GetComponent<Rigidbody>();
            PausableBehaviour = GetComponent<PausableBehaviour>();
            KnockbackReceiver = GetComponent<KnockbackReceiver>();
            mHitTintApply = GetComponent<HitTintApply>();
            SceneColliderContainer = transform.FindChild(SCENE_COLLIDER_CONTAINER, true).GetComponent<ColliderContainer>();
            CombatColliderContainer = transform.FindChild(COMBAT_COLLIDER_CONTAINER, true).GetComponent<ColliderContainer>();
            // Inactive children are included, so disabled pieces and sprites still receive
            // direction and poison colour.
            mPieces = GetComponentsInChildren<BaseCharacterPiece>(true);
            mSpriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);

            StateMachine = new StateMachineManager();
            StateMachine.AddState(CharacterStates.IDLE_STATE);
            StateMachine.AddState(CharacterStates.STUNNED_STATE);
            StateMachine.AddState(CharacterStates.DAMAGED_STATE);
            StateMachine.AddState(CharacterStates.DEAD_STATE);
            StateMachine.OnStateChanged += OnStateChanged;

            PausableBehaviour.PauseStateChanged += OnPauseStateChanged;

            CanUpdateInternally = true;
            CurrentLookingDirection = _startingDirection;
        }

        /// <summary>
        /// Idle is entered in Start, after every Awake has run, so subclasses are set up before the
        /// first InternalOnStateChanged.
        /// </summary>
        protected virtual void Start()
        {
            StateMachine.SetState(CharacterStates.IDLE_STATE);
        }

        protected virtual void Update()
        {
            if (!PausableBehaviour.IsPaused && CanUpdateInternally && !IsDead)
            {
                InternalUpdate();
            }
        }

        /// <summary>
        /// The scripted move runs before InternalFixedUpdate and ignores CanUpdateInternally, so a
        /// stunned character still follows it unless CanMove is false.
        /// </summary>
        private void FixedUpdate()
        {
            if (PausableBehaviour.IsPaused)
            {
                return;
            }
            if (mMoveToProvider != null)
            {
                UpdateMoveToPosition(Time.fixedDeltaTime);
            }
            if (CanUpdateInternally && !IsDead)
            {
                InternalFixedUpdate();
            }
        }

        private void LateUpdate()
        {
            if (!PausableBehaviour.IsPaused)
            {
                InternalLateUpdate();
            }
        }

        protected virtual void OnCollisionEnter(Collision collision)
        {
        }

        /// <summary>
        /// Unsubscribes and stops pending stun and poison schedules so their callbacks do not run
        /// against a destroyed character.
        /// </summary>
        protected virtual void OnDestroy()
        {
            PausableBehaviour.PauseStateChanged -= OnPauseStateChanged;
            StopStunSchedule();
            StopPoisonEndSchedule();
        }

        #endregion

        #region Internal callbacks

        protected virtual void InternalUpdate()
        {
        }

        protected virtual void InternalFixedUpdate()
        {
        }

        protected virtual void InternalLateUpdate()
        {
        }

        /// <summary>
        /// Cancels any scripted move and stun and zeroes velocity before raising Death.
        /// </summary>
        protected virtual void OnDeath()
        {
            IsDead = true;
            CancelMoveToPosition();
            CancelStun();
            Stop();
            if (Death != null)
            {
                Death(this);
            }
        }

        /// <summary>
        /// Keeps pending stun and poison timers in step with this character's pause state.
        /// </summary>
        protected virtual void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (mStunSchedule != null)
            {
                mStunSchedule.Paused = pausableBehaviour.IsPaused;
            }
            if (mPoisonEndSchedule != null)
            {
                mPoisonEndSchedule.Paused = pausableBehaviour.IsPaused;
            }
        }

        protected virtual void OnPoisonStateChanged()
        {
        }

        protected abstract IEnumerable<string> GetAnimationTriggers();

        protected abstract void InternalOnStateChanged(StateMachineManager stateMachine);

        /// <summary>
        /// Triggers are reset before the subclass reacts, so a trigger left from the previous state
        /// cannot fire in the new one.
        /// </summary>
        private void OnStateChanged(StateMachineManager stateMachine)
        {
            ResetTriggers();
            InternalOnStateChanged(stateMachine);
        }

        #endregion

        #region Life and damage

        /// <summary>
        /// The knockback direction points from the hitter's transform to this character, flattened
        /// by NormalizedIgnoringY.
        /// </summary>
        public virtual bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride = null, bool applyStun = false, Action<Character> afterKnockbackAction = null)
        {
            Vector3 normalizedDirection = (Position - referenceTransform.position).NormalizedIgnoringY();
            return OnHitTook(normalizedDirection, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }

        /// <summary>
        /// Trap hits always request a stun and use the trap's damage and anchor point.
        /// </summary>
        public virtual bool OnTrapHit(Trap trap, Collider referenceCollider)
        {
            Vector3 normalizedDirection = (Position - trap.AnchorPoint).NormalizedIgnoringY();
            return OnHitTook(normalizedDirection, trap.Damage, null, true, null);
        }

        /// <summary>
        /// Returns false only when already dead; a killing hit still returns true. With life 3,
        /// damage 1 leaves 2, so the character is knocked back and returns to idle; damage 3 leaves
        /// 0 and the character dies.
        /// </summary>
        private bool OnHitTook(Vector3 normalizedDirection, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
        {
            if (IsDead)
            {
                return false;
            }

            // A hit aborts any scripted move without calling its arrival action.
            CancelMoveToPosition();

            if (ReceiveDamage(damage))
            {
                StateMachine.SetState(CharacterStates.DAMAGED_STATE, true);
                ReceiveKnockback(normalizedDirection, knockbackDistanceOverride, applyStun, () =>
                {
                    StateMachine.SetState(CharacterStates.IDLE_STATE);
                    if (afterKnockbackAction != null)
                    {
                        afterKnockbackAction(this);
                    }
                });
            }
            else
            {
                StateMachine.SetState(CharacterStates.DEAD_STATE);
                OnDeath();
            }

            return true;
        }

        /// <summary>
        /// Life is clamped at zero, so overflowing damage cannot go negative. DamageTook fires on
        /// every call, and the result tells whether the character is still alive.
        /// </summary>
        protected bool ReceiveDamage(int damage, bool applyHitEffect = false)
        {
            CurrentLife = Mathf.Max(CurrentLife - damage, 0);
            if (DamageTook != null)
            {
                DamageTook(this);
            }
            if (applyHitEffect)
            {
                ApplyHitEffect();
            }
            return CurrentLife > 0;
        }

        /// <summary>
        /// Without a KnockbackReceiver the end action runs at once, so the caller's return to idle
        /// still happens.
        /// </summary>
        protected void ReceiveKnockback(Vector3 normalizedDirection, float? distanceOverride = null, bool applyStun = false, Action onKnockbackEnd = null)
        {
            if (KnockbackReceiver != null)
            {
                KnockbackReceiver.MakeKnockback(normalizedDirection, distanceOverride, applyStun, AreaManager.Instance.CurrentArea, onKnockbackEnd);
            }
            else if (onKnockbackEnd != null)
            {
                onKnockbackEnd();
            }
        }

        /// <summary>
        /// The tint is restored later through the SlowDownManager callback, not here.
        /// </summary>
        public void ApplyHitEffect()
        {
            mHitTintApply.Apply();
            SlowDownManager.Apply(mHitTintApply.Restore);
        }

        #endregion

        #region Stun

        /// <summary>
        /// A new stun replaces any pending one, so only the latest duration and callback apply.
        /// When the stun ends, the payload is cleared and CanUpdateInternally is restored before
        /// onStunEnd runs.
        /// </summary>
        public void Stun(float duration, Action<Character> onStunEnd = null)
        {
            StopStunSchedule();
            CanUpdateInternally = false;
            mStunSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                mStunSchedule = null;
                CanUpdateInternally = true;
                if (onStunEnd != null)
                {
                    onStunEnd(this);
                }
            }, 1, duration);
        }

        /// <summary>
        /// Does nothing if no stun is pending; otherwise it drops the stun without calling
        /// onStunEnd.
        /// </summary>
        public void CancelStun()
        {
            if (mStunSchedule != null)
            {
                StopStunSchedule();
                CanUpdateInternally = true;
            }
        }

        private void StopStunSchedule()
        {
            if (mStunSchedule != null)
            {
                mStunSchedule.Stop();
                mStunSchedule = null;
            }
        }

        #endregion

        #region Poison

        /// <summary>
        /// Permanent poison stays until RemovePoisonEffect or TryEndPoisonEffect(false) clears it.
        /// </summary>
        public void ApplyPoisonEffect(SingleChannelForceComponent forcedComponent)
        {
            mIsPermanentlyPoisoned = true;
            SetPoisoned(forcedComponent);
        }

        public void RemovePoisonEffect()
        {
            mIsPermanentlyPoisoned = false;
            TryEndPoisonEffect(true);
        }

        /// <summary>
        /// Each call restarts the timer. When the timer fires, the tint stays if permanent poison
        /// was applied meanwhile, but onPoisonEnd still runs.
        /// </summary>
        public void ApplyTemporaryPoisonEffect(float duration, SingleChannelForceComponent forcedComponent, Action onPoisonEnd = null)
        {
            StopPoisonEndSchedule();
            SetPoisoned(forcedComponent);
            mPoisonEndSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                mPoisonEndSchedule = null;
                TryEndPoisonEffect(true);
                if (onPoisonEnd != null)
                {
                    onPoisonEnd();
                }
            }, 1, duration);
        }

        /// <summary>
        /// With keepPermanentPoison true, permanent poison survives; otherwise all poison is
        /// cleared. Colours are restored only while poisoned, so a repeated call does nothing more.
        /// </summary>
        protected void TryEndPoisonEffect(bool keepPermanentPoison)
        {
            if (keepPermanentPoison && mIsPermanentlyPoisoned)
            {
                return;
            }
            StopPoisonEndSchedule();
            mIsPermanentlyPoisoned = false;
            if (IsPoisoned)
            {
                for (int i = 0; i < mSpriteRenderers.Length; i++)
                {
                    mSpriteRenderers[i].color = mColorsBeforePoison[i];
                }
                IsPoisoned = false;
                OnPoisonStateChanged();
            }
        }

        protected void StopPoisonEndSchedule()
        {
            if (mPoisonEndSchedule != null)
            {
                mPoisonEndSchedule.Stop();
                mPoisonEndSchedule = null;
            }
        }

        protected float LimitToPoisonedVelocity(float velocity)
        {
            return IsPoisoned ? velocity * POISONED_VELOCITY_MULTIPLIER : velocity;
        }

        /// <summary>
        /// Original colours are saved only on the first application, so re-poisoning on another
        /// channel tints from the originals rather than from the tinted colours.
        /// </summary>
        private void SetPoisoned(SingleChannelForceComponent forcedComponent)
        {
            if (!IsPoisoned)
            {
                mColorsBeforePoison = new Color[mSpriteRenderers.Length];
                for (int i = 0; i < mSpriteRenderers.Length; i++)
                {
                    mColorsBeforePoison[i] = mSpriteRenderers[i].color;
                }
            }
            for (int i = 0; i < mSpriteRenderers.Length; i++)
            {
                Color color = mColorsBeforePoison[i] * POISON_OTHER_CHANNELS_VALUE;
                color.a = mColorsBeforePoison[i].a;
                // The enum value indexes the Color, so R, G and B map to indices 0, 1 and 2.
                color[(int)forcedComponent] = 1f;
                mSpriteRenderers[i].color = color;
            }
            if (!IsPoisoned)
            {
                IsPoisoned = true;
                OnPoisonStateChanged();
            }
        }

        #endregion

        #region Movement

        /// <summary>
        /// Replaces any move in progress without calling its arrival action; lookToDestination
        /// makes the character face the travel direction on each step.
        /// </summary>
        public void MoveToPosition(IMoveToProvider moveToProvider, Action onArrive, bool lookToDestination = false)
        {
            mMoveToProvider = moveToProvider;
            mOnMoveToPositionArrived = onArrive;
            mLookToMoveToDestination = lookToDestination;
            mMoveToElapsedTime = 0f;
        }

        /// <summary>
        /// Clears the move without calling its arrival action and zeroes velocity.
        /// </summary>
        public void CancelMoveToPosition()
        {
            if (mMoveToProvider != null)
            {
                mMoveToProvider = null;
                mOnMoveToPositionArrived = null;
                Stop();
            }
        }

        /// <summary>
        /// Advances the move by one fixed step. Providers exposing a current position are followed
        /// directly and arrive once their Time passes, or at once without a Time; other providers
        /// step toward the destination. With velocity 5, distortion scale 1 and a 0.02 s step, the
        /// character moves 0.1 units, and at 0.08 units away it snaps to the destination and
        /// arrives.
        /// </summary>
        private void UpdateMoveToPosition(float deltaTime)
        {
            if (!CanMove)
            {
                return;
            }

            // Kept locally so the arrival below applies only if no other move replaced this one
            // during the step.
            IMoveToProvider provider = mMoveToProvider;
            provider.Update(deltaTime);
            mMoveToElapsedTime += deltaTime;

            Vector3 position = Position;
            Vector3 destination = provider.DestinationPosition;
            // Y is copied from the current position, so only X and Z distance counts.
            destination.y = position.y;
            Vector3 offset = destination - position;
            bool arrived;

            ICurrentPositionProvider currentPositionProvider = provider as ICurrentPositionProvider;
            ITimeStoppableVelocityProvider timeStoppable = provider as ITimeStoppableVelocityProvider;
            if (currentPositionProvider != null)
            {
                Vector3 currentPosition = currentPositionProvider.CurrentPosition;
                currentPosition.y = position.y;
                arrived = timeStoppable == null || mMoveToElapsedTime >= timeStoppable.Time;
                MoveRigidbodyPosition(arrived ? destination : currentPosition);
            }
            else
            {
                Vector3 normalizedOffset = offset.NormalizedIgnoringY();
                // Providers without a current position must implement IVelocityProvider, or this
                // cast throws.
                float step = ((IVelocityProvider)provider).AbsoluteVelocity * normalizedOffset.GetDistortionScale() * deltaTime;
                arrived = step >= offset.magnitude || (timeStoppable != null && mMoveToElapsedTime >= timeStoppable.Time);
                MoveRigidbodyPosition(arrived ? destination : position + normalizedOffset * step);
            }

            if (mLookToMoveToDestination && !offset.IsStoppedOnlyXAndZ())
            {
                CurrentLookingDirection = offset.GetDirectionFromOffset();
            }

            // Fields are cleared before onArrive runs, so the callback may start a new move.
            if (arrived && mMoveToProvider == provider)
            {
                Action onArrive = mOnMoveToPositionArrived;
                mMoveToProvider = null;
                mOnMoveToPositionArrived = null;
                Stop();
                if (onArrive != null)
                {
                    onArrive();
                }
            }
        }

        /// <summary>
        /// Faces East when the X component is positive and West when it is negative; a zero X and Z
        /// amount keeps the current facing.
        /// </summary>
        public void MoveAutoDirection(Vector3 amount)
        {
            if (!amount.IsStoppedOnlyXAndZ())
            {
                CurrentLookingDirection = Mathf.Atan2(amount.z, amount.x).GetDirectionFromAngleFor2Directions();
            }
            Move(amount);
        }

        /// <summary>
        /// Ignored while CanMove is false, which in the base class means paused or dead.
        /// </summary>
        public void Move(Vector3 amount)
        {
            if (CanMove)
            {
                MoveRigidbodyPosition(Position + amount);
            }
        }

        protected virtual void MoveRigidbodyPosition(Vector3 newPosition)
        {
            Rigidbody.MovePosition(newPosition);
        }

        /// <summary>
        /// Velocity is direction times its distortion scale times speed, or zero when the character
        /// cannot move.
        /// </summary>
        public void SetAbsoluteVelocity(float absoluteVelocity, Vector3 normalizedDirection)
        {
            Rigidbody.velocity = CanMove ? normalizedDirection * normalizedDirection.GetDistortionScale() * absoluteVelocity : Vector3.zero;
        }

        public void Stop()
        {
            Rigidbody.velocity = Vector3.zero;
        }

        /// <summary>
        /// IsTravellingWithHook is cleared before onArrive runs; CancelHookTravel clears it without
        /// calling onArrive.
        /// </summary>
        public void HookTravel(IMoveToProvider moveToProvider, Action onArrive)
        {
            IsTravellingWithHook = true;
            MoveToPosition(moveToProvider, () =>
            {
                IsTravellingWithHook = false;
                if (onArrive != null)
                {
                    onArrive();
                }
            });
        }

        public void CancelHookTravel()
        {
            if (IsTravellingWithHook)
            {
                IsTravellingWithHook = false;
                CancelMoveToPosition();
            }
        }

        public void ResetToStartingDirection()
        {
            CurrentLookingDirection = _startingDirection;
        }

        public void ResetTriggers()
        {
            foreach (string trigger in GetAnimationTriggers())
            {
                Animator.ResetTrigger(trigger);
            }
        }

        #endregion

        #region Hook

        /// <summary>
        /// Dead characters refuse the hook; otherwise HookAttached is raised and the attach is
        /// allowed.
        /// </summary>
        public virtual bool OnHookAttach(Hook hook)
        {
            if (IsDead)
            {
                return false;
            }
            if (HookAttached != null)
            {
                HookAttached(this, EventArgs.Empty);
            }
            return true;
        }

        bool IHookPullable.CanAttach(Hook hook)
        {
            return OnHookAttach(hook);
        }

        Collider IHookPullable.GetParticleCollider()
        {
            return CombatColliderContainer.Collider;
        }

        /// <summary>
        /// Pulling freezes the character, with no move, stun, velocity, internal updates or
        /// collisions until OnEndedPulling.
        /// </summary>
        void IHookPullable.OnBeganPulling()
        {
            CancelMoveToPosition();
            CancelStun();
            Stop();
            CanUpdateInternally = false;
            DetectCollisions = false;
        }

        /// <summary>
        /// Collisions return and a hook stun follows, so CanUpdateInternally stays false until that
        /// stun ends.
        /// </summary>
        void IHookPullable.OnEndedPulling(float stunDuration)
        {
            DetectCollisions = true;
            StunBecauseOfHook(stunDuration);
        }

        Transform IHookPullable.GetHookPullableTransform()
        {
            return transform;
        }

        Transform IHookPullable.GetHookPullableParent()
        {
            return Parent;
        }

        void IHookPullable.SetHookPullableParent(Transform parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Only living characters are stunned when a pull fails.
        /// </summary>
        void IHookPullable.TryStunBecauseCouldNotPull(float stunDuration)
        {
            if (!IsDead)
            {
                StunBecauseOfHook(stunDuration);
            }
        }

        Bounds IHookPullable.GetCameraBounds()
        {
            return CameraBounds;
        }

        bool IHookPullable.TryGetPullTestCollider(ref Collider collider)
        {
            collider = SceneColliderContainer.Collider;
            return true;
        }

        Vector3[] IHookPullable.IntermediatePositions
        {
            get { return null; }
        }

        void IHookPullable.ArrivedOnIntermediatePosition(int index)
        {
        }

        /// <summary>
        /// Enters the stunned state and returns to idle when the stun ends; a cancelled stun skips
        /// that return.
        /// </summary>
        private void StunBecauseOfHook(float stunDuration)
        {
            StateMachine.SetState(CharacterStates.STUNNED_STATE);
            Stun(stunDuration, character => StateMachine.SetState(CharacterStates.IDLE_STATE));
        }

        #endregion
    }
}
