/*
 * Drives the player character: each frame it turns walk-stick, mouse or custom-controller input
 * into runner movement, a looking angle and fishing-rod aiming, casting and attacks. It then maps
 * the resulting velocity onto Animator parameters and walking particles. Fishing rod, slasher,
 * inventory, on-screen controller and area manager events are subscribed in Awake and Start and
 * are mirrored in OnDestroy. Damage handling cancels fishing, stops the runner and starts a timed
 * invulnerability with sprite blinking. Leaving the current area's bounds starts a transition in
 * which both the camera move and the player move must finish before the new area becomes current.
 * The character also exposes camera-follow data, so the camera leads ahead along the walk or aim
 * direction.
 */
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.Controllers;
using peldador.Cydevex.Inventory;
using peldador.Cydevex.Inventory.Skins.MainCharacter;
using peldador.Cydevex.LevelManagement;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.Traps;
using peldador.Cydevex.Views;
using peldador.Cydevex.Weapons;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.Pause;
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Animator = UnityEngine.Animator;

namespace peldador.Cydevex.Characters
{
    /// <summary>
    /// Awake reads the Runner with GetComponent and uses it without a null check, so the attribute
    /// keeps that component present.
    /// </summary>
    [RequireComponent(typeof(Runner))]
    public class MainCharacter : Character, ICameraFollowable
    {
        #region Classes

        /// <summary>
        /// Carries the new poisoned flag raised through MainCharPoisonStateChanged from
        /// OnPoisonStateChanged.
        /// </summary>
        public class MainCharPoisonStatedChangedEventArgs : EventArgs
        {
            public MainCharPoisonStatedChangedEventArgs (bool newState)
            {
                NewState = newState;
            }

            public bool NewState { get ; private set ; }
        }

        /// <summary>
        /// Carries the new invulnerability flag raised by the mIsInvulnerable setter.
        /// </summary>
        public class MainCharInvulnerabilityStatedChangedEventArgs : EventArgs
        {
            public MainCharInvulnerabilityStatedChangedEventArgs (bool newState)
            {
                NewState = newState;
            }

            public bool NewState { get ; private set ; }
        }
        #endregion
		
        #region Private Constants

        private const float DEFAULT_CROSS_FADE_TIME = .05f;
        /// <summary>
        /// Seconds the camera takes to reach its focused position in the next area during a
        /// transition.
        /// </summary>
        private const float AREA_TRANSITION_TIME = .6f;

        /// <summary>
        /// World units the player is pushed past the neighbour area's edge, so the new position
        /// does not sit on the boundary it just crossed.
        /// </summary>
        private const float AREA_SAFE_OFFSET = 10f;
        private const float CAMERA_FOLLOW_TIME = .3f;
        /// <summary>
        /// While aiming, the camera follows faster (0.1 s instead of 0.3 s) and its offset moves
        /// faster (1200 instead of 300), so it keeps up with the aim direction.
        /// </summary>
        private const float CAMERA_FOLLOW_TIME_WHEN_AIMING = .1f;
        private const float CAMERA_OFFSET = 200f;
        private const float CAMERA_OFFSET_VELOCITY = 300f;
        private const float CAMERA_OFFSET_VELOCITY_WHEN_AIMING = 1200f;

        /// <summary>
        /// Seconds between sprite visibility toggles while invulnerable.
        /// </summary>
        private const float INVULNERABLE_BLINKING_PERIOD = .2f;

        /// <summary>
        /// Age limit in seconds for custom-controller aim samples kept in mFishingAnglesCache.
        /// </summary>
        private const float TIMESPAN_MAXIMUM_CACHE_TIME = .04f;

        /// <summary>
        /// Animator parameter and state names; they must match the Animator controller asset or the
        /// calls below have no effect.
        /// </summary>
        private const string DIRECTION_PARAMETER = "mDirection";
        private const string VELOCITY_PARAMETER = "mVelocity";
        private const string PRE_ATTACK_SPEED_PARAMETER = "mPreAttackSpeed";
        private const string IDLE_ANIMATION = "Idle";
        private const string LEVEL_FINISHED_ANIMATION = "LevelFinished";

        #endregion
		
        #region Events

        public event EventHandler<MainCharPoisonStatedChangedEventArgs> MainCharPoisonStateChanged;
        public event EventHandler<MainCharInvulnerabilityStatedChangedEventArgs> MainCharInvulnerabilityStateChanged;
        #endregion
		
        #region Serialized fields

        [SerializeField]
        private FishingRod _fishingRod;
        [SerializeField]
        private Transform _body;
        [SerializeField]
        private CustomCurve _cameraTransitionCurve;
        [SerializeField]
        private SpriteRenderer _disgustingSpriteRenderer;
        [SerializeField]
        private SpriteRenderer _normalSpriteRenderer;
        [SerializeField]
        private SpriteRenderer _bodySpriteRenderer;
        [SerializeField]
        private SpriteRenderer _capeSpriteRenderer;

        #endregion
		
        #region Private fields

        private bool _isInvulnerable;
        /// <summary>
        /// Set by TestAreaTransition and cleared by CheckCameraAndPlayerArrival once both halves of
        /// the transition have finished.
        /// </summary>
        private AreaIdentification mNextAreaIdentification;
        private GameobjectPositionAnimation mAreaTransitionAnimation;
        private Runner mRunner;
        private Vector3 mWalkNormalizedDirectionForCamera;
        /// <summary>
        /// Completion flags for the two halves of an area transition; they can arrive in either
        /// order.
        /// </summary>
        private bool mCameraArrived, mPlayerArrived;
        private bool mIsTransitioningBetweenAreas;
        private bool mIsInMovingPlatform;
        /// <summary>
        /// Handles to the two scheduled jobs started by BecameInvulnerable, kept so they can be
        /// stopped, paused or replaced.
        /// </summary>
        private Utils.SchedulePayload mInvulnerableSchedulePayload;
        private Utils.SchedulePayload mInvulnerableBlinkingSchedulePayload;
        private SpriteRenderer[] mSprites;
        private ParticleSystem mWalkingEffect, mWalkingSlimyGroundEffect, mFootstepsEffect;
        private List<ParticleSystem> mWalkingSlimyGroundEffectChildren;
        private RewiredController mRewiredController;
        private IWalkJoystickOwner mWalkJoystickOwnerController;
        private IFishingJoystickOwner mFishingJoystickOwnerController;
        private MainCharacterSkinReceiver mSkinReceiver;
        private int mCurrentMaximumLife;
        private TinyFlyingFish mTinyFish;
        private GroundType mPreviousGroundType;
        /// <summary>
        /// Counts slimy-ground locks; the character counts as in slime while any lock is held.
        /// </summary>
        private Utils.Semaphore mIsInSlimyGroundSemaphore;
        private float _mLookingAngleInRadians;
        private int mCurrentCampaignIndex;
        /// <summary>
        /// Aim angles keyed by Time.timeSinceLevelLoad; two samples taken in the same frame share a
        /// key, so the later one overwrites the earlier.
        /// </summary>
        private Dictionary<float, float> mFishingAnglesCache = new Dictionary<float, float>();

