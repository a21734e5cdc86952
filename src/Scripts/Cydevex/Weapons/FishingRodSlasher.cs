/*
 * Drives a fishing rod's melee swing. Attack poses the rod, turns collision off and schedules
 * MakeSlash after a short wind-up. MakeSlash turns collision on and may spawn a shockwave
 * SlashEffect, and Update then sweeps the rod along an arc until Finish. Hits come from the rod's
 * own trigger and collision callbacks or from the shockwave's callbacks, and they all share one
 * per-attack set of hit objects, so each object is processed at most once per swing. Configure
 * must run before Attack, because damage, effects and sprites come from the owner's configuration
 * and skin receiver.
 */
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Characters.Bosses;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.Configurations.FishingRod;
using peldador.Cydevex.Inventory;
using peldador.Cydevex.Inventory.Skins.FishingRod;
using peldador.Cydevex.Particles;
using peldador.Utils;
using peldador.Utils.Pause;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex.Weapons
{
    [RequireComponent(typeof(PausableBehaviour))]
    public class FishingRodSlasher : FishingRodPart
    {
        /// <summary>
        /// Total arc swept during the attack phase, 2π/3 (120 degrees). Attack centres it on the
        /// aimed angle, so the swing spans 60 degrees on either side.
        /// </summary>
        private const float TRAVEL_ANGLE_IN_RADIANS = 2.0943951023931954923084289221863f;
        /// <summary>
        /// Duration of the sweep. Update divides elapsed time by it to get the curve input, and a
        /// successful hit also uses it as the camera shake length.
        /// </summary>
        private const float SLASH_ANIMATION_TIME_IN_SECONDS = 0.3F;
        private const float PRE_ATTACK_TIME_IN_SECONDS = 0.1F;
        /// <summary>
        /// π/6 (30 degrees) of extra wind-up beyond the arc start, used only for the pose shown
        /// during the pre-attack phase.
        /// </summary>
        private const float PRE_ATTACK_ANGLE_OFFSET_IN_RADIANS = 0.52359877559829887307710723054658F;
        /// <summary>
        /// Radii of the ellipse the rod moves on around the owner. The direction's x is scaled by
        /// the x value into local x, and its z by the z value into local y.
        /// </summary>
        private static readonly Vector3 ELIPTIC_PATH_INSIDE_PLAYER = new Vector3(20, 0, 25);
        /// <summary>
        /// Raised at the end of Attack with the wind-up duration, after the pre-attack pose and the
        /// timer are already set.
        /// </summary>
        public event FishingRodSlasherPreAttackBeganHandler PreAttackBegan;

        private int FishingRodDamage
        {
            get
            {
                return FishingRodConfiguration.Damage;
            }
        }

        /// <summary>
        /// Setting this moves and rotates the transform at once, so the angle is both the sweep
        /// state and the visible pose; local z is kept as it is.
        /// </summary>
        private float PointingAngleInRadians
        {
            get
            {
                return _mPointingAngleInRadians;
            }
            set
            {
                _mPointingAngleInRadians = value;
                float pointingAngleInRadians = value.NormalizeAngleInRadians();
                Vector3 direction = VectorExtensions.Build3DDirection(value);

                this.transform.localPosition = new Vector3(
                    direction.x * ELIPTIC_PATH_INSIDE_PLAYER.x, 
                    direction.z * ELIPTIC_PATH_INSIDE_PLAYER.z, 
                    this.transform.localPosition.z);
                // Only the z rotation changes: -90 degrees plus the compensated angle converted to
                // degrees.
                this.transform.localEulerAngles = new Vector3(
                    this.transform.localEulerAngles.x,
                    this.transform.localEulerAngles.y,
                    -90f + value.CompensateOrtographicAngle() * Mathf.Rad2Deg);
            }
        }

        [SerializeField]
        private CustomCurve _slashingCurve;
        [SerializeField]
        private BoxCollider _sceneCollider;
        [SerializeField]
        private Transform _slashExitPoint;
        [SerializeField]
        private Transform _slashTrailExitPoint;
        /// <summary>
        /// Objects already handled in the current attack. HashSet.Add returning false is what
        /// filters out repeat contacts, and Attack clears the set.
        /// </summary>
        private HashSet<GameObject> mGameObjectsHit = new HashSet<GameObject>();
        /// <summary>
        /// Characters that take no damage from this rod. The set is cleared at the start of every
        /// Attack, so an exception must be added after Attack to apply to that swing.
        /// </summary>
        private HashSet<Character> mCharactersExceptions = new HashSet<Character>();
        /// <summary>
        /// Colliders the scene collider is told to ignore each time MakeSlash runs. They persist
        /// across attacks.
        /// </summary>
        private HashSet<Collider> mIgnoredSceneColliders = new HashSet<Collider>();
        private SpriteRenderer mSpriteRenderer;
        private PausableBehaviour mPausableBehaviour;
        private float mStartingAngleInRadians;
        private float mDestinationAngleInRadians;
        private float mCurrentTime;
        /// <summary>
        /// Either +1 or -1. The sweep subtracts the travelled angle times this value, so it decides
        /// which way the arc runs and which skin sprite is shown.
        /// </summary>
        private int mSlashingDirection;
        /// <summary>
        /// Pending wind-up timer that will call MakeSlash. It is kept so that a new Attack, a pause
        /// change or destruction can stop or pause it.
        /// </summary>
        private SchedulePayload mPreAttackSchedule;
        private float _mPointingAngleInRadians;
        private bool mIsStopped;
        private Character mOwner;
        private CameraShaker mCameraShaker;
        private AttackPhase mCurrentPhase;
        private ColliderProjector mColliderProjector;
        private FishingRodSkinReceiver mSkinReceiver;
        private IFishingRodOwnerConfiguration mFishingRodOwnerConfiguration;
        private bool _mIsSlashing;

        private BoxCollider SceneCollider
        {
            get
            {
                return _sceneCollider;
            }
        }

        public bool IsSlashing
        {
            get
            {
                return _mIsSlashing;
            }
        }

        /// <summary>
        /// Reads through the owner configuration stored by Configure. Before Configure that
        /// reference is null, so any access throws.
        /// </summary>
        public FishingRodConfiguration FishingRodConfiguration
        {
            get
            {
                return mFishingRodOwnerConfiguration.FishingRodConfiguration;
            }
        }
        
        void Awake()
        {
            mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
            mPausableBehaviour = GetComponent<PausableBehaviour>();

            // Pausing the behaviour also pauses a pending wind-up timer, so MakeSlash cannot fire
            // while paused.
            mPausableBehaviour.PauseStateChanged += OnPauseStateChanged;

            mCameraShaker = FindObjectOfType<CameraShaker>();
            mColliderProjector = GetComponent<ColliderProjector>();
        }

        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if(mPreAttackSchedule != null)
            {
                mPreAttackSchedule.Paused = pausableBehaviour.IsPaused;
            }
        }

        /// <summary>
        /// Sets the projected collider and the scene collider to the same value in one step.
        /// </summary>
        private void SetCollision(bool enabled)
        {
            mColliderProjector.CreatedCollider.enabled = SceneCollider.enabled = enabled;
        }

        void Update()
        {
            // The sweep only advances in the attack phase. During wind-up the rod holds the pose
            // set by Attack.
            if (!mPausableBehaviour.IsPaused && _mIsSlashing && mCurrentPhase == AttackPhase.Attack)
            {
                // The curve is sampled with the time from before this frame's delta is added.
                // Example with direction 1 and aim 0: the start is 60 degrees, so curve progress
                // 0.5 puts the rod at 60 - 60 = 0 degrees, and progress 1 puts it at -60.
                float normalizedTime = mCurrentTime / SLASH_ANIMATION_TIME_IN_SECONDS;
                float progressionSpaced = _slashingCurve.GetSpace(normalizedTime);
                float angle = TRAVEL_ANGLE_IN_RADIANS * progressionSpaced;
                PointingAngleInRadians = mStartingAngleInRadians - angle * mSlashingDirection;
                mCurrentTime += Time.deltaTime;
                // Reaching the duration ends the swing as not canceled; the rod stays at the last
                // sampled angle.
                if (mCurrentTime >= SLASH_ANIMATION_TIME_IN_SECONDS)
                {
                    Finish(false);
                }
            }
        }

        /// <summary>
        /// A physical collision with any new object ends the swing as canceled before the hit is
        /// passed to a SlashReceiver, so the rod stops on the first solid thing it meets.
        /// </summary>
        void OnCollisionEnter(Collision collision)
        {
            if (mGameObjectsHit.Add(collision.gameObject))
            {
                Finish(true);
                EvaluateSlashReceiverOnCollisionEnter(collision);
            }
        }

        /// <summary>
        /// Collision callback from the shockwave effect. Unlike the rod's own collision, it does
        /// not end the swing.
        /// </summary>
        void OnCollisionEnterSlash(Collision collision, SlashEffect slashEffect)
        {
            if (mGameObjectsHit.Add(collision.gameObject))
            {
                EvaluateSlashReceiverOnCollisionEnter(collision);
            }
        }

        /// <summary>
        /// Looks for a SlashReceiver on the hit object or its children, then on its parents, and
        /// passes the rod damage to the first one found. Objects with none are ignored.
        /// </summary>
        private void EvaluateSlashReceiverOnCollisionEnter(Collision collision)
        {
            SlashReceiver slashReceiver;
            slashReceiver = collision.gameObject.GetComponentInChildren<SlashReceiver>();
            if (slashReceiver == null)
            {
                slashReceiver = collision.gameObject.GetComponentInParent<SlashReceiver>();
            }
            if (slashReceiver != null)
            {
                slashReceiver.OnReceiveWithOnCollisionEnter(collision, FishingRodDamage);
            }
        }

        /// <summary>
        /// Shared trigger handler for the rod and the shockwave. slashingColliderToUse serves as
        /// the knockback source and for the hit-point estimate. Objects with a ColliderContainer
        /// are treated as characters; anything else goes to a SlashReceiver.
        /// </summary>
        private void _OnTriggerEnter(Collider other, Collider slashingColliderToUse)
        {
            if (mGameObjectsHit.Add(other.gameObject))
            {
                ColliderContainer otherColliderContainer = other.GetComponent<ColliderContainer>();
                if (otherColliderContainer != null)
                {
                    Character targetCharacter = otherColliderContainer.Owner;

                    Action<Character> onKnockedBackCallback = null;
                    // Bosses never get the stun callback or the poison effect.
                    bool isBoss = targetCharacter is BaseBoss;
                    if (!isBoss)
                    {
                        StunEffectConfiguration stunEffect = FishingRodConfiguration.GetEffectConfiguration<StunEffectConfiguration>();
                        if (stunEffect != null)
                        {
                            // The stun starts when the knockback lands, not at hit time. The
                            // character is put in Stunned and set back to Idle when the stun ends.
                            onKnockedBackCallback = (knockedBackCharacter) =>
                            {
                                knockedBackCharacter.StateMachine.SetState("Stunned", false);
                                knockedBackCharacter.Stun(stunEffect.Duration, (stunnedCharacter) =>
                                {
                                    stunnedCharacter.StateMachine.SetState("Idle", false);
                                });
                            };
                        }
                    }

                    // Knockback happens only when a stun callback exists, so a hit without a stun
                    // effect, or against a boss, does not knock back.
                    bool mustNotKnockback = onKnockedBackCallback == null;

                    if (!mCharactersExceptions.Contains(targetCharacter))
                    {
                        // Camera shake, sound, particle and poison run only when OnCharacterHit
                        // reports the hit as taken.
                        if (targetCharacter.OnCharacterHit(mOwner.transform, slashingColliderToUse, FishingRodDamage, null, mustNotKnockback, onKnockedBackCallback))
                        {
                            mCameraShaker.Shake(Constants.MINIMUM_SHAKE_MOVE, Constants.MAXIMUM_SHAKE_MOVE, SLASH_ANIMATION_TIME_IN_SECONDS, Constants.SHAKE_MOVES);

                            SoundManager.PlayAttackHit();

                            if (targetCharacter.GetComponent<CancelCombatHitParticle>() == null)
                            {
                                // The particle position is estimated from the target's scene
                                // collider against the slashing collider. It is skipped for
                                // targets that carry CancelCombatHitParticle.
                                Vector3 approximatedPosition = targetCharacter.SceneColliderContainer.Collider.GetCollisionPoint(slashingColliderToUse);
                                CombatHitMaker.Create(approximatedPosition);
                            }

                            if (!isBoss)
                            {
                                PoisonEffectConfiguration poisonEffect = FishingRodConfiguration.GetEffectConfiguration<PoisonEffectConfiguration>();
                                if (poisonEffect != null)
                                {
                                    targetCharacter.ApplyTemporaryPoisonEffect(
                                        poisonEffect.Duration,
                                        SingleChannelForceComponent.B
                                    );
                                }
                            }
                        }
                    }
                }
                else
                {
                    EvaluateSlashReceiverOnTriggerEnter(other);
                }
            }
        }

        void OnTriggerEnter(Collider other)
        {
            _OnTriggerEnter(other, SceneCollider);
        }

        void OnTriggerEnterSlash(Collider other, SlashEffect slashEffect)
        {
            _OnTriggerEnter(other, slashEffect.SceneCollider);
        }

        private void EvaluateSlashReceiverOnTriggerEnter(Collider other)
        {
            SlashReceiver slashReceiver;
            slashReceiver = other.gameObject.GetComponentInChildren<SlashReceiver>();
            if (slashReceiver == null)
            {
                slashReceiver = other.gameObject.GetComponentInParent<SlashReceiver>();
            }
            if (slashReceiver != null)
            {
                slashReceiver.OnReceiveWithOnTriggerEnter(other, FishingRodDamage);
            }
        }

        /// <summary>
        /// Clearing the flag stops Update from moving the rod any further.
        /// </summary>
        protected override void Finish(bool canceled)
        {
            _mIsSlashing = false;
            base.Finish(canceled);
        }

        public void AddIgnoredSceneCollider(Collider collider)
        {
            mIgnoredSceneColliders.Add(collider);
        }

        public void RemoveIgnoredSceneCollider(Collider collider)
        {
            mIgnoredSceneColliders.Remove(collider);
        }

        public void AddException(Character character)
        {
            mCharactersExceptions.Add(character);
        }

        /// <summary>
        /// Must run before Attack. The cast throws InvalidCastException if the owner type's
        /// configuration does not implement IFishingRodOwnerConfiguration.
        /// </summary>
        public void Configure(
            Character owner, 
            FishingRodSkinReceiver skinReceiver)
        {
            mOwner = owner;
            CharacterConfiguration configuration = CharactersConfigurations.GetCharacterConfiguration<CharacterConfiguration>(
                owner.GetType()
            );

            mFishingRodOwnerConfiguration = (IFishingRodOwnerConfiguration)configuration;
            mSkinReceiver = skinReceiver;
        }

        public void Attack(float pointingAngleInRadians)
        {
            // Collision stays off for the whole wind-up, so nothing can be hit before MakeSlash.
            SetCollision(false);

            _slashingCurve.Initialize();

            _mIsSlashing = true;
            mCurrentPhase = AttackPhase.PreAttack;
            float inRadians = pointingAngleInRadians.NormalizeAngleInRadians();
            // Aims strictly between π/2 and 3π/2 swing with direction -1; all other aims,
            // including exactly π/2 and 3π/2, use +1. Example: aim 0 gives a start of 60 degrees
            // and a wind-up pose of 90. Aim π gives a start of 120 degrees, a pose of 90, and a
            // sweep up to 240.
            if(inRadians > Mathf.PI / 2 && inRadians < Mathf.PI * (3F / 2F))
            {
                mSlashingDirection = -1;
            }
            else
            {
                mSlashingDirection = 1;
            }

            mStartingAngleInRadians = pointingAngleInRadians + (TRAVEL_ANGLE_IN_RADIANS / 2F) * mSlashingDirection;
            PointingAngleInRadians = mStartingAngleInRadians + PRE_ATTACK_ANGLE_OFFSET_IN_RADIANS * mSlashingDirection;

            mSpriteRenderer.sprite = mSlashingDirection == 1 ?
                mSkinReceiver.RightSprite :
                mSkinReceiver.LeftSprite;

            // Per-attack state is reset here, so exceptions and hit records from the previous
            // swing do not carry over.
            mCharactersExceptions.Clear();
            mGameObjectsHit.Clear();

            SoundManager.PlayAttackShout();

            // Stopping the old timer keeps a quick second Attack from also firing the previous
            // swing's MakeSlash.
            if (mPreAttackSchedule != null)
            {
                mPreAttackSchedule.Stop();
            }
            // The closure captures the raw aim angle, which MakeSlash needs to point the
            // shockwave.
            mPreAttackSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                MakeSlash(pointingAngleInRadians);
            }, 1, PRE_ATTACK_TIME_IN_SECONDS);

            if(PreAttackBegan != null)
            {
                PreAttackBegan(this, PRE_ATTACK_TIME_IN_SECONDS);
            }
        }

        void MakeSlash(float pointingAngleInRadians)
        {
            // Collision is switched on and the ignore pairs are applied before the phase flips to
            // Attack.
            SetCollision(true);
            foreach (Collider ignoredCollider in mIgnoredSceneColliders)
            {
                Physics.IgnoreCollision(SceneCollider, ignoredCollider);
            }

            mCurrentPhase = AttackPhase.Attack;

            ShockwaveEffectConfiguration shockwaveEffect = FishingRodConfiguration.GetEffectConfiguration<ShockwaveEffectConfiguration>();
            if (shockwaveEffect != null)
            {
                // Resetting the point angle to become more precise
                PointingAngleInRadians = pointingAngleInRadians;

                // The shockwave's skin comes from the inventory's selected skin, not from
                // mSkinReceiver.
                FishingRodSkins selectedFishingRodSkin = InventoryManager.Datasource.SelectedFishingRodSkin;

                SlashEffect.Create(
                    _slashExitPoint.position,
                    pointingAngleInRadians,
                    SLASH_ANIMATION_TIME_IN_SECONDS,
                    shockwaveEffect.SlashDistance,
                    selectedFishingRodSkin,
                    OnTriggerEnterSlash,
                    OnCollisionEnterSlash
                ).Run();
            }

            // Once any effect is spawned, the rod goes back to the arc start and the timer resets,
            // so the next Update begins the sweep from time zero.
            PointingAngleInRadians = mStartingAngleInRadians;
            mCurrentTime = 0;

            SoundManager.PlayAttackSwing();
        }

        /// <summary>
        /// Stops a pending wind-up so MakeSlash does not run after this object is destroyed.
        /// </summary>
        void OnDestroy()
        {
            if(mPreAttackSchedule != null)
            {
                mPreAttackSchedule.Stop();
            }
        }

        enum AttackPhase
        {
            PreAttack,
            Attack
        }

        public delegate void FishingRodSlasherPreAttackBeganHandler(FishingRodSlasher slasher, float preAttackDuration);
    }
}
