/*
 * Runs a boss fight as a loop of string-named states: EvaluateNextAttack picks a mode from where
 * the player stands (island anchors lead to ranged shots, the main land to charge or melee, or
 * sometimes an area jump). While "Aggressive", InternalFixedUpdate walks toward a follow target
 * and InternalUpdate tests ranges. RunPreAttackAndPlayAttackAnimation then parks the boss in
 * "Idle" and, after a pre-delay, enters "Attacking", whose state change fires the matching
 * animator trigger. Animation events drive each attack's phases, and the ending events call
 * OnAttackEnded, which waits a post-delay before evaluating again. CurrentAttack, the
 * consecutive-attack counters and the two schedule payloads are shared across this cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.VelocityProviders;
using peldador.Cydevex.Projectiles;
using peldador.Utils;
using peldador.Utils.Pause;
using System;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Objects;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Traps;

namespace peldador.Cydevex.Characters.Bosses {
    public class BlowfishBoss : BaseBoss {
        #region Types and Constants
        /// <summary>
        /// Member names are passed through ToString() as animator state and trigger names, so each
        /// must match an animator parameter; GetAnimationTriggers reports every member.
        /// </summary>
        private enum Animations { Idle, Walk, MeleeAttack, AreaAttackBegin, AreaAttackHit, ChargeAttackBegin, ChargeAttackHit, ProjectilesShoot, Dying }
        /// <summary>
        /// Selects which range test InternalUpdate runs while "Aggressive".
        /// SetChargedOrMeleeAttackMode and SetRangedAttackMode set it.
        /// </summary>
        private enum DistanceCheckType { MeleeOrCharged, Projectile }
        /// <summary>
        /// Starts as MainLand in Awake and changes only when an anchor's Used event reports a
        /// crossing to the other side.
        /// </summary>
        private enum PlayerLocation { MainLand, Island }

        private const float HEAVY_MASS = Mathf.Infinity;
        private static readonly Vector3 FOOTPRINTS_ROTATION = new Vector3(275f, 0f, 0f);
        private static readonly Vector3 FOOTPRINTS_POSITION = new Vector3(0, 4, 0.3f);
		#endregion
		
		#region Private Fields
        /// <summary>
        /// Evaluated every physics step while "Aggressive". It is assigned only through
        /// FollowPosition, which also enters that state, so it is set before the first step that
        /// reads it.
        /// </summary>
        private Func<Vector3> mFollowPositionRetriever;
        /// <summary>
        /// Each holds the most recent delayed callback of its kind, so pause changes can be
        /// mirrored onto it and it can be stopped on death or destroy.
        /// </summary>
        private SchedulePayload mPreDelaySchedulePayload, mPosDelaySchedulePayload;
        private DistanceCheckType mCurrentDistanceCheckType;
        private BlowfishBossConfiguration mConfiguration;
        private BlowfishBossConfiguration.MeleeAttackConfiguration mMeleeAttackConfiguration;
        private BlowfishBossConfiguration.AreaAttackConfiguration mAreaAttackConfiguration;
        private BlowfishBossConfiguration.ChargedAttackConfiguration mChargedAttackConfiguration;
        private BlowfishBossConfiguration.RangedAttackConfiguration mRangedAttackConfiguration;
        private BlowfishBossShockwave mShockwave;
        private Vector3 mSceneColliderSize;
        private ParticleSystem mWalkingEffect, mRunningEffect, mFootstepsEffect;
        /// <summary>
        /// Raising one counter resets the other, and area or ranged attacks clear both. Each is
        /// compared with its configured maximum to force a switch between melee and charge.
        /// </summary>
        private int mCurrentNumberOfConsecutiveMeleeAttacks, mCurrentNumberOfConsecutiveChargeAttacks;
        /// <summary>
        /// Set when charge preparation begins and cleared at the charge's configured key time.
        /// InternalLateUpdate reads it to drive the running dust and the footprints.
        /// </summary>
        private bool mCanShowChargeSmoke;
        /// <summary>
        /// Written by OnSetChargeTargetPosition and read by OnEndChargePreparation, so the animator
        /// must fire the first event before the second.
        /// </summary>
        private Vector3 mClampedChargeFinalPosition;
        #endregion
        #region Fields for Unity
        /// <summary>
        /// Using any of these anchors moves the tracked player location to Island, which switches
        /// the boss to ranged attacks.
        /// </summary>
        [SerializeField]
        private Anchor[] _islandsAnchors;
        [SerializeField]
        private Anchor[] _mainLandAnchors;
        [SerializeField]
        private Transform _projectileExit;
        [SerializeField]
        private Transform _areaAttackTarget;
        [SerializeField]
        private BoxCollider _weaponCollider;
        [SerializeField]
        private BoxCollider _chargeCollider;
        [SerializeField]
        private Transform _startPointWeapon;
        [SerializeField]
        private Transform _centerPointWeapon;
        [SerializeField]
        private Transform _endPointWeapon;
        /// <summary>
        /// The four limit transforms bound the arena rectangle that ClampFinalPosition keeps the
        /// boss inside, on x and z.
        /// </summary>
        [SerializeField]
        private Transform _xLeftLimit;
        [SerializeField]
        private Transform _xRightLimit;
        [SerializeField]
        private Transform _zLowerLimit;
        [SerializeField]
        private Transform _zUpperLimit;
        /// <summary>
        /// Shapes the boss's speed over the charge duration. It is handed to the velocity provider
        /// built in OnEndChargePreparation.
        /// </summary>
        [SerializeField]
        private CustomCurve _chargeCurve;
        [SerializeField]
        private Transform _morningStarHitParticleExit;
        [SerializeField]
        private Transform _piecesExplodingParticleExit;
        /// <summary>
        /// Indexed 0 to 5 by OnPreExplosion1 to OnPreExplosion6, so it needs at least six entries.
        /// </summary>
        [SerializeField]
        private Transform[] _preExplosionParticleExits;
        #endregion
        #region Private Properties
        /// <summary>
        /// Fetched on first access and cached. Awake reads it, so the lookup happens when the
        /// object wakes.
        /// </summary>
        private BlowfishBossConfiguration Configuration {
            get {
                if(mConfiguration == null) {
                    mConfiguration = CharactersConfigurations.GetBossConfiguration<BlowfishBossConfiguration>(GetType());
                }
                return mConfiguration;
            }
        }
        /// <summary>
        /// This getter and the three below cache their attack's section of the configuration after
        /// the first call, keyed by attack type.
        /// </summary>
        private BlowfishBossConfiguration.MeleeAttackConfiguration MeleeAttackConfiguration {
            get {
                if(mMeleeAttackConfiguration == null) {
                    mMeleeAttackConfiguration = GetAttackConfiguration<BlowfishBossConfiguration.MeleeAttackConfiguration>(BlowfishBossAttackType.Melee);
                }
                return mMeleeAttackConfiguration;
            }
        }
        private BlowfishBossConfiguration.AreaAttackConfiguration AreaAttackConfiguration {
            get {
                if(mAreaAttackConfiguration == null) {
                    mAreaAttackConfiguration = GetAttackConfiguration<BlowfishBossConfiguration.AreaAttackConfiguration>(BlowfishBossAttackType.Area);
                }
                return mAreaAttackConfiguration;
            }
        }
        private BlowfishBossConfiguration.ChargedAttackConfiguration ChargedAttackConfiguration {
            get {
                if(mChargedAttackConfiguration == null) {
                    mChargedAttackConfiguration = GetAttackConfiguration<BlowfishBossConfiguration.ChargedAttackConfiguration>(BlowfishBossAttackType.Charge);
                }
                return mChargedAttackConfiguration;
            }
        }
        private BlowfishBossConfiguration.RangedAttackConfiguration RangedAttackConfiguration {
            get {
                if(mRangedAttackConfiguration == null) {
                    mRangedAttackConfiguration = GetAttackConfiguration<BlowfishBossConfiguration.RangedAttackConfiguration>(BlowfishBossAttackType.Ranged);
                }
                return mRangedAttackConfiguration;
            }
        }
        private PlayerLocation CurrentPlayerLocation { get; set; }
        /// <summary>
        /// Null until the first attack is chosen. EvaluateNextAttack treats null as "no area attack
        /// yet", and OnAttackEnded reads .Value, relying on an attack having been set before
        /// "Attacking" was entered.
        /// </summary>
        private BlowfishBossAttackType? CurrentAttack { get; set; }
        #endregion
		
		#region Protected Properties
        protected override Achievements BeatAchievement {
            get {
                return Achievements.Achievement01;
            }
        }

        protected override Achievements BeatPrimaryEquipmentAchievement {
            get {
                return Achievements.Achievement04;
            }
        }
		#endregion
		
		#region Public Properties
        public Transform AreaAttackTarget {
            get {
                return _areaAttackTarget;
            }
        }
        public Transform XLeftLimit {
            get {
                return _xLeftLimit;
            }
        }
        public Transform XRightLimit {
            get {
                return _xRightLimit;
            }
        }
        public Transform ZLowerLimit {
            get {
                return _zLowerLimit;
            }
        }
        public Transform ZUpperLimit {
            get {
                return _zUpperLimit;
            }
        }
        /// <summary>
        /// With a maximum of 3, the third consecutive melee brings the counter to 3 and makes this
        /// true, which forces a charge on the next range check.
        /// </summary>
        public bool UsedAllConsecutiveMeleeAttacks {
            get {
                return mCurrentNumberOfConsecutiveMeleeAttacks >= Configuration.MaximumNumberOfConsecutiveMeleeAttacks;
            }
        }
        public bool UsedAllConsecutiveChargeAttacks {
            get {
                return mCurrentNumberOfConsecutiveChargeAttacks >= Configuration.MaximumNumberOfConsecutiveChargeAttacks;
            }
        }
		
		#endregion
		
		#region Unity Calls

        /// <summary>
        /// Resizes the weapon collider from configuration, wires and hides the shockwave, caches
        /// the scene collider size for clamping, and turns off the charge and weapon colliders
        /// until attacks enable them.
        /// </summary>
        protected override void Awake() {
			base.Awake();
            Rigidbody.mass = HEAVY_MASS;
            CurrentPlayerLocation = PlayerLocation.MainLand;
            StateMachine.AddState("Aggressive");
            StateMachine.AddState("Attacking");
            // Shifts the weapon collider centre along z by the configured offset and replaces only
            // its z size, leaving x and y as authored.
            _weaponCollider.center = new Vector3(_weaponCollider.center.x, _weaponCollider.center.y, _weaponCollider.center.z + Configuration.WeaponColliderZCenterOffset);
            _weaponCollider.size = new Vector3(_weaponCollider.size.x, _weaponCollider.size.y, Configuration.WeaponColliderZFullSize);
            mShockwave = AreaAttackTarget.GetComponentInChildren<BlowfishBossShockwave>();
            mShockwave.HitMainCharacter += OnShockwaveHitMainCharacter;
            mShockwave.Hide();
            // The bounds are read once here, so ClampFinalPosition keeps using the size the
            // collider had at Awake.
            mSceneColliderSize = SceneColliderContainer.Collider.bounds.size;
            _chargeCollider.enabled = false;
            SetMeleeCollision(false);
            mWalkingEffect = ParticleRetriever.GetParticle(ParticleAlias.WalkingDustBlowfishBoss);
            mRunningEffect = ParticleRetriever.GetParticle(ParticleAlias.RunningDustBlowfishBoss);
            mFootstepsEffect = ParticleRetriever.GetParticle(ParticleAlias.FootprintsBlowfishBoss);
            // Chained assignment parents all three particle systems to the boss, so they travel
            // with it at the local offsets set below.
            mWalkingEffect.transform.parent = mFootstepsEffect.transform.parent = mRunningEffect.transform.parent = transform;
            mWalkingEffect.transform.localPosition = Vector3.zero;
            mRunningEffect.transform.localPosition = Vector3.zero;
            mFootstepsEffect.transform.localPosition = FOOTPRINTS_POSITION;
            mFootstepsEffect.transform.localEulerAngles = FOOTPRINTS_ROTATION;
            // Emission starts off; InternalLateUpdate turns it on and off per frame according to
            // the state.
            mWalkingEffect.SetEmissionEnabled(false);
            mRunningEffect.SetEmissionEnabled(false);
            mFootstepsEffect.SetEmissionEnabled(false);
		}
		/// <summary>
		/// Makes the player's slasher ignore all three boss colliders and subscribes to both anchor
		/// sets. Either array may be null.
		/// </summary>
		protected override void Start() {
			base.Start();
			var slasher = MainCharacter.Instance.FishingRod.Slasher;
            slasher.AddIgnoredSceneCollider(SceneColliderContainer.Collider);
            slasher.AddIgnoredSceneCollider(_chargeCollider);
            slasher.AddIgnoredSceneCollider(_weaponCollider);
            if(_islandsAnchors != null) {
                _islandsAnchors.ForEach(anchor => anchor.Used += OnIslandAnchorUsed);
            }
            if(_mainLandAnchors != null) {
                _mainLandAnchors.ForEach(anchor => anchor.Used += OnMainLandAnchorUsed);
            }
		}
        /// <summary>
        /// Returns false for every trap without touching boss state.
        /// </summary>
        public override bool OnTrapHit(Trap trap, Collider referenceCollider) {
            return false;
        }

        /// <summary>
        /// Builds a Y-flattened direction from the attacker toward the boss and hands it, with the
        /// hit data, to OnHitTook.
        /// </summary>
        public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction) {
            Vector3 direction = Position - referenceTransform.position;
            Vector3 normalizedDirection = direction.NormalizedIgnoringY();
            return OnHitTook(normalizedDirection, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }

		/// <summary>
		/// Plays the idle clip directly instead of through a trigger, then chooses the first attack
		/// mode.
		/// </summary>
		protected override void StartFightInternally() {
			Animator.Play(Animations.Idle.ToString());
            EvaluateNextAttack();
		}

		protected override IEnumerable<string> GetAnimationTriggers() {
			return System.Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(animation => animation.ToString());
		}
        /// <summary>
        /// Converts each state change into an animator trigger. "Attacking" picks a trigger by
        /// CurrentAttack, and state names not listed fire nothing.
        /// </summary>
        protected override void InternalOnStateChanged(StateMachineManager stateMachine) {
            switch(stateMachine.CurrentState.ToString()) {
                case "Idle":
                    Animator.SetTrigger(Animations.Idle.ToString());
                    break;
                case "Attacking":
                    if(CurrentAttack != null) {
                        switch(CurrentAttack) {
                            case BlowfishBossAttackType.Melee:
                                Animator.SetTrigger(Animations.MeleeAttack.ToString());
                            break;
                            case BlowfishBossAttackType.Area:
                                Animator.SetTrigger(Animations.AreaAttackBegin.ToString());
                            break;
                            case BlowfishBossAttackType.Charge:
                                Animator.SetTrigger(Animations.ChargeAttackBegin.ToString());
                            break;
                            case BlowfishBossAttackType.Ranged:
                                Animator.SetTrigger(Animations.ProjectilesShoot.ToString());
                            break;
                        }
                    }
                    break;
                case "Aggressive":
                    Animator.SetTrigger(Animations.Walk.ToString());
                    break;
            case "Dead":
                Animator.SetTrigger(Animations.Dying.ToString());
                break;
            }
        }
        /// <summary>
        /// Keeps the weapon collider on the weapon each frame: x and y follow the centre point
        /// while z is kept, and the z rotation comes from the start-to-end vector's angle in the XY
        /// plane, converted from radians with 90 degrees added.
        /// </summary>
        protected override void InternalUpdate() {
            var dif = _endPointWeapon.position - _startPointWeapon.position;
            var rad = ((Vector2)dif).GetAngle();
            _weaponCollider.transform.position = new Vector3(_centerPointWeapon.position.x, _centerPointWeapon.position.y, _weaponCollider.transform.position.z);
            _weaponCollider.transform.eulerAngles = new Vector3(_weaponCollider.transform.eulerAngles.x, _weaponCollider.transform.eulerAngles.y, rad * Mathf.Rad2Deg + 90f);

            var state = StateMachine.CurrentState;
            if(state.Equals("Aggressive")) {
                if(mCurrentDistanceCheckType == DistanceCheckType.MeleeOrCharged) {
                    var differenceVector = GetDifferenceVectorToMainCharacter();
                    var meleeAttackConfig = MeleeAttackConfiguration;
                    var dx = Mathf.Abs(differenceVector.x);
                    var dz = Mathf.Abs(differenceVector.z);
                    var magnitude = differenceVector.magnitude;
                    // Charge wins when melee is exhausted, or when charge is still allowed, the
                    // distance lies within [MinRange, MaxRange] and the offset is mostly along z.
                    // For example, with a difference of (2,0,6), a magnitude near 6.32 and a range
                    // of 4 to 10, dz 6 is at least dx 2, so the boss charges.
                    if(UsedAllConsecutiveMeleeAttacks || (!UsedAllConsecutiveChargeAttacks && magnitude >= ChargedAttackConfiguration.MinRange && magnitude <= ChargedAttackConfiguration.MaxRange && dz >= dx)) {
                        CurrentLookingDirection = differenceVector.GetDirectionFromOffset();
                        RunPreAttackAndPlayAttackAnimation(BlowfishBossAttackType.Charge);
                    } else if(!UsedAllConsecutiveMeleeAttacks && dx <= meleeAttackConfig.RangeX && dz <= meleeAttackConfig.RangeZ) {
                        CurrentLookingDirection = differenceVector.GetDirectionFromOffset();
                        RunPreAttackAndPlayAttackAnimation(BlowfishBossAttackType.Melee);
                    }
                } else if(mCurrentDistanceCheckType == DistanceCheckType.Projectile) {
                    float distanceFromMainCharacter = GetDistanceFromMainCharacter();
                    // Ranged uses straight distance only; facing is set later in
                    // OnShootProjectile.
                    if(distanceFromMainCharacter <= RangedAttackConfiguration.Range) {
                        RunPreAttackAndPlayAttackAnimation(BlowfishBossAttackType.Ranged);
                    }
                }
            }
        }
        /// <summary>
        /// Walking dust follows the "Aggressive" state, running dust follows the charge flag, and
        /// footprints show during either.
        /// </summary>
        protected override void InternalLateUpdate() {
            bool walkingState = StateMachine.CurrentState.Equals("Aggressive");
            mWalkingEffect.SetEmissionEnabled(walkingState);
            mRunningEffect.SetEmissionEnabled(mCanShowChargeSmoke);
            mFootstepsEffect.SetEmissionEnabled(walkingState || mCanShowChargeSmoke);
        }

        /// <summary>
        /// Every position passed to the base move is clamped into the arena first.
        /// </summary>
        protected override void MoveRigidbodyPosition(Vector3 newPosition) {
            Vector3 clampedFinalPosition = ClampFinalPosition(newPosition);
            base.MoveRigidbodyPosition(clampedFinalPosition);
        }

        protected override void InternalFixedUpdate() {
            var state = StateMachine.CurrentState;
            if(state.Equals("Aggressive")) {
                // The target may be offset from the player (see SetChargedOrMeleeAttackMode). The
                // step is flattened on Y and scaled by the distortion factor, the configured speed
                // and the physics step length.
                var movementVector = mFollowPositionRetriever() - Position;
                var normalizedDirection = movementVector.NormalizedIgnoringY();
                var moveAmount = normalizedDirection * normalizedDirection.GetDistortionScale() * Configuration.AggressiveSpeedMovement * Time.fixedDeltaTime;
                Move(moveAmount);
                var differenceVector = GetDifferenceVectorToMainCharacter();
                // Facing tracks the player itself, not the offset follow target.
                CurrentLookingDirection = differenceVector.GetDirectionFromOffset();
            }
        }
		/// <summary>
		/// Contact damage applies only while "Attacking" and only to the main character. The
		/// collider that counts depends on the current attack.
		/// </summary>
		protected override void OnCollisionEnter(Collision collision) {
            base.OnCollisionEnter(collision);
            if(StateMachine.CurrentState.Equals("Attacking")) {
                var mainCharacter = collision.gameObject.GetComponent<MainCharacter>();
                if(mainCharacter != null) {
                    foreach(var point in collision.contacts) {
                        var thisCollider = point.thisCollider;
                        if(CurrentAttack != null) {
                            switch(CurrentAttack) {
                                case BlowfishBossAttackType.Melee:
                                    if(thisCollider.Equals(_weaponCollider)) {
                                        CauseDamageToMainPlayer(_weaponCollider, MeleeAttackConfiguration.Damage, null, null);
                                        // Returning stops the loop, so one melee collision event
                                        // causes at most one damage call.
                                        return;
                                    }
                                break;
                                case BlowfishBossAttackType.Charge:
                                    if(thisCollider.Equals(_chargeCollider)) {
                                        CauseDamageToMainPlayer(_chargeCollider, ChargedAttackConfiguration.Damage, null, null);
                                    }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the pause state onto the pending pre- and post-attack delays so they do not run
        /// out while the game is paused.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour) {
            base.OnPauseStateChanged(pausableBehaviour);
            if(mPreDelaySchedulePayload != null) {
                mPreDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
            }
            if(mPosDelaySchedulePayload != null) {
                mPosDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
            }
        }
        /// <summary>
        /// Stops pending delayed callbacks so none fires on a destroyed or dead boss.
        /// </summary>
        protected override void OnDestroy() {
            base.OnDestroy();
            StopSchedules();
        }
		protected override void OnDeath() {
            base.OnDeath();
			StopSchedules();
		}
		#endregion

        #region Sounds for Animator
        /// <summary>
        /// Called from animation events. Every method except this one stops the idle sound before
        /// playing its own.
        /// </summary>
        public void BlwIdle() { SoundManager.BlwIdle(Position); }
        public void BlwDamage() { SoundManager.BlwIdleStop(); SoundManager.BlwDamage(Position); }
        public void BlwDying() { SoundManager.BlwIdleStop(); SoundManager.BlwDying(Position); }
        public void BlwAttack01() { SoundManager.BlwIdleStop(); SoundManager.BlwAttack01(Position); }
        public void BlwAttack02Pre() { SoundManager.BlwIdleStop(); SoundManager.BlwAttack02Pre(Position); }
        public void BlwAttack02Charge() { SoundManager.BlwIdleStop(); SoundManager.BlwAttack02Charge(Position); }
        public void BlwAttack02Jump() { SoundManager.BlwIdleStop(); SoundManager.BlwAttack02Jump(Position); }
        public void BlwAttack02Strike() { SoundManager.BlwIdleStop(); SoundManager.BlwAttack02Strike(Position); }
        public void BlwAttack03Charge() { SoundManager.BlwIdleStop(); SoundManager.BlwAttack03Charge(Position); }
        public void BlwAttack03Run() { SoundManager.BlwIdleStop(); SoundManager.BlwAttack03Run(Position); }
        public void BlwAttack03End() { SoundManager.BlwIdleStop(); SoundManager.BlwAttack03RunStop(); SoundManager.BlwAttack03End(Position); }
        public void BlwAttack05() { SoundManager.BlwIdleStop(); SoundManager.BlwAttack05(Position); }
        public void BlwIntro01() { SoundManager.BlwIdleStop(); SoundManager.BlwIntro01(Position); }
        public void BlwIntro02() { SoundManager.BlwIdleStop(); SoundManager.BlwIntro02(Position); }
        public void BlwWalk() { SoundManager.BlwIdleStop(); SoundManager.BlwWalk(Position); }
        #endregion

		#region Animator Callbacks
        /// <summary>
        /// Faces the player and fires from the projectile exit. The exit position is passed through
        /// GetMaskedZPosition together with the player's scene collider centre height, and the
        /// direction to the player is flattened on Y. The smoke plays at the unmasked exit.
        /// </summary>
        private void OnShootProjectile() {
            var differenceVector = GetDifferenceVectorToMainCharacter();
            CurrentLookingDirection = differenceVector.GetDirectionFromOffset();
            var exitPosition = _projectileExit.position;
            var maskedExitPosition = exitPosition.GetMaskedZPosition(MainCharacter.Instance.SceneColliderContainer.Collider.bounds.center.y);
            var distance = MainCharacter.Instance.Position - maskedExitPosition;
            var normalizedDistance = distance.NormalizedIgnoringY();
            var currentArea = AreaManagement.AreaManager.Instance.CurrentArea;
            BlowfishBossProjectile.Create(maskedExitPosition, RangedAttackConfiguration.ProjectileVelocity, RangedAttackConfiguration.Damage, normalizedDistance, currentArea, gameObject);
            var particle = ParticleRetriever.GetParticle(ParticleAlias.BlowfishBossSmoke);
            particle.transform.position = exitPosition;
            particle.Restart();
        }
        private void OnEndShooting() {
            OnAttackEnded();
        }
        /// <summary>
        /// This event and the next open and close the window in which the weapon collider exists
        /// for OnCollisionEnter.
        /// </summary>
        private void OnMeleeAttackEnableCollision() {
            SetMeleeCollision(true);
        }
        private void OnMeleeAttackDisableCollision() {
            SetMeleeCollision(false);
        }
        private void OnMeleeAttackHitsGround() {
            DoMediumCameraShake();
            PlayMorningStarHitParticle();
        }
        private void OnIntroductionAttackHitsGround() {
            DoStrongCameraShake();
            PlayMorningStarHitParticle();
        }
        private void OnEndMeleeAttack() {
            OnAttackEnded();
        }
        private void OnBeginChargePreparation() {
            mCanShowChargeSmoke = true;
        }
        /// <summary>
        /// Walks outward from the boss along the line to the player in steps of 10 until clamping
        /// changes the point, then backs up one step. For example, with the player 5 away and the
        /// wall 22 away, the steps go to 15 (inside) and then 25 (clamped), so the target lands at
        /// 15: past the player and short of the wall.
        /// </summary>
        private void OnSetChargeTargetPosition() {
            Vector3 clampedFinalPosition, finalPosition;
            var direction = MainCharacter.Instance.Position - transform.position;
            var normalizedDirection = direction.normalized;
            float dist = direction.magnitude;
            do {
                dist += 10f;
                finalPosition = transform.position + normalizedDirection * dist;
                clampedFinalPosition = ClampFinalPosition(finalPosition);
            } while(EqualVectors(finalPosition, clampedFinalPosition));
            dist -= 10f;
            mClampedChargeFinalPosition = ClampFinalPosition(transform.position + normalizedDirection * dist);
        }
        /// <summary>
        /// Converts the distance to a duration at the configured charge speed, swaps the scene
        /// collider for the charge collider, and moves along the curve. The hit animation is
        /// triggered from OnKeyTimeArrived at the configured fraction of the path.
        /// </summary>
        private void OnEndChargePreparation() {
            Vector3 finalDistanceVector = (mClampedChargeFinalPosition - Position).RemoveY();
            Vector3 normalizedDirection = finalDistanceVector.NormalizedIgnoringY();
            float distance = finalDistanceVector.magnitude;
            var time = SimulatedPhysicsHelper.CalculateUniformTime(distance, ChargedAttackConfiguration.ChargeSpeedMovement);
            SetChargeModeCollision(true);
            var customCurveTimeBasedVelocityProvider = new CustomCurveTimeBasedVelocityProvider(_chargeCurve, time, Position, mClampedChargeFinalPosition, ChargedAttackConfiguration.PercentualDistanceToPlayFinalAnimation);
            customCurveTimeBasedVelocityProvider.KeyTimeArrived += OnKeyTimeArrived;
            MoveToPosition(customCurveTimeBasedVelocityProvider, null, true);
        }
        /// <summary>
        /// Restores the normal scene collider before the post-attack delay begins.
        /// </summary>
        private void OnEndChargeAttack() {
            SetChargeModeCollision(false);
            OnAttackEnded();
        }
        /// <summary>
        /// Jumps to a clamped point beside the area target over a fixed time, with player
        /// collisions off during the flight. Landing turns them back on and triggers the hit
        /// animation.
        /// </summary>
        private void OnBeginAreaAttackJump() {
            var attackPosition = LookToAreaAttackTargetAndReturnAttackPosition();
            var clampedPosition = ClampFinalPosition(attackPosition);
            SetCollisionWithPlayer(false);
            MoveToPosition(new FixedTimeProvider(AreaAttackConfiguration.JumpTime, Position, clampedPosition), () => {
                SetCollisionWithPlayer(true);
                Animator.SetTrigger(Animations.AreaAttackHit.ToString());
            });
        }
        /// <summary>
        /// Showing the shockwave enables its HitMainCharacter event, which deals area damage
        /// through OnShockwaveHitMainCharacter.
        /// </summary>
        private void OnAreaAttackHit() {
            mShockwave.Show();
            PlayMorningStarHitParticle();
            DoStrongCameraShake();
        }
        private void OnEndAreaAtack() {
            OnAttackEnded();
        }
        private void OnDyingExplosion() {
            var particle = ParticleRetriever.GetParticle(ParticleAlias.DeathBlowfishBoss);
            particle.transform.position = transform.position;
            particle.Restart();
        }
        private void OnHeadFell() {
            var particle = ParticleRetriever.GetParticle(ParticleAlias.HeadFallBlowfishBoss);
            particle.transform.position = transform.position;
            particle.Restart();
        }
        /// <summary>
        /// Uses the exit's x and y, with z set one unit less than the boss's z.
        /// </summary>
        private void OnPiecesExploded() {
            var particle = ParticleRetriever.GetParticle(ParticleAlias.PiecesExplodingBlowfishBoss);
            particle.transform.position = new Vector3(_piecesExplodingParticleExit.position.x, _piecesExplodingParticleExit.position.y, Position.z - 1f);
            particle.Restart();
        }
        private void OnPieceMicroExplosion(int index) {
            var targetParticleExit = _preExplosionParticleExits[index];
            var particle = ParticleRetriever.GetParticle(ParticleAlias.PreExplosionBlowfishBoss);
            particle.transform.position = new Vector3(targetParticleExit.position.x, targetParticleExit.position.y, Position.z - 1f);
            particle.Restart();
        }
        private void OnPreExplosion1() {
            OnPieceMicroExplosion(0);
        }
        private void OnPreExplosion2() {
            OnPieceMicroExplosion(1);
        }
        private void OnPreExplosion3() {
            OnPieceMicroExplosion(2);
        }
        private void OnPreExplosion4() {
            OnPieceMicroExplosion(3);
        }
        private void OnPreExplosion5() {
            OnPieceMicroExplosion(4);
        }
        private void OnPreExplosion6() {
            OnPieceMicroExplosion(5);
        }

        /// <summary>
        /// Only an actual change of side re-evaluates. During an attack the change waits until
        /// OnAttackEnded runs EvaluateNextAttack.
        /// </summary>
        private void OnIslandAnchorUsed(Anchor anchor, Character character) {
            if(CurrentPlayerLocation == PlayerLocation.MainLand) {
                CurrentPlayerLocation = PlayerLocation.Island;
                TryEvaluateNextAttack();
            }
        }
        private void OnMainLandAnchorUsed(Anchor anchor, Character character) {
            if(CurrentPlayerLocation == PlayerLocation.Island) {
                CurrentPlayerLocation = PlayerLocation.MainLand;
                TryEvaluateNextAttack();
            }
        }
        #endregion

        #region Support Methods
        private void FollowMainPlayer() {
            FollowPosition(() => {
                return MainCharacter.Instance.Position;
            });
        }
        /// <summary>
        /// Sets the state before storing the target; both happen in the same call, so the next
        /// physics step sees both.
        /// </summary>
        private void FollowPosition(Func<Vector3> followFunction) {
            StateMachine.SetState("Aggressive");
            mFollowPositionRetriever = followFunction;
        }
        private void DoMediumCameraShake() {
            GameCamera.Instance.CameraShaker.Shake(MeleeAttackConfiguration.MinimumCameraShakeMovement, MeleeAttackConfiguration.MaximumCameraShakeMovement, MeleeAttackConfiguration.ShakeDuration, MeleeAttackConfiguration.NumberOfShakes);
        }
        private void DoStrongCameraShake() {
            GameCamera.Instance.CameraShaker.Shake(AreaAttackConfiguration.MinimumCameraShakeMovement, AreaAttackConfiguration.MaximumCameraShakeMovement, AreaAttackConfiguration.ShakeDuration, AreaAttackConfiguration.NumberOfShakes);
        }
        private void PlayMorningStarHitParticle() {
            var particle = ParticleRetriever.GetParticle(ParticleAlias.BlowfishBossMorningStarHit);
            particle.transform.position = new Vector3(_morningStarHitParticleExit.position.x, _morningStarHitParticleExit.position.y, Position.z - 1f);
            particle.Restart();
        }

        /// <summary>
        /// Treats positions as equal when x and z each agree within 0.01, ignoring y.
        /// </summary>
        private bool EqualVectors(Vector3 a, Vector3 b) {
            if(a.x.Compare(b.x, 0.01f) == 0 && a.z.Compare(b.z, 0.01f) == 0) {
                return true;
            }
            return false;
        }
        
        private void OnShockwaveHitMainCharacter(BlowfishBossShockwave shockwave) {
            CauseDamageToMainPlayer(MainCharacter.Instance.SceneColliderContainer.Collider, AreaAttackConfiguration.Damage, null, null);
        }

        /// <summary>
        /// The provider can report other key times; only the one matching the configured fraction
        /// within 0.001 stops the smoke and plays the hit.
        /// </summary>
        private void OnKeyTimeArrived(CustomCurveTimeBasedVelocityProvider provider, float normalizedKeyTime) {
            if(normalizedKeyTime.Aproximate(ChargedAttackConfiguration.PercentualDistanceToPlayFinalAnimation, 0.001f)) {
                mCanShowChargeSmoke = false;
                Animator.SetTrigger(Animations.ChargeAttackHit.ToString());
            }
        }
        private void SetWalkingParticlesEmission(bool enabled) {
            mWalkingEffect.SetEmissionEnabled(enabled);
            mFootstepsEffect.SetEmissionEnabled(enabled);
        }
        /// <summary>
        /// Turns the scene collider and the combat collider on or off together.
        /// </summary>
        private void SetCollisionWithPlayer(bool enabled) {
            SceneColliderContainer.Collider.enabled = CombatColliderContainer.enabled = enabled;
        }
        /// <summary>
        /// Exactly one of the scene collider and the charge collider is enabled while this mode is
        /// set.
        /// </summary>
        private void SetChargeModeCollision(bool enabled) {
            SceneColliderContainer.Collider.enabled = !enabled;
            _chargeCollider.enabled = enabled;
        }
        private void SetMeleeCollision(bool enabled) {
            _weaponCollider.enabled = enabled;
        }
        /// <summary>
        /// Insets the arena by half the collider size. For example, with limits at x 0 and 20 and a
        /// width of 4, x is held to [2,18], so 19 becomes 18. Y is left untouched.
        /// </summary>
        private Vector3 ClampFinalPosition(Vector3 newPosition) {
            newPosition.x = Mathf.Clamp(newPosition.x, XLeftLimit.position.x + mSceneColliderSize.x / 2, XRightLimit.position.x - mSceneColliderSize.x / 2);
            newPosition.z = Mathf.Clamp(newPosition.z, ZLowerLimit.position.z + mSceneColliderSize.z / 2, ZUpperLimit.position.z - mSceneColliderSize.z / 2);
            return newPosition;
        }
        private void EmptyAllConsecutiveCounters() {
            mCurrentNumberOfConsecutiveChargeAttacks = 0;
            mCurrentNumberOfConsecutiveMeleeAttacks = 0;
        }
        private Vector3 GetDifferenceToAreaAttackTarget() {
            var differenceVector = _areaAttackTarget.position - transform.position;
            differenceVector.y = 0f;
            return differenceVector;
        }
        /// <summary>
        /// With the target at x 10 and the boss at x 4, the sign is +1 and the attack x becomes 10
        /// minus WeaponOffset, landing on the boss's side of the target. Height stays at the boss's
        /// current Y.
        /// </summary>
        private Vector3 LookToAreaAttackTargetAndReturnAttackPosition() {
            var differenceVector = GetDifferenceToAreaAttackTarget();
            var lateralDirection = Mathf.Sign(differenceVector.x);
            var position = _areaAttackTarget.position;
            position.x -= AreaAttackConfiguration.WeaponOffset * lateralDirection;
            position.y = Position.y;
            CurrentLookingDirection = differenceVector.GetDirectionFromOffset();
            return position;
        }

        /// <summary>
        /// Skips evaluation during an attack so the attack is not cut short.
        /// </summary>
        private void TryEvaluateNextAttack() {
            if(!StateMachine.CurrentState.Equals("Attacking")) {
                EvaluateNextAttack();
            }
        }
        /// <summary>
        /// Records the attack and updates the counters, then goes to "Idle", which stops walking
        /// and the range checks. After PreAttackDelay it enters "Attacking", and
        /// InternalOnStateChanged fires the animation. A delay of about zero enters "Attacking" at
        /// once.
        /// </summary>
        private void RunPreAttackAndPlayAttackAnimation(BlowfishBossAttackType attackType) {
            CurrentAttack = attackType;
            switch (attackType) {
                case BlowfishBossAttackType.Charge:
                    mCurrentNumberOfConsecutiveChargeAttacks++;
                    mCurrentNumberOfConsecutiveMeleeAttacks = 0;
                break;
                case BlowfishBossAttackType.Melee:
                    mCurrentNumberOfConsecutiveMeleeAttacks++;
                    mCurrentNumberOfConsecutiveChargeAttacks = 0;
                break;
                default:
                    EmptyAllConsecutiveCounters();
                break;
            }
            Action onAttackBegin = () => {
                StateMachine.SetState("Attacking");
            };
            StateMachine.SetState("Idle");
            var attackConfiguration = GetAttackConfiguration(CurrentAttack.Value);
            if(!Mathf.Approximately(attackConfiguration.PreAttackDelay, 0f)) {
                mPreDelaySchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, onAttackBegin, 1, attackConfiguration.PreAttackDelay);
            } else {
                onAttackBegin();
            }
        }

        /// <summary>
        /// Every hit uses the configured knockback override and no stun. onHitAction runs only if
        /// the main character reports that the hit landed.
        /// </summary>
        private void CauseDamageToMainPlayer(Collider referenceCollider, int damage, Action onHitAction, Action<Character> afterKnockbackAction) {
            if(MainCharacter.Instance.OnCharacterHit(transform, referenceCollider, damage, Configuration.KnockbackDistanceToOverride, false, afterKnockbackAction)) {
                if(onHitAction != null) {
                    onHitAction();
                }
            }
        }
        /// <summary>
        /// Idles for the finished attack's PosAttackDelay, or evaluates at once when that delay is
        /// about zero.
        /// </summary>
        private void OnAttackEnded() {
            StateMachine.SetState("Idle");
            var attackConfiguration = GetAttackConfiguration(CurrentAttack.Value);
            if(!Mathf.Approximately(attackConfiguration.PosAttackDelay, 0f)) {
                mPosDelaySchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, EvaluateNextAttack, 1, attackConfiguration.PosAttackDelay);
            } else {
                EvaluateNextAttack();
            }
        }
        /// <summary>
        /// On the main land, an area attack can follow only a melee or charge and only when the
        /// chance roll passes. It is never first, never twice in a row and never right after a
        /// ranged attack.
        /// </summary>
        private void EvaluateNextAttack() {
            if(CurrentPlayerLocation == PlayerLocation.Island) {
                SetRangedAttackMode();
            } else if(CurrentPlayerLocation == PlayerLocation.MainLand) {
                if(CurrentAttack == null || CurrentAttack == BlowfishBossAttackType.Area || CurrentAttack == BlowfishBossAttackType.Ranged || !TestAreaAttackChance()) {
                    SetChargedOrMeleeAttackMode();
                } else {
                    SetAreaAttackMode();
                }
            }
        }
        /// <summary>
        /// A Chance of 0.3 gives about a 30% area roll, and 1 passes every time.
        /// </summary>
        private bool TestAreaAttackChance() {
            return UnityEngine.Random.Range(0f, 1f) <= AreaAttackConfiguration.Chance;
        }
        private void SetChargedOrMeleeAttackMode() {
            mCurrentDistanceCheckType = DistanceCheckType.MeleeOrCharged;
            // When melee is the likely next attack (charge exhausted, or too close or too sideways
            // for a charge while melee remains), the target is moved along x by MeleeTargetOffsetX
            // against the sign of the difference's x. Otherwise the target is the player.
            FollowPosition(() => {
                var mainPlayerPosition = MainCharacter.Instance.Position;
                var differenceVector = GetDifferenceVectorToMainCharacter();
                var dx = Mathf.Abs(differenceVector.x);
                var dz = Mathf.Abs(differenceVector.z);
                var distance = differenceVector.magnitude;
                if(UsedAllConsecutiveChargeAttacks || ((distance < ChargedAttackConfiguration.MinRange || dz < dx) && !UsedAllConsecutiveMeleeAttacks)) {
                    var directionOfNormal = Mathf.Sign(differenceVector.x);
                    var position = mainPlayerPosition;
                    position.x = mainPlayerPosition.x - MeleeAttackConfiguration.MeleeTargetOffsetX * directionOfNormal;
                    return position;
                } else {
                    return mainPlayerPosition;
                }
            });
        }
        /// <summary>
        /// Skips walking: the boss faces the target and starts the pre-attack delay from where it
        /// stands.
        /// </summary>
        private void SetAreaAttackMode() { 
            EmptyAllConsecutiveCounters();
            LookToAreaAttackTargetAndReturnAttackPosition();
            RunPreAttackAndPlayAttackAnimation(BlowfishBossAttackType.Area);
        }
        private void SetRangedAttackMode() {
            EmptyAllConsecutiveCounters();
            mCurrentDistanceCheckType = DistanceCheckType.Projectile;
            FollowMainPlayer();
        }
        #region Hit Took
        /// <summary>
        /// The damage sound plays even on a dead boss. A ReceiveDamage result of false leads to
        /// "Dead" and OnDeath, and any hit on a living boss returns true.
        /// </summary>
        private bool OnHitTook(Vector3 normalizedDirection, int damage, float? distanceOverride, bool applyStun, Action<Character> afterKnockbackAction) {
            SoundManager.BlwDamage(Position);
            if(IsDead) {                                                                           
                return false;
            }
            if(ReceiveDamage(damage, true)) {
                if(afterKnockbackAction != null) {
                    afterKnockbackAction(this);
                }
            } else {
                StateMachine.SetState("Dead");
                OnDeath();
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Either payload may be null if its kind of delay was never scheduled.
        /// </summary>
        private void StopSchedules() {
			if(mPreDelaySchedulePayload != null) {
                mPreDelaySchedulePayload.Stop();
            }
            if(mPosDelaySchedulePayload != null) {
                mPosDelaySchedulePayload.Stop();
            }
        }

        /// <summary>
        /// Returns false for every hook attachment.
        /// </summary>
        public override bool OnHookAttach(Weapons.Hook hook) {
            return false;
        }

		#endregion
    }
}