        #endregion
		
        #region Private auxiliary fields

        /// <summary>
        /// Local rotation and offset given to the footprints particle once it is parented to the
        /// character in Awake.
        /// </summary>
        private static readonly Vector3 FOOTPRINTS_ROTATION = new Vector3(275f, 0f, 0f);
        private static readonly Vector3 FOOTPRINTS_POSITION = new Vector3(0f, 4f, 0.3f);

        #endregion
		
        #region Private methods

        /// <summary>
        /// Each name doubles as an Animator trigger name via ToString, and GetAnimationTriggers
        /// hands the whole list to the base class.
        /// </summary>
        private enum Animations
        {
            // ReSharper disable once InconsistentNaming
            PreAttack,
            // ReSharper disable once InconsistentNaming
            PosAttack,
            // ReSharper disable once InconsistentNaming
            Casting,
            // ReSharper disable once InconsistentNaming
            Pulling,
            // ReSharper disable once InconsistentNaming
            EmptyPulling,
            // ReSharper disable once InconsistentNaming
            Travelling,
            // ReSharper disable once InconsistentNaming
            Recovery,
            // ReSharper disable once InconsistentNaming
            Damage,
            // ReSharper disable once InconsistentNaming
            Death
        }

        /// <summary>
        /// Raises MainCharInvulnerabilityStateChanged on every assignment, even when the value does
        /// not change.
        /// </summary>
        private bool mIsInvulnerable
        {
            get { return _isInvulnerable; }
            set
            {
                _isInvulnerable = value;
                EventHandler<MainCharInvulnerabilityStatedChangedEventArgs> handler = MainCharInvulnerabilityStateChanged;
                if (handler != null)
                {
                    handler(this, new MainCharInvulnerabilityStatedChangedEventArgs(value));
                }
            }
        } 

        /// <summary>
        /// Looked up again on every access through CharactersConfigurations by this object's
        /// runtime type.
        /// </summary>
        public MainCharacterConfiguration Configuration
        {
            get { return CharactersConfigurations.GetCharacterConfiguration<MainCharacterConfiguration> (GetType ()); }
        }

        /// <summary>
        /// Assigned in Awake, so the last MainCharacter to wake is the one returned.
        /// </summary>
        public static MainCharacter Instance { get; private set; }

        public FishingRod FishingRod
        {
            get
            {
                return _fishingRod;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="peldador.Cydevex.Characters.MainCharacter"/> is aiming fish rod.
        /// </summary>
        /// <value><c>true</c> if is aiming fish rod; otherwise, <c>false</c>.</value>
        public bool IsAimingFishRod
        {
            get
            {
                return _fishingRod.IsAiming;
            }
        }

        /// <summary>
        /// Called by the slimy-ground semaphore created in Awake; a held lock applies poison and
        /// shows the disgusted face, and release undoes both.
        /// </summary>
        private void IsInSlimyGroundSemaphoreChanged(Utils.Semaphore semaphore)
        {
            if (semaphore.IsLocked)
                ApplyPoisonEffect(SingleChannelForceComponent.G);
            else
                RemovePoisonEffect();
            ChangeDisgustingExpressionVisibility(semaphore.IsLocked);
        }

        /// <summary>
        /// Being parented under an object with a MovingPlatform counts as riding a platform, which
        /// suppresses walking particles.
        /// </summary>
        private void OnParentChanged(Character character, Transform newParent)
        {
            mIsInMovingPlatform = newParent != null && (newParent.GetComponent<MovingPlatform>() != null);
        }

        /// <summary>
        /// Spawns the hit spark at the point where the character's own collider meets the collider
        /// that caused the hit.
        /// </summary>
        private void PlayCombatHitEffect(Collider referenceCollider)
        {
            Vector3 impactPoint = SceneColliderContainer.Collider.GetCollisionPoint(referenceCollider);
            peldador.Cydevex.Particles.CombatHitMaker.Create(impactPoint);
        }

        /// <summary>
        /// Drops aim samples older than 0.04 s relative to the current time. For example, at time
        /// 10.00 a sample stored at 9.95 is 0.05 old and is removed, while one stored at 9.97
        /// stays. Entries to delete are gathered first because the dictionary cannot be modified
        /// while its keys are being enumerated.
        /// </summary>
        private void UpdateFishingAngleCache()
        {
            List<float> timesToRemove = new List<float>();
            float currentTime = Time.timeSinceLevelLoad;
            foreach (float time in mFishingAnglesCache.Keys)
            {
                float deltaTime = currentTime - time;
                if (deltaTime > TIMESPAN_MAXIMUM_CACHE_TIME)
                {
                    timesToRemove.Add(time);
                }
            }
            foreach (float time in timesToRemove)
            {
                mFishingAnglesCache.Remove(time);
            }
        }

        /// <summary>
        /// Orders the cached timestamps by value and returns the angle stored under the first one.
        /// It returns null when no samples remain.
        /// </summary>
        private float? GetFishingAngleCachedValue()
        {
            float[] arrayOfTimes = mFishingAnglesCache.Keys.NewOrderBy(time => time).ToArray();
            if (arrayOfTimes.Length > 0)
            {
                float firstTime = arrayOfTimes.First();
                return mFishingAnglesCache[firstTime];
            }
            return null;
        }

        #endregion
		
        #region FishingRod events Callbacks

        /// <summary>
        /// Chooses the pull animation that matches what the returning hook brought back; any other
        /// return type fires no trigger.
        /// </summary>
        private void OnFishingReturning(FishingRod fishingRod, HookReturnType returnType)
        {
            switch (returnType)
            {
                case HookReturnType.Empty:
                    Animator.SetTrigger(Animations.EmptyPulling.ToString());
                    break;
                case HookReturnType.Travelling:
                    Animator.SetTrigger(Animations.Travelling.ToString());
                    break;
                case HookReturnType.Pulling:
                    Animator.SetTrigger(Animations.Pulling.ToString());
                    break;
            }
        }

        /// <summary>
        /// A cancelled or successful cast goes straight back to Idle. A cast that ended with
        /// nothing caught plays Recovery instead.
        /// </summary>
        private void OnFishingFinished(FishingRod fishingRod, bool canceled, bool gotSomething)
        {
            CancelHookTravel();
            if (canceled || gotSomething)
                this.PlayIdleAnimation();
            else
                Animator.SetTrigger(Animations.Recovery.ToString());
        }

        #endregion
		
        #region FishingRodSlasher events callbacks


        /// <summary>
        /// Passes the slasher's pre-attack duration to the Animator together with the speed
        /// parameter before firing the PreAttack trigger.
        /// </summary>
        private void OnPreAttackBegan(FishingRodSlasher slasher, float preAttackDuration)
        {
            Animator.SetTime(Animations.PreAttack.ToString(), PRE_ATTACK_SPEED_PARAMETER, preAttackDuration);
            Animator.SetTrigger(Animations.PreAttack.ToString());
        }

        /// <summary>
        /// The post-attack animation is triggered whether or not the slash was cancelled.
        /// </summary>
        private void OnFishingRodSlasherFinished(FishingRodPart slasher, bool canceled)
        {
            Animator.SetTrigger(Animations.PosAttack.ToString());
        }

        #endregion
		
        #region Other Methods
        
        /// <summary>
        /// Pending triggers are cleared first, then Idle is forced from normalized time 0 on layer
        /// 0.
        /// </summary>
        private void PlayIdleAnimation()
        {
            ResetTriggers();
            Animator.Play(IDLE_ANIMATION, 0, 0);
        }

        #endregion
		
        #region StateMachine events callbacks

        /// <summary>
        /// Matches the state by its string name; only the "Damaged" state plays a sound.
        /// </summary>
        private void OnStateChanged(StateMachineManager stateMachine)
        {
            switch (stateMachine.CurrentState.ToString())
            {
                case "Damaged":
                    SoundManager.PlayCharacterDamageTakenShout();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Picks one of four speed caps, depending on whether the rod is being aimed and whether
        /// the character is poisoned.
        /// </summary>
        private void UpdateMaximumVelocity()
        {
            if (IsAimingFishRod)
            {
                mRunner.MaxVelocity = IsPoisoned ? Configuration.PoisonedVelocityWhenFishing : Configuration.MaximumVelocityWhenFishing;
            }
            else
            {
                mRunner.MaxVelocity = IsPoisoned ? Configuration.PoisonedMaximumVelocity : Configuration.MaximumVelocity;
            }
        }

        #region Runner events callback
        private void OnStop()
        {
        }
        #endregion
		
        #region INERTIAL MOVEMENT

        /// <summary>
        /// Tests the character's camera bounds against each neighbour of the current area on the X
        /// and Z axes only, and handles only the first overlap because of the break. On overlap it
        /// stops the runner and computes a landing point just inside the neighbour. For example,
        /// going East into an area with min.x 1000 while the character's extents.x is 20 gives x =
        /// 1000 + 20 + 10 = 1030. Going South into an area with max.z 500 and size.z 40 gives z =
        /// 500 - 40 - 10 = 450.
        /// </summary>
        private void TestAreaTransition()
        {
            Vector3 position = transform.position;
            Bounds myBounds = CameraBounds;
            AreaManager areaManager = AreaManager.Instance;
            Area currentArea = areaManager.CurrentArea;
            foreach (Neighbor neighbor in areaManager.GetNeighborhood(currentArea.Identification))
            {
                Area area = neighbor.Area;
                Direction direction = neighbor.Direction;
                Bounds areaBounds = area.Bounds;

                if (areaBounds.IntersectsXAndZOnly(myBounds))
                {
                    //  Transition between areas
                    mIsTransitioningBetweenAreas = true;
                    mRunner.Stop();
                    mNextAreaIdentification = area.Identification;
                    float positionX = position.x;
                    float positionZ = position.z;

                    switch (direction)
                    {
                        case Direction.East:
                            positionX = areaBounds.min.x + myBounds.extents.x + AREA_SAFE_OFFSET;
                            break;
                        case Direction.West:
                            positionX = areaBounds.max.x - myBounds.extents.x - AREA_SAFE_OFFSET;
                            break;
                        case Direction.North:
                            positionZ = areaBounds.min.z + AREA_SAFE_OFFSET;
                            break;
                        case Direction.South:
                            positionZ = areaBounds.max.z - myBounds.size.z - AREA_SAFE_OFFSET;
                            break;
                    }
                    Vector3 playerFinalPosition = new Vector3 (positionX, position.y, positionZ);
                    Vector3 cameraFinalPosition = GameCamera.Instance.GetFocusedPosition(playerFinalPosition, area); 

                    // The camera is detached so it can tween independently; it is reattached once
                    // both the camera and the player have arrived.
                    GameCamera.Instance.Detach ();
                    GameCamera.Instance.MoveTo(cameraFinalPosition, AREA_TRANSITION_TIME, _cameraTransitionCurve, OnCameraArrive);

                    // Moves the player to the landing point over CAMERA_FOLLOW_TIME (0.3 s), which
                    // is shorter than the 0.6 s camera move.
                    mAreaTransitionAnimation = new GameobjectPositionAnimation(new float[] {CAMERA_FOLLOW_TIME },
                        new ValueType[] {playerFinalPosition}, position,false);
                    mAreaTransitionAnimation.AnimationEnded += OnAreaTransitionAnimationEnded;
                    CodeAnimationManager.Instance.ActivateAnimation(mAreaTransitionAnimation, new GameObject[] { gameObject }, false, 1f);

                    // The next area's objects are woken now so they are already active while the
                    // camera pans over to them.
                    AreaManager.Instance[mNextAreaIdentification].AwakeObjects();
                    break;
                }
            }
        }

        #region Callbacks

        private void OnCameraArrive()
        {
            mCameraArrived = true;
            CheckCameraAndPlayerArrival();
        }

        private void OnAreaTransitionAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
        {
            mPlayerArrived = true;
            CheckCameraAndPlayerArrival();
        }

        #endregion

        /// <summary>
        /// Runs from both arrival callbacks and acts only on the second one. It resets both flags,
        /// puts the old area's objects to sleep, makes the next area current and reattaches the
        /// camera smoothly.
        /// </summary>
        private void CheckCameraAndPlayerArrival()
        {
            if (mCameraArrived && mPlayerArrived)
            {
                mCameraArrived = false;
                mPlayerArrived = false;
                mIsTransitioningBetweenAreas = false;
                AreaManager.Instance.CurrentArea.SleepObjects(AreaManager.Instance[mNextAreaIdentification]);
                AreaManager.Instance.SetCurrentArea(mNextAreaIdentification, true);
                mNextAreaIdentification = null;
                AttachToCamera(false);
            }
        }

        private void AttachToCamera(bool attachInstantly)
        {
            GameCamera.Instance.Attach(this, attachInstantly);
        }

        private void StopInvulnerabilityBlinkingSchedule()
        {
            if (mInvulnerableBlinkingSchedulePayload != null)
            {
                mInvulnerableBlinkingSchedulePayload.Stop();
            }
        }

        private void StopInvulnerableSchedule()
        {
            if (mInvulnerableSchedulePayload != null)
            {
                mInvulnerableSchedulePayload.Stop();
            }
        }

        /// <summary>
        /// Any running invulnerability jobs are stopped first, so a new hit restarts the full
        /// duration instead of stacking timers. The blink job toggles every sprite every 0.2 s. The
        /// one-shot job, after Configuration.InvulnerabilityTime, clears the flag, stops the
        /// blinking and re-enables every sprite, because blinking may have left some of them
        /// hidden.
        /// </summary>
        private void BecameInvulnerable()
        {
            Animator.SetTrigger(Animations.Damage.ToString());

            StopInvulnerableSchedule();
            StopInvulnerabilityBlinkingSchedule();
            mIsInvulnerable = true;
            mInvulnerableBlinkingSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                mSprites.ForEach(sprite =>
                {
                    sprite.enabled = !sprite.enabled;
                });
            },
            INVULNERABLE_BLINKING_PERIOD);

            mInvulnerableSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                mIsInvulnerable = false;
                StopInvulnerabilityBlinkingSchedule();
                mSprites.ForEach(sprite =>
                {
                    sprite.enabled = true;
                });
            },
            numberOfTimesToCall: 1,
            interval: Configuration.InvulnerabilityTime);
        }

        #endregion
		
        #region Animator parameters and particles control methods

        private void RefreshAnimatorVelocityParameter()
        {
            Animator.SetFloat(VELOCITY_PARAMETER, mRunner.CurrentAbsoluteVelocity);
        }

        /// <summary>
        /// Away from moving platforms, walking emits either dust and footprints on normal ground or
        /// the slimy effect and its children in slime. On a moving platform, or when stopped,
        /// nothing is emitted.
        /// </summary>
        private void SetWalkingParticlesEmission(bool enabled)
        {
            mWalkingEffect.SetEmissionEnabled(enabled && !IsInSlimyGround && !mIsInMovingPlatform);
            bool slimyEmission = enabled && IsInSlimyGround && !mIsInMovingPlatform;
            mWalkingSlimyGroundEffect.SetEmissionEnabled(slimyEmission);
            mWalkingSlimyGroundEffectChildren.ForEach(slimyPart =>
            {
                slimyPart.SetEmissionEnabled(slimyEmission);
            });
            mFootstepsEffect.SetEmissionEnabled(enabled && !IsInSlimyGround && !mIsInMovingPlatform);
        }

        private void StopRunnerAndAnimationAndParticles()
        {
            mRunner.Stop();
            RefreshAnimatorVelocityParameter();
            SetWalkingParticlesEmission(false);
        }

        #endregion

        #region Events callbacks

        /// <summary>
        /// Aiming is ended and motion is halted, and input processing in InternalUpdate is switched
        /// on or off to match the controller's visibility.
        /// </summary>
        private void OnControllerVisibilityChanged(bool isShowing)
        {
            if (IsAimingFishRod)
            {
                FishingRod.EndAiming();
            }
            StopRunnerAndAnimationAndParticles();
            CanUpdateInternally = isShowing;
        }

        private void OnHookCreated(Hook hook)
        {
            // Keeps the thrown hook from colliding with the character's own collider.
            Physics.IgnoreCollision(hook.SceneCollider, SceneColliderContainer.Collider);
        }

        private void OnAimingStarted(FishingRod fishingRod)
        {
            UpdateMaximumVelocity();
        }

        private void OnAimingEnded(FishingRod fishingRod)
        {
            UpdateMaximumVelocity();
        }

        /// <summary>
        /// Re-reads the maximum life from Configuration and adjusts current life. A rise adds the
        /// difference, for example a max going from 5 to 6 while at 3 life gives 4. A drop only
        /// subtracts when the character was at full life, for example a max going from 6 to 4 while
        /// at 6 life gives 4, and at 3 life it stays 3.
        /// </summary>
        private void OnInventoryManagerEquipChanged()
        {
            int oldMaximumLife = mCurrentMaximumLife;
            int newMaximumLife = Configuration.StartingLife;
            int lifeDifference = newMaximumLife - oldMaximumLife;
            mCurrentMaximumLife = newMaximumLife;
            if (newMaximumLife > oldMaximumLife || (newMaximumLife < oldMaximumLife && CurrentLife == oldMaximumLife))
            {
                CurrentLife += lifeDifference;
            }
            ConfigureRunner();
        }
        #endregion

        /// <summary>
        /// Applies the configured start speed, maximum speed and acceleration times to the runner;
        /// UpdateMaximumVelocity later overrides only the cap.
        /// </summary>
        private void ConfigureRunner()
        {
            mRunner.Configure(Configuration.StartingWalkVelocity, Configuration.MaximumVelocity, Configuration.AccelerationTime,
            Configuration.DeccelerationTime, OnStop);
        }

        /// <summary>
        /// Casts along the current looking angle flattened to the XZ plane, after stopping the
        /// runner and triggering the cast animation.
        /// </summary>
        private void Fish()
        {
            Vector3 lookingDirection3D = VectorExtensions.Create3DAngularPosition(LookingAngleInRadians);
            mRunner.Stop();
            Animator.SetTrigger(Animations.Casting.ToString());
            _fishingRod.Fish(lookingDirection3D.NormalizedIgnoringY());
        }

        #region Overrides

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            // The campaign id is read once from the active scene name; OnStepTook uses it.
            mCurrentCampaignIndex = LevelNameManager.GetLevelIdentificationFromSceneName(
                SceneManager.GetActiveScene().name).CampaignId;
            mWalkingEffect = peldador.Cydevex.Particles.ParticleRetriever.GetParticle(ParticleAlias.WalkingDustMainCharacter);
            mWalkingSlimyGroundEffect = peldador.Cydevex.Particles.ParticleRetriever.GetParticle(ParticleAlias.WalkingSlimyGroundMainCharacter);
            // The slimy effect's child systems are collected so their emission can be toggled
            // together with the parent.
            mWalkingSlimyGroundEffectChildren = new List<ParticleSystem> (mWalkingSlimyGroundEffect.GetComponentsInChildren<ParticleSystem>());
            mFootstepsEffect = peldador.Cydevex.Particles.ParticleRetriever.GetParticle(ParticleAlias.FootprintsMainCharacter);
            var walkingTransform = mWalkingEffect.transform;
            var myTransform = transform;
            // The particle systems are reparented under the character so they move with it. Then
            // the dust and slime effects are centred on it, and the footprints are placed at their
            // fixed offset and tilt.
            mFootstepsEffect.transform.parent = myTransform;
            mWalkingSlimyGroundEffect.transform.parent = 
            walkingTransform.parent = 
            myTransform;
            mWalkingEffect.transform.localPosition = Vector3.zero;
            mWalkingSlimyGroundEffect.transform.localPosition = Vector3.zero;
            mFootstepsEffect.transform.localPosition = FOOTPRINTS_POSITION;
            mFootstepsEffect.transform.localEulerAngles = FOOTPRINTS_ROTATION;

            mRunner = GetComponent<Runner>();


            mTinyFish = GetComponentInChildren<TinyFlyingFish>();
            // The tiny fish is unparented so it moves on its own while still following this
            // object.
            mTinyFish.transform.parent = null;
            mTinyFish.ToFollowGameObj = gameObject;
            mSprites = GetComponentsInChildren<SpriteRenderer>(true);
            ConfigureRunner();
            mIsTransitioningBetweenAreas = false;
            // mCurrentMaximumLife must be set before any equip change, because
            // OnInventoryManagerEquipChanged computes its difference from it.
            mCurrentMaximumLife = Configuration.StartingLife;
            CurrentLife = mCurrentMaximumLife;
            StateMachine.OnStateChanged += OnStateChanged;
            mSkinReceiver = GetComponent<MainCharacterSkinReceiver>();
			
            peldador.Cydevex.Inventory.InventoryManager.EquipChanged += OnInventoryManagerEquipChanged;

            ParentChanged += OnParentChanged;

            // Created here so InternalFixedUpdate and the public slime methods find it before
            // their first use.
            mIsInSlimyGroundSemaphore = new peldador.Utils.Semaphore(IsInSlimyGroundSemaphoreChanged);
        }

        protected override void Start()
        {
            base.Start();
            //  Some configurations in fishing rod
            _fishingRod.Configure(this);
            _fishingRod.AimingStarted += OnAimingStarted;
            _fishingRod.AimingEnded += OnAimingEnded;
            _fishingRod.OnFishingReturning += OnFishingReturning;
            _fishingRod.OnFishingFinished += OnFishingFinished;
            _fishingRod.Slasher.PreAttackBegan += OnPreAttackBegan;
            _fishingRod.Slasher.Finished += OnFishingRodSlasherFinished;
            _fishingRod.HookCreated += OnHookCreated;
            OnScreenController.VisibilityChanged += OnControllerVisibilityChanged;
            mRewiredController = ControllerManager.GetController<RewiredController>();

            mWalkJoystickOwnerController = mRewiredController; 
            mFishingJoystickOwnerController = mRewiredController;
            // The camera attaches instantly at start, whereas after an area transition it attaches
            // smoothly.
            AttachToCamera(true);
            mTinyFish.TeleportToToFollowPosition();
            // The tiny fish gets dynamic sorting because it now lives outside the character's
            // hierarchy.
            mTinyFish.gameObject.AddComponent<DynamicLayerSorter>();

            AreaManager.Instance.CurrentAreaSet += HandleCurrentAreaSet;
        }

        /// <summary>
        /// Activating a checkpoint while changing area restores full life.
        /// </summary>
        private void HandleCurrentAreaSet(object sender, AreaManager.CurrentAreaSetEventArgs e)
        {
            if (e.ActivatedCheckpoint)
            {
                RefillAllLife();
            }
        }

        public void OnHeartCollected()
        {
            RefillAllLife();
        }

        /// <summary>
        /// Sets life to the configured starting life, which is the same value used as the maximum.
        /// </summary>
        private void RefillAllLife()
        {
            CurrentLife = Configuration.StartingLife;
        }
			
        protected override IEnumerable<String> GetAnimationTriggers()
        {
            var triggers = Enum.GetValues(typeof(Animations)).Cast<object>().Select(lAnimation => lAnimation.ToString());
            return triggers;
        }

        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
        }
			
        /// <summary>
        /// The rod is reparented under the body, so it moves with the body during the death
        /// animation.
        /// </summary>
        protected override void OnDeath()
        {
            base.OnDeath();
            SoundManager.PlayCharacterDeath(transform.position);
            Animator.SetTrigger (Animations.Death.ToString());
            _fishingRod.transform.parent = _body;
        }

        /// <summary>
        /// Runs even when internal updates are off, for example while the on-screen controller is
        /// hidden. Releasing AIM on joystick or mouse, or centring a custom controller's fishing
        /// stick, still ends aiming so it does not stay active.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (!CanUpdateInternally)
            {
                if (mRewiredController.HasJoystickAssigned || mRewiredController.HasMouseAssigned)
                {
                    if (ControllerManager.TestCommandUp("AIM") && IsAimingFishRod)
                    {
                        _fishingRod.EndAiming();
                    }
                }
                else if (mRewiredController.HasCustomControllerAssigned)
                {
                    Vector2 offset = mFishingJoystickOwnerController.FishingJoystickOffset;
                    bool emptyOffset = offset.IsEmpty();
                    if (emptyOffset && IsAimingFishRod)
                    {
                        _fishingRod.EndAiming();
                    }
                }
            }
        }

        /// <summary>
        /// Processing order each frame: walking, an area-transition test while moving, aiming and
        /// casting for whichever input is assigned, attack, then walking particles. Everything
        /// except the particles is skipped during an area transition.
        /// </summary>
        protected sealed override void InternalUpdate()
        {
            bool isStopped = Velocity.IsStoppedOnlyXAndZ();
            if (!mIsTransitioningBetweenAreas)
            {
                //  Walk with mouse/keyboard/joystick

                Vector3? walkMovementDirection = null;
                Vector2 walkOffset = mWalkJoystickOwnerController.WalkJoystickOffset;
                if (mRewiredController.HasJoystickAssigned)
                {
                    // With a joystick, stick offsets inside 0.0150 * 1.5 = 0.0225 are treated as
                    // zero.
                    const float DEADZONE_VALUE = 0.0150f;
                    walkOffset = walkOffset.ClampDeadzone(DEADZONE_VALUE * 1.5f);
                }
                // The camera lead direction follows the walk stick even when fishing blocks
                // movement.
                mWalkNormalizedDirectionForCamera = new Vector3(walkOffset.x, 0f, walkOffset.y).NormalizedIgnoringY();
                // Walking input turns the character and picks a run direction only when the offset
                // is non-zero, the rod is not casting, and the Apple TV aiming check is false.
                if (!walkOffset.IsEmpty() && !mRewiredController.IsAppleTVAiming() && !_fishingRod.IsFishing)
                {
                    LookingAngleInRadians = Mathf.Atan2(walkOffset.y, walkOffset.x);
                    walkMovementDirection = new Vector3(walkOffset.x, 0f, walkOffset.y).NormalizedIgnoringY();
                }
                // With no input the runner only starts braking when still moving. With input, it
                // runs unless the rod is fishing or slashing.
                if (!walkMovementDirection.HasValue)
                {
                    if (!isStopped)
                    {
                        mRunner.BeginBreaking();
                    }
                }
                else if (!_fishingRod.IsFishing && !_fishingRod.Slasher.IsSlashing)
                {
                    mRunner.Run(walkMovementDirection.Value);
                }

                if (!isStopped)
                {
                    TestAreaTransition();
                }

                // Fish with mouse/keyboard/joystick
                if (mRewiredController.HasJoystickAssigned)
                {
                    Vector2 fishingOffset = mFishingJoystickOwnerController.FishingJoystickOffset;
                    const float DEADZONE_VALUE = 0.0150f;
                    bool isFishingOffsetEmpty = fishingOffset.IsAxisEmpty(DEADZONE_VALUE*1.5f);
                    // While aiming, this aims along the fishing stick, unless the stick is inside
                    // the 0.0225 dead zone. It runs before EndAiming on release, so the cast uses
                    // the final direction, and again at the end of the frame, where
                    // IsAimingFishRod is already false after a release.
                    Action tryUpdateFishingAiming = () =>
                    {
                        if (IsAimingFishRod && !isFishingOffsetEmpty)
                        {
                            LookingAngleInRadians = Mathf.Atan2(fishingOffset.y, fishingOffset.x);
                        }
                    };
                    if (ControllerManager.TestCommandDown("AIM") 
                        && !_fishingRod.IsFishing)
                    {
                        _fishingRod.StartAiming();
                    }
                    else if (ControllerManager.TestCommandUp("AIM") 
                        && IsAimingFishRod)
                    {
                        tryUpdateFishingAiming();
                        _fishingRod.EndAiming();
                        //  Do not fish if I am fishing or if I am slashing
                        if (!_fishingRod.IsFishing && 
                            !_fishingRod.Slasher.IsSlashing)
                        {
                           Fish();
                        }
                    }
                    tryUpdateFishingAiming();
                }
				else if (mRewiredController.HasCustomControllerAssigned)
				{
					Vector2 fishingOffset = mFishingJoystickOwnerController.FishingJoystickOffset;
					bool isFishingOffsetEmpty = fishingOffset.IsEmpty();
					if (!isFishingOffsetEmpty)
					{
						if (!_fishingRod.IsFishing)
						{
							LookingAngleInRadians = Mathf.Atan2(fishingOffset.y, fishingOffset.x);
							UpdateFishingAngleCache();
							mFishingAnglesCache[Time.timeSinceLevelLoad] = LookingAngleInRadians;
							_fishingRod.StartAiming();
						}
					}
					else
					{
						if (_fishingRod.IsAiming)
						{
							_fishingRod.EndAiming ();
							if (!_fishingRod.IsFishing && 
								!_fishingRod.Slasher.IsSlashing)
							{
                                var lookingAngle = GetFishingAngleCachedValue();
                                if (lookingAngle != null)
                                {
                                    LookingAngleInRadians = lookingAngle.Value;
                                }
                                Fish();
                            }
                            mFishingAnglesCache.Clear();
						}
					}
				}
                else if (mRewiredController.HasMouseAssigned)
                {
                    // The mouse always sets the looking angle, measured from the character's
                    // position raised on Z by the rod's caster offset to the mouse's world point.
                    Vector2 mousePosition = Input.mousePosition;
                    Vector3 worldMousePosition = GameCamera.Instance.ScreenToWorldPoint(mousePosition);
                    Vector3 caster = Position;
                    caster.z += _fishingRod.FishingCasterYPosition;
                    LookingAngleInRadians = caster.AngleBetweenInRadians(worldMousePosition);
                    if (ControllerManager.TestCommandDown("AIM") 
                        && !_fishingRod.IsFishing)
                    {
                        _fishingRod.StartAiming();
                    }
                    else if (ControllerManager.TestCommandUp("AIM") 
                        && IsAimingFishRod)
                    {
                        _fishingRod.EndAiming();
                        //  Do not fish if I am fishing or if I am slashing
                        if (!_fishingRod.IsFishing && 
                            !_fishingRod.Slasher.IsSlashing)
                        {
                            Fish();
                        }
                    }
                }

                // Attacking stops the runner first, and it is ignored while the rod is fishing.
                if (ControllerManager.TestCommandDown("ATTACK") && !_fishingRod.IsFishing)
                {
                    mRunner.Stop();
                    _fishingRod.Attack();
                }
            }

            SetWalkingParticlesEmission(!isStopped);
        }

        /// <summary>
        /// Direction is 1 when the X velocity is near zero or matches the looking side, and -1 when
        /// moving opposite. For example, looking East with velocity.x -3 gives sign -1, so -1, the
        /// backward case. The value keeps its last setting while stopped.
        /// </summary>
        protected override void InternalLateUpdate()
        {
            RefreshAnimatorVelocityParameter();
            if (!Velocity.IsStoppedOnlyXAndZ())
            {
                float sign = Mathf.Sign(Velocity.x);
                Animator.SetInteger(DIRECTION_PARAMETER, 
                    Mathf.Approximately(Velocity.x, 0) || (CurrentLookingDirection == Direction.West && sign == -1) || (CurrentLookingDirection == Direction.East  && sign == 1) ? 1 : -1);
            }
        }

        /// <summary>
        /// Unsubscribes the handlers added in Awake and Start, stops any area-transition animation,
        /// and stops both invulnerability jobs.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _fishingRod.AimingStarted -= OnAimingStarted;
            _fishingRod.AimingEnded -= OnAimingEnded;
            _fishingRod.OnFishingReturning -= OnFishingReturning;
            _fishingRod.OnFishingFinished -= OnFishingFinished;
            _fishingRod.Slasher.PreAttackBegan -= OnPreAttackBegan;
            _fishingRod.Slasher.Finished -= OnFishingRodSlasherFinished;
            _fishingRod.HookCreated -= OnHookCreated;
            OnScreenController.VisibilityChanged -= OnControllerVisibilityChanged;
            peldador.Cydevex.Inventory.InventoryManager.EquipChanged -= OnInventoryManagerEquipChanged;
            AreaManager.Instance.CurrentAreaSet -= HandleCurrentAreaSet;
            if (mAreaTransitionAnimation != null)
                CodeAnimationManager.Instance.StopAndRemoveAnimation(mAreaTransitionAnimation);
            StopInvulnerableSchedule();
            StopInvulnerabilityBlinkingSchedule();
        }

        /// <summary>
        /// Pausing freezes the invulnerability timer and the blinking, so neither runs out while
        /// the game is paused.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (mInvulnerableSchedulePayload != null)
            {
                mInvulnerableSchedulePayload.Paused = pausableBehaviour.IsPaused;
            }
            if (mInvulnerableBlinkingSchedulePayload != null)
            {
                mInvulnerableBlinkingSchedulePayload.Paused = pausableBehaviour.IsPaused;
            }
            base.OnPauseStateChanged(pausableBehaviour);
        }

        /// <summary>
        /// Poison changes the speed cap before listeners hear the new IsPoisoned value.
        /// </summary>
        protected override void OnPoisonStateChanged()
        {
            base.OnPoisonStateChanged();
            UpdateMaximumVelocity();
            EventHandler<MainCharPoisonStatedChangedEventArgs> handler = MainCharPoisonStateChanged;
            if (handler != null)
            {
                handler(this, new MainCharPoisonStatedChangedEventArgs(IsPoisoned));
            }
        }
			
        /// <summary>
        /// Reacts only to changes of ground type between physics steps. Entering slime adds one
        /// lock and leaving it removes one, so standing in slime holds exactly one lock from this
        /// source.
        /// </summary>
        protected override void InternalFixedUpdate()
        {
            GroundType currentGroundType = AreaManager.Instance.GetGroundType(Position);
            if (currentGroundType == GroundType.Slime)
            {
                if (mPreviousGroundType != GroundType.Slime)
                {
                    ApplySlimyGroundPoisonEffect();
                }
            }
            else if (mPreviousGroundType == GroundType.Slime)
            {
                RemoveSlimyGroundPoisonEffect();
            }
            mPreviousGroundType = currentGroundType;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Exactly one of the two face renderers is active at a time.
        /// </summary>
        public void ChangeDisgustingExpressionVisibility(bool visible)
        {
            _disgustingSpriteRenderer.gameObject.SetActive(visible);
            _normalSpriteRenderer.gameObject.SetActive(!visible);
        }

        /// <summary>
        /// These lock methods are public so other sources can add their own locks. Slime effects
        /// stay active until every lock is removed.
        /// </summary>
        public void ApplySlimyGroundPoisonEffect()
        {
            mIsInSlimyGroundSemaphore.AddLock();
        }

        public void RemoveSlimyGroundPoisonEffect()
        {
            mIsInSlimyGroundSemaphore.RemoveLock();
        }

        public void CommemorateLevelEnd()
        {
            Animator.Play(LEVEL_FINISHED_ANIMATION, 0, 0);
            SoundManager.PlayCharacterLevelEndCelebration(transform.position);
            SoundManager.PlayLevelEndJingle();
        }
			
        /// <summary>
        /// Ignored while invulnerable or dead, in which case it returns false. Otherwise it cancels
        /// fishing, stops the runner, applies the base hit, shakes the camera and starts
        /// invulnerability. A CancelCombatHitParticle on the attacker's transform suppresses the
        /// hit spark.
        /// </summary>
        public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride = null, bool applyStun = false, Action<Character> afterKnockbackAction = null)
        {
            bool returnValue = false;
            if (!mIsInvulnerable && !IsDead)
            {
                if (_fishingRod.IsFishing)
                {
                    _fishingRod.CancelFishing ();
                }
                mRunner.Stop ();
                base.OnCharacterHit(referenceTransform, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
                GameCamera.Instance.CameraShaker.Shake (Constants.MINIMUM_SHAKE_MOVE_TAKING_DMG, Constants.MAXIMUM_SHAKE_MOVE_TAKING_DMG, Constants.SHAKE_DURATION, Constants.SHAKE_MOVES, false);
                BecameInvulnerable();
                if (referenceTransform.GetComponent<CancelCombatHitParticle>() == null)
                {
                    PlayCombatHitEffect(referenceCollider);
                }
                returnValue = true;
            }
            return returnValue;
        }
			
        /// <summary>
        /// Same gating as OnCharacterHit, but it returns the base trap result, while
        /// invulnerability starts whatever that result is.
        /// </summary>
        public override bool OnTrapHit(Trap trap, Collider referenceCollider)
        {
            if (!mIsInvulnerable && !IsDead)
            {
                if (_fishingRod.IsFishing)
                {
                    _fishingRod.CancelFishing ();
                }
                mRunner.Stop ();
                bool returnValue = base.OnTrapHit(trap, referenceCollider);
                if (trap.GetComponent<CancelCombatHitParticle>() == null)
                {
                    PlayCombatHitEffect(referenceCollider);
                }
                BecameInvulnerable();
                return returnValue;
            }
            return false;
        }

        /// <summary>
        /// Called by animations.
        /// </summary>
        public void OnStepTook ()
        {
            GroundType currentGroundType = AreaManager.Instance.GetGroundType(Position);
            SoundManager.PlayGroundWalk(currentGroundType, IsPoisoned && mCurrentCampaignIndex == 2);
        }
			
        public void OnDeathAnimationFinished()
        {
            // Reloads the current scene by its name.
            LoadingManager.LoadAnotherScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// These four methods swap the body and cape sprites to the matching pose from the equipped
        /// skin receiver.
        /// </summary>
        public void SetIdleParts()
        {
            _bodySpriteRenderer.sprite = mSkinReceiver.BodyIdle;
            _capeSpriteRenderer.sprite = mSkinReceiver.CapeIdle;
        }

        public void SetWalkParts()
        {
            _bodySpriteRenderer.sprite = mSkinReceiver.BodyWalk;
            _capeSpriteRenderer.sprite = mSkinReceiver.CapeWalk;
        }

        public void SetRunParts()
        {
            _bodySpriteRenderer.sprite = mSkinReceiver.BodyRun;
            _capeSpriteRenderer.sprite = mSkinReceiver.CapeRun;
        }

        public void SetRunBackParts()
        {
            _bodySpriteRenderer.sprite = mSkinReceiver.BodyRunBack;
            _capeSpriteRenderer.sprite = mSkinReceiver.CapeRunBack;
        }

        public void OnCollidedWithTinyFishHighlightable(AbstractTinyFishHighlightable highlightable)
        {
            mTinyFish.OnActivatedHighlitghtable(highlightable);
        }

        public void AddSecretAreaTrigger(SecretAreaTrigger trigger)
        {
            mTinyFish.AddSecretAreaTrigger(trigger);
        }

        public void RemoveSecretAreaTrigger(SecretAreaTrigger trigger)
        {
            mTinyFish.RemoveSecretAreaTrigger(trigger);
        }

        /// <summary>
        /// Orbs without an AbstractTinyFishHighlightable component are ignored.
        /// </summary>
        public void OnEnergyTurretSummonedOrb(Projectiles.CydevexBossPingPongProjectile orb)
        {
            AbstractTinyFishHighlightable highlightable = orb.GetComponent<AbstractTinyFishHighlightable>();
            if (highlightable != null)
            {
                mTinyFish.OnActivatedHighlitghtable(highlightable);
            }
        }
        #endregion

		#region ICameraFollowable implementation

		Vector3 ICameraFollowable.Position
		{
			get
			{
				return Position;
			}
		}

		/// <summary>
		/// Setting the angle also points the rod and updates CurrentLookingDirection from a two-way
		/// mapping of the angle. Values come from Atan2, so they lie in -π to π.
		/// </summary>
		public float LookingAngleInRadians
		{
			get { return _mLookingAngleInRadians; }
			private set
			{
				_mLookingAngleInRadians = value;
				_fishingRod.PointingAngleInRadians = value;
				CurrentLookingDirection = value.GetDirectionFromAngleFor2Directions();
			}
		}

		/// <summary>
		/// While aiming, the camera leads along the aim angle; otherwise it leads along the walk
		/// stick direction, which is zero when the stick is idle.
		/// </summary>
		public Vector3 NormalizedOffset
		{
			get
			{
                if (IsAimingFishRod)
                {
                    return LookingAngleInRadians.Build3DDirection();
                }
                return mWalkNormalizedDirectionForCamera;
			}
		}

		public float OffsetVelocity
		{
			get
			{
                if (IsAimingFishRod)
                {
                    return CAMERA_OFFSET_VELOCITY_WHEN_AIMING;
                }
				return CAMERA_OFFSET_VELOCITY;
			}
		}

		public float Offset
		{
			get
			{
				return CAMERA_OFFSET;
			}
		}

		public float? FollowTime
		{
			get
			{
			    return IsAimingFishRod 
			        ? (float?) CAMERA_FOLLOW_TIME_WHEN_AIMING : CAMERA_FOLLOW_TIME;
			}
		}

        #endregion

        /// <summary>
        /// True while any slimy-ground lock is held, whichever source added it.
        /// </summary>
        public bool IsInSlimyGround
        {
            get { return mIsInSlimyGroundSemaphore.IsLocked; }
        }
    }
}
