/*
 * Runs a flying boss fight as a loop of attacks. A weighted sequence picker chooses each attack.
 * The Set...Attack methods prepare it, and after a pre-attack delay the state machine enters
 * "Attacking", which fires the matching animator trigger. Frame callbacks from those animations
 * move the attack forward until OnAttackEnded waits the post-attack delay and picks the next one.
 * The death ray has its own path: a pursuit phase chosen in Update, then scheduled charge, fire
 * and recovery steps, with recovery ending only after both the return move and the recovery
 * animation finish. Vertical fall, rise and hit movement are done by hand in FixedUpdate on a
 * child transform. All pending schedules and code animations are paused on pause and stopped on
 * death or destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Rewired;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Projectiles;
using peldador.Cydevex.VelocityProviders;
using peldador.Cydevex.Weapons;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Traps;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.AreaManagement;
using peldador.Utils;
using peldador.Utils.Pause;
using peldador.Utils.Animations;
using peldador.Utils.Probability;

namespace peldador.Cydevex.Characters.Bosses
{    
	/// <summary>
	/// The boss root moves only on the ground plane. Height and the hit push in Z are applied to
	/// _emptyFix, and the shadow follows _emptyFix's x and z.
	/// </summary>
	public class CydevexBoss : BaseBoss
    {
        /// <summary>
        /// GetAnimationTriggers turns every member name into a trigger string, so each name must
        /// match a parameter of the main Animator; Final is also played directly as a state name on
        /// death.
        /// </summary>
        private enum Animations
        {
            Idle,
            GuidedShotConjurationStart,
            GuidedShotConjurationEnd,
            ModifyArena,
            SuperRayStart,
            SuperRayAttacking,
            SuperRayEnd,
            PingPongStart,
            PingPongBeat,
            PingPongSuccess,
            PingPongFail,
            Final
        }
        
        /// <summary>
        /// Played on _wingsAnimator by state name through PlayWingsAnimation, so member names must
        /// match the wing animator's state names.
        /// </summary>
        private enum WingAnimations
        {
            WingAnimation,
            WingPingPongFail,
            WingPingPongFall,
            WingPingPongRising
        }
		
		/// <summary>
		/// Phase of a running death ray, or null when none runs: Pursuing moves toward the player
		/// until close enough in x, Charging lasts ChargingTime, Attacking lasts AttackingTime, and
		/// Recovering returns to mCentralPosition without pursuit.
		/// </summary>
		private enum DeathRayAttackPhase
		{
			Pursuing,
			Charging,
			Attacking,
			Recovering
		}
		
        /// <summary>
        /// Assigned to the Rigidbody mass in Awake, so impulses from colliding bodies leave the
        /// boss's velocity effectively unchanged.
        /// </summary>
        private const float HEAVY_MASS = float.PositiveInfinity;
        /// <summary>
        /// Clip names read from the animators to size the fall, rise and fail movements; they must
        /// match the clip names in the animator controllers.
        /// </summary>
        private const string PING_PONG_FALL_ANIMATION = "PingPongFall";
        private const string PING_PONG_RISING_ANIMATION = "PingPongRising";
        private const string PING_PONG_FAIL_ANIMATION = "PingPongFail";
        private const string WING_PING_PONG_RISING_ANIMATION = "WingPingPongRising";

        [SerializeField]
        private Animator _wingsAnimator = null;
        /// <summary>
        /// Child transform whose local Y and Z are driven by DoYAnimation and DoZAnimation and
        /// whose scale shrinks on the fall and grows back on the rise.
        /// </summary>
        [SerializeField]
        private Transform _emptyFix = null;
        /// <summary>
        /// Awake appends _centerTrapGroup at the end of this list, so the center group always sits
        /// at the last index, which CenterTrapGroupIndex relies on.
        /// </summary>
        [SerializeField]
        private List<CydevexTrapGroup> _trapGroups = null;
        [SerializeField]
        private CydevexTrapGroup _centerTrapGroup = null;
        /// <summary>
        /// The ping-pong orb is parented here while it is conjured, and reflections aim at a point
        /// derived from its position.
        /// </summary>
        [SerializeField]
        private Transform _pingPongExit = null;
        /// <summary>
        /// Shown and scaled while the death ray charges, hidden when the ray itself begins.
        /// </summary>
        [SerializeField]
        private SpriteRenderer _deathRayOrbSprite = null;
		[SerializeField]
		private CydevexDeathRay _deathRay = null;
		[SerializeField]
		private CustomCurve _fallCurve = null;
		[SerializeField]
		private CustomCurve _riseCurve = null;
        /// <summary>
        /// Used for both Z moves: outward to HitZOffset when the ping-pong fails, and back to 0
        /// during the rise.
        /// </summary>
        [SerializeField]
        private CustomCurve _zTravelCurve = null;
        /// <summary>
        /// Parented under the Animator in SetInitialState and back under the root after the second
        /// presentation; its x and z are reset every Update from _emptyFix.
        /// </summary>
        [SerializeField]
        private CydevexShadow _shadow = null;
        [SerializeField]
        private Transform _riseParticleExit = null;
        [SerializeField]
        private Transform _fallParticleExit = null;
		
		/// <summary>
		/// Configuration caches, each filled on first access by the matching property below.
		/// </summary>
		private CydevexBossConfiguration mConfiguration = null;
		private CydevexBossConfiguration.ExplosiveOrbAttack mExplosiveOrbConfiguration = null;
		private CydevexBossConfiguration.PingPongAttack mPingPongConfiguration = null;
		private CydevexBossConfiguration.DeathRayAttack mDeathRayConfiguration = null;
		/// <summary>
		/// Group to switch off at the ModifyArena middle frame; null means nothing to switch off,
		/// as on the first trap change or after a ping-pong fall has already switched every group
		/// off.
		/// </summary>
		private int? mTrapGroupToDeactivateIndex = null;
		/// <summary>
		/// Group to switch on at the ModifyArena activation frame; OnActivateTrapGroup reads
		/// .Value, so it must be set before any ModifyArena animation reaches that frame.
		/// </summary>
		private int? mTrapGroupToActivateIndex = null;
		/// <summary>
		/// Non-center group most recently picked, excluded from the next pick and used as the next
		/// group to deactivate.
		/// </summary>
		private int? mLastSortedTrapGroupIndex = null;
		/// <summary>
		/// The death ray ends only once both flags are true, whichever of the recovery animation or
		/// the return move finishes first.
		/// </summary>
		private bool mDeathRayRecoveryAnimationEnded = false;
		private bool mDeathRayRecoveryMoveToEnded = false;
		/// <summary>
		/// Each flag makes InternalFixedUpdate advance the matching hand-driven curve; a new
		/// DoYAnimation or DoZAnimation call replaces the running one.
		/// </summary>
		private bool mIsMakingYAnimation = false;
        private bool mIsMakingZAnimation = false;
        /// <summary>
        /// Set once a reflect roll fails; from then on the boss stops returning the orb and the
        /// rally ends with a boss hit when the orb reaches its fail position.
        /// </summary>
        private bool mWillFailPingPongAttack = false;
        /// <summary>
        /// Once the player has slashed any ping-pong orb, later orbs no longer receive the
        /// highlight component.
        /// </summary>
        private bool mHasPlayerAlreadyHitAPingPong = false;
		private float mCurrentYAnimationTime = 0;
		private float mTotalYAnimationTime = 0;
		private float mYAnimationInitialValue = 0;
		private float mYAnimationDestinationValue = 0;
        private float mCurrentZAnimationTime = 0;
        private float mTotalZAnimationTime = 0;
        private float mZAnimationInitialValue = 0;
        private float mZAnimationDestinationValue = 0;
        /// <summary>
        /// Reset to StartingChanceToReflect for each ping-pong attack and lowered by
        /// DecayChanceToReflect after each successful return, never below MinimumChanceToReflect.
        /// </summary>
        private float mCurrentPingPongReflectChance = 0;
        private CustomCurve mCurrentYAnimationCurve = null;
        private CustomCurve mCurrentZAnimationCurve = null;
		private Action mYAnimationEndCallback = null;
        private Action mZAnimationEndCallback = null;
		/// <summary>
		/// Held so OnPauseStateChanged can pause them and StopSchedulesAndAnimations can stop them.
		/// </summary>
		private SchedulePayload mPreDelaySchedulePayload = null;
		private SchedulePayload mPosDelaySchedulePayload = null;
		private SchedulePayload mChargingDeathRayEndSchedulePayload = null;
		private SchedulePayload mAttackDeathRayEndSchedulePayload = null;
        /// <summary>
        /// Spawn position captured in Awake; death ray recovery returns to its x and z.
        /// </summary>
        private Vector3 mCentralPosition = Vector3.zero;
        private Vector3 mOriginalEmptyScale = Vector3.zero;
        /// <summary>
        /// Horizontal offset from _emptyFix to the shadow with Y dropped, so UpdateShadowPosition
        /// keeps the shadow's own height.
        /// </summary>
        private Vector3 mShadowOffset = Vector3.zero;
        private CydevexBarrel mBarrel = null;
		/// <summary>
		/// Parent the orb had before it was attached to _pingPongExit, restored just before launch.
		/// </summary>
		private Transform mOriginalPingPongProjectileParent = null;
		private CydevexBossPingPongProjectile mPingPongProjectile = null;
		private GameobjectRelativeScaleAnimation mDeathRayOrbScaleAnimation = null;
		private GameobjectAbsoluteScaleAnimation mScaleDownAnimation = null;
		private GameobjectAbsoluteScaleAnimation mScaleUpAnimation = null;
		/// <summary>
		/// Weighted picker filled from Configuration.AttackChances in Awake; SortSequence returns
		/// the chosen key as an int.
		/// </summary>
		private TankSequenceManager mTankSequenceManager = null;
		private DeathRayAttackPhase? mCurrentDeathRayPhase = null;
		private CydevexBossAttackType? _mCurrentAttackType = null;
		/// <summary>
		/// Its initial value is changed by DoYAnimation when a rise starts and by
		/// InternalFixedUpdate when a descent ends.
		/// </summary>
		private ManualSorting mManualSortingScript;

		/// <summary>
		/// Looked up once by this boss's runtime type and cached; the attack configuration
		/// properties below all read through it.
		/// </summary>
		private CydevexBossConfiguration Configuration
		{
			get
			{
				if (mConfiguration == null)
				{
					mConfiguration = CharactersConfigurations.GetBossConfiguration<CydevexBossConfiguration>(this.GetType());
				}
				
				return mConfiguration;
			}
		}
		
		private CydevexBossConfiguration.ExplosiveOrbAttack ExplosiveOrbAttackConfiguration
		{
			get
			{
				if (mExplosiveOrbConfiguration == null)
				{
					mExplosiveOrbConfiguration = this.Configuration.GetAttackConfiguration<CydevexBossConfiguration.ExplosiveOrbAttack>(CydevexBossAttackType.ExplosiveOrbs);
				}
				
				return mExplosiveOrbConfiguration;
			}
		}
		
		private CydevexBossConfiguration.PingPongAttack PingPongAttackConfiguration
		{
			get
			{
				if (mPingPongConfiguration == null)
				{
					mPingPongConfiguration = this.Configuration.GetAttackConfiguration<CydevexBossConfiguration.PingPongAttack>(CydevexBossAttackType.PingPong);
				}
				
				return mPingPongConfiguration;
			}
		}
		
		private CydevexBossConfiguration.DeathRayAttack DeathRayAttackConfiguration
		{
			get
			{
				if (mDeathRayConfiguration == null)
				{
					mDeathRayConfiguration = this.Configuration.GetAttackConfiguration<CydevexBossConfiguration.DeathRayAttack>(CydevexBossAttackType.DeathRay);
				}
				
				return mDeathRayConfiguration;
			}
		}
      
		/// <summary>
		/// Valid only after Awake has appended the center group; for example, three serialized
		/// groups plus the center give Count 4 and index 3.
		/// </summary>
		private int CenterTrapGroupIndex
        {
            get
            {
                return _trapGroups.Count - 1;
            }
        }
        
        /// <summary>
        /// InternalOnStateChanged and OnAttackEnded read .Value, so this must be set before
        /// "Attacking" is entered or an attack ends.
        /// </summary>
        private CydevexBossAttackType? CurrentAttack
        {
            get
            {
                return _mCurrentAttackType;
            }
            set
            {
                _mCurrentAttackType = value;
            }
        }
        
        /// <summary>
        /// Movement is allowed whenever the game is not paused, whatever the boss is doing.
        /// </summary>
        protected override bool CanMove
        {
            get
            {
				return !PausableBehaviour.IsPaused;
            }
        }
        
        protected override Achievements BeatAchievement
        {
            get
            {
                return Achievements.Achievement03;
            }
        }
        
        protected override Achievements BeatPrimaryEquipmentAchievement
        {
            get
            {
                return Achievements.Achievement06;
            }
        }
        
        /// <summary>
        /// Yields one trigger name per Animations member, for example "Idle", "PingPongStart" and
        /// "Final".
        /// </summary>
        protected override IEnumerable<string> GetAnimationTriggers() {
			
            return Enum.GetValues(typeof(Animations))
				.Cast<Animations>()
				.Select(animation => animation.ToString());
        }

        /// <summary>
        /// The order matters: the curves are initialized before any DoYAnimation or DoZAnimation
        /// can read them, the center group is appended before CenterTrapGroupIndex is used, and
        /// mCentralPosition is captured before any movement.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
			
			_fallCurve.Initialize();
			_riseCurve.Initialize();
            _zTravelCurve.Initialize();
            
            // Makes the center group the last entry, which CenterTrapGroupIndex and
            // SortTrapGroupToActivate depend on.
            _trapGroups.Add(_centerTrapGroup);
			
            Rigidbody.mass = HEAVY_MASS;
			
            StateMachine.AddState("Attacking");
            StateMachine.AddState("Aggressive");
			StateMachine.AddState("Recovering");
			
			mCentralPosition = this.transform.position;
			// Taken before _emptyFix is raised, but Y is dropped, so the raise below does not
			// affect it.
			mShadowOffset = (_shadow.transform.position - _emptyFix.position).RemoveY();
			
			// Starts the body at flying height; the fall and rise animations move between
			// FlyingYPosition and GroundYPosition.
			_emptyFix.localPosition = new Vector3(
				_emptyFix.localPosition.x,
				this.Configuration.FlyingYPosition,
				_emptyFix.localPosition.z);

			mOriginalEmptyScale = _emptyFix.localScale;
            mBarrel = this.GetComponentInChildren<CydevexBarrel>();
            // When the barrel finishes, the conjuration end animation plays. Each new explosive
            // orb is made to ignore the boss's own collider.
            mBarrel.FinishedShooting += OnBarrelFinishedShooting;
            mBarrel.ProjectileCreated += OnProjectileCreated;
			
            mBarrel.Configure(this.gameObject, ExplosiveOrbAttackConfiguration); 
            _deathRay.Configure(DeathRayAttackConfiguration.RayVelocityScalePerSecond, DeathRayAttackConfiguration.HideAnimationTime, DeathRayAttackConfiguration.Damage);
			
            mTankSequenceManager = new TankSequenceManager(false);
			
            // Registers each attack type with its weight; EvaluateNextAttack draws from these
            // entries.
            foreach (var attack in Configuration.AttackChances.Keys)
            {
                var chance = Configuration.AttackChances[attack];
                mTankSequenceManager.AddSequence(attack, chance);
            }

            FinishedSecondPresentation += OnFinishedSecondPresentationInvoked;

			mManualSortingScript = this.GetComponent<ManualSorting>();
        }

        protected override void Start()
        {
            base.Start();
			
			// Keeps the fishing rod's slash from hitting the boss's scene collider.
			var fishingRod = MainCharacter.Instance.FishingRod;
			fishingRod.Slasher.AddIgnoredSceneCollider(SceneColliderContainer.Collider);
        }
		
		protected override void SetInitialState() {
			
			base.SetInitialState();
            // The shadow follows the Animator's transform during the presentation;
            // OnFinishedSecondPresentationInvoked moves it back under the root.
            _shadow.transform.parent = Animator.transform;
			UpdateShadowPosition();
		}

        /// <summary>
        /// Maps the new state name to an animator trigger; "Attacking" picks the trigger from
        /// CurrentAttack, and any state not listed leaves the animator unchanged.
        /// </summary>
        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
		{
			var currentStateName = stateMachine.CurrentState.ToString();
			switch (currentStateName)
			{
				case "Idle":
				case "Aggressive":
					Animator.SetTrigger(Animations.Idle.ToString());
					break;
				case "Attacking":
					// For DeathRay this runs from StartDeathRayAttack, after SetDeathRayAttack has
					// set CurrentAttack, so the firing animation starts when the ray begins.
					switch (CurrentAttack.Value) {
						
						case CydevexBossAttackType.TrapManagement:
							Animator.SetTrigger(Animations.ModifyArena.ToString());
							break;
						case CydevexBossAttackType.ExplosiveOrbs:
							Animator.SetTrigger(Animations.GuidedShotConjurationStart.ToString());
							break;
						case CydevexBossAttackType.PingPong:
							Animator.SetTrigger(Animations.PingPongStart.ToString());
							break;
						case CydevexBossAttackType.DeathRay:
							Animator.SetTrigger(Animations.SuperRayAttacking.ToString());
							break;
                    }
					break;
				// Only StartDeathRayRecovery enters this state, so it always closes a death ray.
				case "Recovering":
					Animator.SetTrigger(Animations.SuperRayEnd.ToString());
					break;
                case "Dead":
					// Played from normalized time 0 on layer 0 instead of by trigger, so the final
					// animation starts at once whatever transition is active.
					Animator.Play(Animations.Final.ToString(), 0, 0);
					break;
			}
		}

		/// <summary>
		/// During pursuit the charge starts as soon as the x gap is within the threshold; for
		/// example, player x 5, boss x 3.5 and threshold 2 give 1.5, so the charge starts.
		/// StartDeathRayCharge moves the phase to Charging, so this fires once.
		/// </summary>
		protected override void InternalUpdate()
		{
			if (mCurrentDeathRayPhase.HasValue
				&& mCurrentDeathRayPhase == DeathRayAttackPhase.Pursuing)
			{
				var xDifference = Mathf.Abs(MainCharacter.Instance.Position.x - this.Position.x);
				
				if (xDifference <= DeathRayAttackConfiguration.XMaximumDifferenceToBeginAttack) {
					
					StartDeathRayCharge();
				}
			}
			
			UpdateShadowPosition();
		}

		/// <summary>
		/// While a death ray runs outside recovery, the boss chases the player in x at a speed set
		/// by the phase and holds its z distance between MinimumZDistance and MaximumZDistance.
		/// </summary>
		protected override void InternalFixedUpdate()
		{
			if (mCurrentDeathRayPhase.HasValue
				&& mCurrentDeathRayPhase != DeathRayAttackPhase.Recovering)
			{
				var position = this.Position;
				var mainCharacterPosition = MainCharacter.Instance.Position;
				var differenceVector = GetDifferenceVectorToMainCharacter();
				var zDifference = position.z - mainCharacterPosition.z;
				var velocity = 0f;
				
				switch (mCurrentDeathRayPhase.Value)
				{
					case DeathRayAttackPhase.Pursuing:
						velocity = DeathRayAttackConfiguration.XInitialPursueVelocity;
						break;
					case DeathRayAttackPhase.Charging:
						velocity = DeathRayAttackConfiguration.XChargingPursueVelocity;
						break;
					case DeathRayAttackPhase.Attacking:
						velocity = DeathRayAttackConfiguration.XAttackingPursueVelocity;
						break;
				}
				
				// Mathf.Sign returns 1 for 0, so an exactly aligned boss takes the positive branch
				// below, where the clamp keeps it on the player's x.
				var directionX = Mathf.Sign(differenceVector.x);
				var velocityX = velocity * directionX * Time.fixedDeltaTime;
				var necessaryZCorrection = DeathRayAttackConfiguration.ZEscapeVelocity * Time.fixedDeltaTime;
				var newXPosition = this.Position.x;
				var newZPosition = this.Position.z;
				var minimumZDifference = DeathRayAttackConfiguration.MinimumZDistance;
				var maximumZDifference = DeathRayAttackConfiguration.MaximumZDistance;

				// Too close in z: step +z by ZEscapeVelocity·dt but stop at player z + minimum.
				// For example, min 3, player z 0, boss z 1, speed 10 and dt 0.02 give min(1.2, 3)
				// = 1.2.
				if (zDifference < minimumZDifference) {

					newZPosition = Mathf.Min(this.Position.z + necessaryZCorrection, mainCharacterPosition.z + minimumZDifference);
				}
				else if (zDifference > maximumZDifference) {
					   
					newZPosition = Mathf.Max(this.Position.z - necessaryZCorrection, mainCharacterPosition.z + maximumZDifference);
				}
				
				// The x step is clamped to the player's x so the boss never overshoots; for
				// example, boss 0, player 0.05, speed 5 and dt 0.02 give min(0.1, 0.05) = 0.05.
				if (directionX >= 0) {
					
				    newXPosition = Mathf.Min(this.Position.x + velocityX, mainCharacterPosition.x);
                }
                else {

                   newXPosition = Mathf.Max(this.Position.x + velocityX, mainCharacterPosition.x);
                }

			    // Y is left alone here; height belongs to _emptyFix.
			    this.Position = new Vector3(newXPosition, this.Position.y, newZPosition);
			}
			
			// Value = initial + |distance|·sign·curve(t). For example, from flying Y 4 to ground 0
			// with curve(0.5) = 0.5 the value is 4 − 4·0.5 = 2.
			if (mIsMakingYAnimation) {
					
				var differenceFromOriginalToFinal = mYAnimationDestinationValue - mYAnimationInitialValue;
				var direction = Mathf.Sign(differenceFromOriginalToFinal);
				var finalDifference = Mathf.Abs(differenceFromOriginalToFinal);
				// Clamp01 keeps the curve input at 1 on the last step even when the elapsed time
				// overshoots the total.
				var normalizedTime = Mathf.Clamp01(mCurrentYAnimationTime / mTotalYAnimationTime);
				var curveStep = mCurrentYAnimationCurve.GetSpace(normalizedTime);
				var newValue = mYAnimationInitialValue + (finalDifference * direction * curveStep);
				
				_emptyFix.localPosition = new Vector3(_emptyFix.localPosition.x, newValue, _emptyFix.localPosition.z);

				// The check uses the time before this step's increment, so the final value is
				// written before the end callback runs.
				if (mCurrentYAnimationTime >= mTotalYAnimationTime) {

					mIsMakingYAnimation = false;

					if (mYAnimationEndCallback != null) {

						mYAnimationEndCallback();
					}

					// Only downward moves shake the camera and change sorting; Mathf.Sign gives 1
					// for equal start and end values, so those count as upward.
					if (direction == -1) {
						PlayStrongCameraShake();
						mManualSortingScript.ChangeInitialValue(-20000);      

					}
					   
                }
				
				// Incremented after use, so the first fixed step samples the curve at t = 0.
				mCurrentYAnimationTime += Time.fixedDeltaTime;
			}
			
			// Same hand-driven scheme as Y, applied to local Z, with no shake or sorting change at
			// the end.
			if (mIsMakingZAnimation) {
					
				var differenceFromOriginalToFinal = mZAnimationDestinationValue - mZAnimationInitialValue;
				var direction = Mathf.Sign(differenceFromOriginalToFinal);
				var finalDifference = Mathf.Abs(differenceFromOriginalToFinal);
				var normalizedTime = Mathf.Clamp01(mCurrentZAnimationTime / mTotalZAnimationTime);
				var curveStep = mCurrentZAnimationCurve.GetSpace(normalizedTime);
				var newValue = mZAnimationInitialValue + (finalDifference * direction * curveStep);
				
				_emptyFix.localPosition = new Vector3(_emptyFix.localPosition.x, _emptyFix.localPosition.y, newValue);

				if (mCurrentZAnimationTime >= mTotalZAnimationTime) {

					mIsMakingZAnimation = false;

					if (mZAnimationEndCallback != null) {

						mZAnimationEndCallback();
					}
				}
				
				mCurrentZAnimationTime += Time.fixedDeltaTime;
			}
		}
		
		/// <summary>
		/// Starts the attack loop; every later attack is chosen through OnAttackEnded.
		/// </summary>
		protected override void StartFightInternally()
		{
			Animator.Play(Animations.Idle.ToString());
			EvaluateNextAttack();
		}
		
		/// <summary>
		/// Forwards the pause flag to every schedule and code animation this boss has created; the
		/// null checks skip those not created yet.
		/// </summary>
		protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour) {

            base.OnPauseStateChanged(pausableBehaviour);

            if (mPreDelaySchedulePayload != null) {

				mPreDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
			}
			if (mPosDelaySchedulePayload != null) {

				mPosDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
			}
			if (mChargingDeathRayEndSchedulePayload != null) {

				mChargingDeathRayEndSchedulePayload.Paused = pausableBehaviour.IsPaused;
			}
			if (mAttackDeathRayEndSchedulePayload != null) {

				mAttackDeathRayEndSchedulePayload.Paused = pausableBehaviour.IsPaused;
			}
			if (mDeathRayOrbScaleAnimation != null) {

				if (pausableBehaviour.IsPaused) {

					CodeAnimationManager.Instance.PauseAnimation(mDeathRayOrbScaleAnimation);   
				}
				   else {

					CodeAnimationManager.Instance.ResumeAnimation(mDeathRayOrbScaleAnimation);  
				}
			}
			if (mScaleDownAnimation != null) {

				if (pausableBehaviour.IsPaused) {

					CodeAnimationManager.Instance.PauseAnimation(mScaleDownAnimation);   
				}
				else {

					CodeAnimationManager.Instance.ResumeAnimation(mScaleDownAnimation);  
				}
			}
			if (mScaleUpAnimation != null) {

				if (pausableBehaviour.IsPaused) {

					CodeAnimationManager.Instance.PauseAnimation(mScaleUpAnimation);   
				}
				else {

					CodeAnimationManager.Instance.ResumeAnimation(mScaleUpAnimation);  
				}
			}
        }
		
		/// <summary>
		/// Stops pending timed callbacks and code animations so none of them runs against a
		/// destroyed boss.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			StopSchedulesAndAnimations();
		}
		
		protected override void OnDeath()
		{
			base.OnDeath();
			
			// Pending attack steps are cancelled before internal updates are turned back on.
			StopSchedulesAndAnimations();

			// Internal updates keep running after death; the hand-driven Y move used by
			// OnDeathRiseStart and the shadow tracking run from them.
			CanUpdateInternally = true;
			
			SoundManager.SkyDeath();
		}

		#region Animation_Callbacks
		
		/// <summary>
		/// Should be called on libra first frame
		/// </summary>
		private void OnIntroActivateCentralTrapGroup()
        {
            // The center group is the last list entry, appended in Awake.
            ActivateTrapGroup(CenterTrapGroupIndex);
            SoundManager.PlayBossBGM();
        }
		
		/// <summary>
		/// Should be called on Intro animation (1st),
		/// on third frame
		/// </summary>
		private void OnIntroRoar() {
			
			PlayRoarCameraShake();
		}
		
		/// <summary>
		/// Should be called on GuidedShotConjurationStart
		/// </summary>
        private void OnExplosiveOrbsConjuration()
        {
            mBarrel.StartConjuration();
		}
		
		/// <summary>
		/// Should be called on GuidedShotConjurationEnd
		/// </summary>
		private void OnExplosiveOrbsAttackEnd() {
			
            OnAttackEnded();
		}
		
		/// <summary>
		/// Should be called on ModifyArena middle
		/// </summary>
		private void OnDeactivateTrapGroup()
		{
			// Cleared after use, so a repeated frame event cannot deactivate the same group twice.
			if (mTrapGroupToDeactivateIndex.HasValue) {
				 
				 DeactivateTrapGroup(mTrapGroupToDeactivateIndex.Value);
				 mTrapGroupToDeactivateIndex = null;
            }
		}
		
		/// <summary>
		/// Should be called on ModifyArena near the end
		/// </summary>
		private void OnActivateTrapGroup()
		{
			// Throws if no group was chosen; SetTrapManagementAttack and OnPingPongRiseEnd set it
			// before playing ModifyArena.
			ActivateTrapGroup(mTrapGroupToActivateIndex.Value);
			mTrapGroupToActivateIndex = null;
		}
		
		/// <summary>
		/// Should be called by ModifyArena end
		/// </summary>
		private void OnTrapManagementEnd()
		{
			OnAttackEnded();
		}
		
		/// <summary>
		///  Should be called on PingPongStart
		/// </summary>
        private void OnPingPongProjectileCast()
		{
			// Builds the orb at the exit point, using the player's collider center height,
			// subscribes to every orb event, and parents the orb to the exit so it follows the
			// casting animation until launch.
			var currentArea = AreaManager.Instance.CurrentArea;
			var mainCharacter = MainCharacter.Instance;
			var ballPosition = _pingPongExit.position.GetMaskedZPosition(mainCharacter.SceneColliderContainer.Collider.bounds.center.y);
			
			mPingPongProjectile = CydevexBossPingPongProjectile.Create(ballPosition, currentArea, this.gameObject, PingPongAttackConfiguration.MaximumDistanceToFail, PingPongAttackConfiguration.MaximumDistanceToReflect);
			// The highlight is added only until the player first slashes an orb.
			if (!mHasPlayerAlreadyHitAPingPong) {
				mPingPongProjectile.gameObject.AddComponent<TinyFishHighlightable_PingPongOrb>();
				MainCharacter.Instance.OnEnergyTurretSummonedOrb(mPingPongProjectile);
			}
			mPingPongProjectile.Removed += OnPingPongProjectileRemoved;
			mPingPongProjectile.RemovedFromArea += OnPingPongProjectileRemovedFromArea;
			mPingPongProjectile.DamageCaused += OnPingPongProjectileDamageCaused;
			mPingPongProjectile.SlashReceived += OnPingPongProjectileSlashReceived;
			mPingPongProjectile.ArrivedOnFailPosition += OnPingPongProjectileArrivedOnFailPosition;
            mPingPongProjectile.ArrivedOnLaunchPosition += OnPingPongProjectileArrivedOnLaunchPosition;
			
			// Keeps the orb from colliding with the boss's own collider.
			Physics.IgnoreCollision(mPingPongProjectile.SceneCollider, SceneColliderContainer.Collider);

			mOriginalPingPongProjectileParent = mPingPongProjectile.transform.parent;
			mPingPongProjectile.transform.parent = _pingPongExit;
	        mPingPongProjectile.PlayScaleAnimation(1);
        }
		
		/// <summary>
		/// Should be called on PingPongBeat at the end
		/// </summary>
        private void OnPingPongAttackEnd()
		{
			// The aim is read while the orb is still parented, then the orb is detached before
			// Launch so it moves freely.
			var differenceFromOrbToCharacter = GetNormalizedDifferenceFromPingPongToMainCharacter(mPingPongProjectile);
			mPingPongProjectile.transform.parent = mOriginalPingPongProjectileParent;
			
			mPingPongProjectile.Launch(PingPongAttackConfiguration.ProjectileVelocity, differenceFromOrbToCharacter, PingPongAttackConfiguration.Damage, GetCompensatedPingPongExitPosition(mPingPongProjectile), mPingPongProjectile.transform.position);
        }
		
		/// <summary>
		/// Should be called on PingPongSuccess on the frame that the ball returns to Libra
		/// </summary>
        private void OnPingPongPing() {
			
			// Sends the orb back toward the player's current position after it has hit someone.
			var differenceFromOrbToCharacter = GetNormalizedDifferenceFromPingPongToMainCharacter(mPingPongProjectile);
			mPingPongProjectile.Reflect(differenceFromOrbToCharacter, null, false);
        }
		
		/// <summary>
		/// Should be called on PingPongSuccess at the end
		/// </summary>
        private void OnPingPongSuccessEnd() {
			
			OnAttackEnded();
		}
		
		/// <summary>
		/// Should be called on PingPongFail on frame 35
		/// </summary>
        private void OnPingPongFailStart()
        {
			// A failed rally switches off every trap group, center included, and pushes the body
			// out in Z from 0 to HitZOffset over the full fail clip.
			DeactivateAllTrapGroups();
			PlayWingsAnimation(WingAnimations.WingPingPongFail);
            SoundManager.SkyPongDamageEnergy();

            var totalAnimationTime = Animator.GetClip(PING_PONG_FAIL_ANIMATION).length;
            
            DoZAnimation(totalAnimationTime, 0, Configuration.HitZOffset, _zTravelCurve, () => { });
        }
		
		/// <summary>
		/// Should be called on PingPongFall on frame 7
		/// </summary>
        private void OnPingPongFallStart()
        {
			PlayWingsAnimation(WingAnimations.WingPingPongFall);
			
            var totalAnimationTime = Animator.GetClip(PING_PONG_FALL_ANIMATION).length;
			// Only part of the fall clip moves the body; for example, a 2 s clip with a fraction
			// of 0.5 gives 1 s of shrinking and falling.
			var totalMovementTime = totalAnimationTime * PingPongAttackConfiguration.PercentageTimeToFall;
			
			var scaleFactor = PingPongAttackConfiguration.ScaleDownFactor;
			// Shrinks x and z by ScaleDownFactor and keeps y.
			var finalScale = new Vector3(mOriginalEmptyScale.x*scaleFactor, mOriginalEmptyScale.y, mOriginalEmptyScale.z*scaleFactor);
			mScaleDownAnimation = new GameobjectAbsoluteScaleAnimation(new float[] {totalMovementTime}, new ValueType[] {finalScale}, mOriginalEmptyScale, false);
			CodeAnimationManager.Instance.ActivateAnimation(mScaleDownAnimation, new object[] {_emptyFix.gameObject}, false, 1);
			
			// Lands from flying to ground height. The callback spawns the landing particles, and
			// because the move goes downward, InternalFixedUpdate then shakes the camera and
			// changes sorting.
			DoYAnimation(totalMovementTime, Configuration.FlyingYPosition, Configuration.GroundYPosition, _fallCurve, () =>
			{
				var fallFx = ParticleRetriever.GetParticle(ParticleAlias.CydevexBossFall);
				fallFx.transform.position = _fallParticleExit.position;
				fallFx.Restart();
			});
		}
		
		/// <summary>
		/// Should be called on PingPongStunned on frame 6
		/// </summary>
        private void OnPingPongStunnedStart() {
        }
		
		/// <summary>
		/// Should be called on PingPongRising on frame 12
		/// </summary>
        private void OnPingPongRiseStart()
        {
			// Reverses the fall over the same fraction of the rise clip: scale goes back to the
			// original from the current scale, Y goes ground to flying, and Z goes from HitZOffset
			// back to 0.
			PlayWingsAnimation(WingAnimations.WingPingPongRising);

            var totalAnimationTime = Animator.GetClip(PING_PONG_RISING_ANIMATION).length;
            var totalMovementTime = totalAnimationTime * PingPongAttackConfiguration.PercentageTimeToRise;
            
            mScaleUpAnimation = new GameobjectAbsoluteScaleAnimation(new float[] {totalMovementTime}, new ValueType[] {mOriginalEmptyScale}, _emptyFix.transform.localScale, false);
			CodeAnimationManager.Instance.ActivateAnimation(mScaleUpAnimation, new object[] {_emptyFix.gameObject}, false, 1);
			
			var fallFx = ParticleRetriever.GetParticle(ParticleAlias.CydevexBossRise);
			fallFx.transform.position = _riseParticleExit.position;
			fallFx.Restart();

			DoYAnimation(totalMovementTime, Configuration.GroundYPosition, Configuration.FlyingYPosition, _riseCurve, () => { });
			
			DoZAnimation(totalMovementTime, Configuration.HitZOffset, 0, _zTravelCurve, () => { });
		}
		
		/// <summary>
		/// Should be called on PingPongRising at the end
		/// </summary>
        private void OnPingPongRiseEnd()
        {
			// After a fall every group is off, so nothing is deactivated and a forced
			// trap-management attack switches the center group back on.
			_shadow.PlayAnimation(CydevexShadow.Animations.Idle);
			mTrapGroupToDeactivateIndex = null;
			mTrapGroupToActivateIndex = CenterTrapGroupIndex;
            RunPreAttackAndPlayAttackAnimation(CydevexBossAttackType.TrapManagement);
        }
		
		/// <summary>
		/// Should be called on SuperRayIdle at the 32nd frame
		/// </summary>
        private void OnSuperRayStartupEnd()
        {
			// Shows the orb, grows it from InitialOrbScale to FinalOrbScale over OrbScaleTime, and
			// schedules the ray to fire after ChargingTime. The camera shakes for that same time.
			_deathRayOrbSprite.gameObject.SetActive(true);
			_deathRayOrbSprite.transform.localScale = Vector3.one;
			var initialScale = new Vector3(DeathRayAttackConfiguration.InitialOrbScale, DeathRayAttackConfiguration.InitialOrbScale, 1);
			var finalScale = new Vector3(DeathRayAttackConfiguration.FinalOrbScale, DeathRayAttackConfiguration.FinalOrbScale, 1);
			mDeathRayOrbScaleAnimation = new GameobjectRelativeScaleAnimation(new float[] {DeathRayAttackConfiguration.OrbScaleTime}, new ValueType[] {finalScale}, initialScale, false);
			CodeAnimationManager.Instance.ActivateAnimation(mDeathRayOrbScaleAnimation, new object[] {_deathRayOrbSprite.gameObject}, false, 1);
			
			mChargingDeathRayEndSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, StartDeathRayAttack, 1, DeathRayAttackConfiguration.ChargingTime);
			PlayRayChargingCameraShake();
		}
		
		/// <summary>
		/// Should be called on SuperRayDescent at the 15th frame
		/// </summary>
        private void OnSuperRayRecoveryEnd()
        {
			// Either this or OnDeathRayRecoveryArrive may come first; EvaluateDeathRayAttackEnd
			// waits for both.
			mDeathRayRecoveryAnimationEnded = true;
			EvaluateDeathRayAttackEnd();
		}

        /// <summary>
        /// Timed from the wing rising clip. After the rise, the boss moves to
        /// FinalAnimationFinalZPosition over FinalAnimationExitTime and then finishes dying.
        /// </summary>
        private void OnDeathRiseStart()
        {
            var totalAnimationTime = _wingsAnimator.GetClip(WING_PING_PONG_RISING_ANIMATION).length;
			
            mScaleUpAnimation = new GameobjectAbsoluteScaleAnimation(new float[] {totalAnimationTime}, new ValueType[] {mOriginalEmptyScale}, _emptyFix.transform.localScale, false);
			CodeAnimationManager.Instance.ActivateAnimation(mScaleUpAnimation, new object[] {_emptyFix.gameObject}, false, 1);

			PlayWingsAnimation(WingAnimations.WingPingPongRising);
			
			DoYAnimation(totalAnimationTime, Configuration.GroundYPosition, Configuration.FlyingYPosition, _riseCurve, () =>
			{
				var finalPosition = new Vector3(Position.x, Position.y, Configuration.FinalAnimationFinalZPosition);
				MoveToPosition(new FixedTimeProvider(Configuration.FinalAnimationExitTime, Position, finalPosition), OnBossLeave);
			});
        }
		
		private void OnBossLeave()
		{
			OnEndDying();
		}
		
		#endregion
        
        private void OnFinishedSecondPresentationInvoked(BaseBoss boss)
        {
            _shadow.transform.parent = transform;
        }
        
        /// <summary>
        /// The end animation's frame callback, OnExplosiveOrbsAttackEnd, closes the attack.
        /// </summary>
        private void OnBarrelFinishedShooting(CydevexBarrel barrel)
        {
            Animator.SetTrigger(Animations.GuidedShotConjurationEnd.ToString());
        }

        private void OnProjectileCreated(CydevexBossExplosiveProjectile projectile)
        {
            Physics.IgnoreCollision(projectile.SceneCollider, SceneColliderContainer.Collider);
        }
		
		private void OnIntro01()
		{
			SoundManager.SkyIntro01();
		}
		
        private void OnWingFlap()
        {
            SoundManager.SkyWingFlap(this.transform.position);
        }

        private void OnSkyPongCast()
        {
            SoundManager.SkyPongCast();
        }

        private void OnSkyPongBallHit()
        {
            SoundManager.SkyPongBallHit();
        }
        
        private void OnSkyPongReflected()
        {
            SoundManager.SkyPongReflected();
        }

        private void OnSkyPongDmgPlayerLaugh()
        {
            SoundManager.SkyPongDamagePlayerLaugh();
        }

        private void OnSkyPongBossDmgTaken()
        {
            SoundManager.SkyPongDmgTaken();
        }

        private void OnSkyPongBossFall()
        {
            SoundManager.SkyPongBossFall();
        }

        private void OnSkyPongStunned()
        {
            SoundManager.SkyPongBossStunned();
        }

        private void OnSkyPongRise()
        {
            SoundManager.SkyPongRise();
        }

        private void OnSkySpikeChange()
        {
            SoundManager.SkySpikeChange();
        }

        private void OnSkyRayCharge()
        {
            SoundManager.SkyRayCharge();
        }

        private void OnSkyRayFire()
        {
            SoundManager.SkyRayFire();
        }

        private void OnSkyIdle()
        {
            SoundManager.SkyIdle();
        }

        private void OnSkyShotCast()
        {
            SoundManager.SkyShotCast();
        }

        private void OnSkyShotFire()
        {
            SoundManager.SkyShotFire();
        }

        private void OnSkyShotImpact()
        {
            SoundManager.SkyShotImpact();
        }
        
        #region Ping_Pong_Orb_Callbacks

        private Vector3 GetNormalizedDifferenceFromPingPongToMainCharacter(CydevexBossPingPongProjectile projectile)
        {
			var projectilePosition = projectile.transform.position;
			var mainCharacterPosition = MainCharacter.Instance.Position;
			var differenceVector = mainCharacterPosition - projectilePosition;
			var normalizedVector = differenceVector.NormalizedIgnoringY();

			return normalizedVector;
        }

        /// <summary>
        /// A hit on anyone plays the success animation, whose frames return the orb through
        /// OnPingPongPing and end the attack in OnPingPongSuccessEnd.
        /// </summary>
        private void OnPingPongProjectileDamageCaused(BaseEnemyProjectile baseEnemyProjectile, Character character)
		{
			Animator.SetTrigger(Animations.PingPongSuccess.ToString());
		}

        /// <summary>
        /// Ignored until a reflect roll has failed; then the orb is removed and the boss takes the
        /// hit, starting the fail, fall and rise sequence.
        /// </summary>
        private void OnPingPongProjectileArrivedOnFailPosition(CydevexBossPingPongProjectile projectile)
        {
			if (mWillFailPingPongAttack) {

                 mPingPongProjectile.Remove();
                ApplyHitEffect();
                PlayMediumCameraShake();
				Animator.SetTrigger(Animations.PingPongFail.ToString());
			}
		}

        /// <summary>
        /// Each return to the boss rolls against the current chance. For example, chance 0.8, decay
        /// 0.1 and minimum 0.3: a roll of 0.5 returns the orb and drops the chance to 0.7. A roll
        /// of 0.9 only marks the rally to fail at the fail position.
        /// </summary>
        private void OnPingPongProjectileArrivedOnLaunchPosition(CydevexBossPingPongProjectile projectile)
        {
            if (!mWillFailPingPongAttack) {

                var chance = UnityEngine.Random.Range(0f, 1f);
                if (chance <= mCurrentPingPongReflectChance) {

                    mCurrentPingPongReflectChance = UnityEngine.Mathf.Max(mCurrentPingPongReflectChance - PingPongAttackConfiguration.DecayChanceToReflect, PingPongAttackConfiguration.MinimumChanceToReflect);

                    Animator.SetTrigger(Animations.PingPongBeat.ToString());
                }
                else {

                    mWillFailPingPongAttack = true;
                }
            }
        }

        /// <summary>
        /// A player slash sends the orb toward the boss's adjusted exit point and turns off
        /// highlights for later orbs.
        /// </summary>
        private void OnPingPongProjectileSlashReceived(CydevexBossPingPongProjectile projectile, Collider collider)
        {
			var normalizedVector = (GetCompensatedPingPongExitPosition(projectile) - projectile.transform.position).NormalizedIgnoringY();
			projectile.Reflect(normalizedVector, collider, true);
			mHasPlayerAlreadyHitAPingPong = true;
        }

        /// <summary>
        /// Shifts the exit point along +Z by the exit-minus-orb height difference; for example,
        /// exit y 5 and orb y 1 give the exit position + (0, 0, 4).
        /// </summary>
        private Vector3 GetCompensatedPingPongExitPosition(CydevexBossPingPongProjectile projectile)
		{
			var differenceFromHeadToOrb = _pingPongExit.position.y - projectile.transform.position.y;
			var compensatedTransformPosition = _pingPongExit.position + Vector3.forward * differenceFromHeadToOrb;
			
			return compensatedTransformPosition;
		}

        /// <summary>
        /// Undoes every subscription made in OnPingPongProjectileCast and clears the reference, so
        /// later events from this orb no longer reach the boss.
        /// </summary>
        private void OnPingPongProjectileRemoved(BaseProjectile projectile)
        {
			projectile.Removed -= OnPingPongProjectileRemoved;
			projectile.RemovedFromArea -= OnPingPongProjectileRemovedFromArea;
			(projectile as CydevexBossPingPongProjectile).DamageCaused -= OnPingPongProjectileDamageCaused;
            (projectile as CydevexBossPingPongProjectile).SlashReceived -= OnPingPongProjectileSlashReceived;
            mPingPongProjectile.ArrivedOnFailPosition -= OnPingPongProjectileArrivedOnFailPosition;
			(projectile as CydevexBossPingPongProjectile).ArrivedOnLaunchPosition -= OnPingPongProjectileArrivedOnLaunchPosition;
			mPingPongProjectile = null;
			TryRemoveOrbsHighlightable(projectile as CydevexBossPingPongProjectile);
        }
		
        /// <summary>
        /// An orb that leaves the area ends the ping-pong attack.
        /// </summary>
        private void OnPingPongProjectileRemovedFromArea(BaseProjectile projectile)
        {
            OnAttackEnded();
            TryRemoveOrbsHighlightable(projectile as CydevexBossPingPongProjectile);
        }

        private void TryRemoveOrbsHighlightable(CydevexBossPingPongProjectile orb)
        {
            if (orb.GetComponent<TinyFishHighlightable_PingPongOrb>() != null) {
                
                Destroy(orb.GetComponent<TinyFishHighlightable_PingPongOrb>());
            }
        }

        #endregion

        /// <summary>
        /// Fall and rise also play the matching shadow animation; other wing states leave the
        /// shadow as it is.
        /// </summary>
        private void PlayWingsAnimation(WingAnimations wingAnimation)
        {
			_wingsAnimator.Play(wingAnimation.ToString());
			
			switch (wingAnimation) {
				
				case WingAnimations.WingPingPongFall:
					_shadow.PlayAnimation(CydevexShadow.Animations.Fall);
					break;
				case WingAnimations.WingPingPongRising:
					_shadow.PlayAnimation(CydevexShadow.Animations.Rising);
					break;
			}
        }

        /// <summary>
        /// Only x and z follow _emptyFix, so the shadow stays on its own height while the body
        /// rises and falls.
        /// </summary>
        private void UpdateShadowPosition()
		{
			_shadow.transform.position = new Vector3(_emptyFix.position.x + mShadowOffset.x, _shadow.transform.position.y, _emptyFix.position.z + mShadowOffset.z);
		}
		
		/// <summary>
		/// Uses a single slot, so a new call replaces any Y move in progress along with its
		/// callback. Upward moves also set the sorting initial value at the start.
		/// </summary>
		private void DoYAnimation(float totalTime, float initialYValue, float destinationYValue, CustomCurve curveToUse, Action endCallback = null)
		{
			mTotalYAnimationTime = totalTime;
			mCurrentYAnimationTime = 0;
			mYAnimationInitialValue = initialYValue;
			mYAnimationDestinationValue = destinationYValue;
			mCurrentYAnimationCurve = curveToUse;
			mYAnimationEndCallback = endCallback;
			mIsMakingYAnimation = true;
			
			if (destinationYValue > initialYValue) {
				mManualSortingScript.ChangeInitialValue(32000);      
			}
		}

		private void DoZAnimation(float totalTime, float initialZValue, float destinationZValue, CustomCurve curveToUse, Action endCallback = null)
		{
			mTotalZAnimationTime = totalTime;
			mCurrentZAnimationTime = 0;
			mZAnimationInitialValue = initialZValue;
			mZAnimationDestinationValue = destinationZValue;
			mCurrentZAnimationCurve = curveToUse;
            mZAnimationEndCallback = endCallback;
			mIsMakingZAnimation = true;
		}

        /// <summary>
        /// Casts the picker's int result back to the attack enum it was registered with.
        /// </summary>
        private CydevexBossAttackType SortNextAttack()
        {
            return (CydevexBossAttackType)mTankSequenceManager.SortSequence();
        }
		
		#region Trap_Control
		
		/// <summary>
		/// Uses a longer second argument than the single-group calls below.
		/// </summary>
		private void DeactivateAllTrapGroups()
		{
			foreach (var trapGroup in _trapGroups) {

				trapGroup.SetActivated(false, 2.25f);
			}
		}
		
		private void DeactivateTrapGroup(int index)
		{
			var trapGroup = _trapGroups[index];
			
			trapGroup.SetActivated(false, 1f);
		}
		
		private void ActivateTrapGroup(int index)
		{
			var trapGroup = _trapGroups[index];
			
			trapGroup.SetActivated(true, 1f);
		}
		
		/// <summary>
		/// Candidates are all groups except the center and the last pick; for example, three groups
		/// plus the center with last pick 1 leave groups 0 and 2. At least one candidate must
		/// remain, or the list indexing below throws.
		/// </summary>
		private int SortTrapGroupToActivate()
        {
            var compensatedList = new List<CydevexTrapGroup>();

            for (var i = 0; i < _trapGroups.Count; i++) {
                
                if (i != CenterTrapGroupIndex) {
                    if (!mLastSortedTrapGroupIndex.HasValue
						|| i != mLastSortedTrapGroupIndex.Value) {
						
						compensatedList.Add(_trapGroups[i]);
					}
				}
			}

            var sorted = UnityEngine.Random.Range(0, compensatedList.Count);
            var sortedTrapGroup = compensatedList[sorted];

			var sortedIndex = _trapGroups.IndexOf(sortedTrapGroup);
			mLastSortedTrapGroupIndex = sortedIndex;
			
			return sortedIndex;
		}
		
		#endregion
		
		#region Death_Ray
		
		/// <summary>
		/// Only the trigger and phase change here; OnSuperRayStartupEnd, called from that
		/// animation, schedules the firing.
		/// </summary>
		private void StartDeathRayCharge()
		{
			mCurrentDeathRayPhase = DeathRayAttackPhase.Charging;
			Animator.SetTrigger(Animations.SuperRayStart.ToString());
		}
		
		/// <summary>
		/// Ends the charge: the orb is hidden, the ray begins, "Attacking" triggers the firing
		/// animation, and recovery is scheduled after AttackingTime.
		/// </summary>
		private void StartDeathRayAttack()
		{
			_deathRayOrbSprite.gameObject.SetActive(false);
			_deathRay.Begin();
			mCurrentDeathRayPhase = DeathRayAttackPhase.Attacking;
			StateMachine.SetState("Attacking");
			mAttackDeathRayEndSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, StartDeathRayRecovery, 1, DeathRayAttackConfiguration.AttackingTime);
			PlayRayShootingCameraShake();
		}

		/// <summary>
		/// Stops the ray and returns to the central x and z at ReturnVelocity, keeping the current
		/// y.
		/// </summary>
		private void StartDeathRayRecovery()
		{
			_deathRay.End();
			mCurrentDeathRayPhase = DeathRayAttackPhase.Recovering;
			StateMachine.SetState("Recovering");
			
			var destinationPosition = new Vector3(mCentralPosition.x, this.Position.y, mCentralPosition.z);
			
			var velocityProvider = new FixedFollowerVelocityProvider(
				DeathRayAttackConfiguration.ReturnVelocity,
				this.Position,
				destinationPosition);
			
			MoveToPosition(velocityProvider, OnDeathRayRecoveryArrive);
		}
		
		private void OnDeathRayRecoveryArrive()
		{
			mDeathRayRecoveryMoveToEnded = true;
			EvaluateDeathRayAttackEnd();
		}
		
		/// <summary>
		/// Clearing the phase here stops InternalFixedUpdate from treating the boss as in a death
		/// ray.
		/// </summary>
		private void EvaluateDeathRayAttackEnd()
		{
			if (mDeathRayRecoveryAnimationEnded
				&& mDeathRayRecoveryMoveToEnded) {
				
				mCurrentDeathRayPhase = null;
				OnAttackEnded();
			}
		}
		
		#endregion
		
		/// <summary>
		/// The damage sound plays even on a dead boss. Returns false only if already dead; a hit
		/// that ReceiveDamage does not survive switches to "Dead" and runs death handling.
		/// </summary>
		private bool OnHitTook(Vector3 normalizedDirection, int damage, float? distanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
        {
			SoundManager.SkyDamageTaken();
			
			if (this.IsDead)
			{
				return false;
			}
			
			if(this.ReceiveDamage(damage))
			{
				if (afterKnockbackAction != null)
                {
                    afterKnockbackAction(this);
                }
            }
			else
			{
				StateMachine.SetState("Dead");
				OnDeath();
			}
                            
            return true;
        }

        /// <summary>
        /// Enters Idle first, then runs the action after preDelay, or at once when the delay is
        /// about 0.
        /// </summary>
        private void RunPreActionAndSetState(float preDelay, Action afterPreDelayAction)
        {
            StateMachine.SetState("Idle");
            
            if (!Mathf.Approximately(preDelay, 0))
            {
                mPreDelaySchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, afterPreDelayAction, 1, preDelay);
            }
            else
            {
                afterPreDelayAction();
            }
        }

        /// <summary>
        /// CurrentAttack is set before the delayed switch to "Attacking", so InternalOnStateChanged
        /// can choose the right trigger.
        /// </summary>
        private void RunPreAttackAndPlayAttackAnimation(CydevexBossAttackType attackType)
        {
            CurrentAttack = attackType;
            
            var configuration = GetAttackConfiguration(CurrentAttack.Value);
            Action pendingAfterPreDelayAction = () =>
            {
                StateMachine.SetState("Attacking");
            };
            
            RunPreActionAndSetState(configuration.PreAttackDelay, pendingAfterPreDelayAction);
        }
		
		/// <summary>
		/// Idle during the post-attack delay, then the next attack is drawn; with a delay of about
		/// 0 it is drawn at once.
		/// </summary>
		private void OnAttackEnded()
		{
			StateMachine.SetState("Idle");
			
			var attackConfiguration = GetAttackConfiguration(CurrentAttack.Value);
			var posAttackDelay = attackConfiguration.PosAttackDelay;
			
			if (!Mathf.Approximately(posAttackDelay, 0))
            {
                mPosDelaySchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, EvaluateNextAttack, 1, posAttackDelay);
            }
			else
			{
				EvaluateNextAttack();
			}
		}

        private void CallAttackMethod(CydevexBossAttackType attackType)
        {
            switch (attackType)
            {
                case CydevexBossAttackType.DeathRay:
                    SetDeathRayAttack();
                    break;
				
                case CydevexBossAttackType.ExplosiveOrbs:
                    SetExplosiveOrbAttack();
                    break;
                
				case CydevexBossAttackType.PingPong:
                    SetPingPongAttack();
                    break;
				
				case CydevexBossAttackType.TrapManagement:
					SetTrapManagementAttack();
					break;
            }
        }

        private void SetExplosiveOrbAttack()
        {
            RunPreAttackAndPlayAttackAnimation(CydevexBossAttackType.ExplosiveOrbs);
        }

        /// <summary>
        /// Each ping-pong attack starts with a fresh reflect chance and without a pending failure.
        /// </summary>
        private void SetPingPongAttack()
        {
            
            mCurrentPingPongReflectChance = PingPongAttackConfiguration.StartingChanceToReflect;
			mWillFailPingPongAttack = false;
            RunPreAttackAndPlayAttackAnimation(CydevexBossAttackType.PingPong);
        }
		
		/// <summary>
		/// The previous pick becomes the group to switch off, and a new non-center group is picked
		/// to switch on.
		/// </summary>
		private void SetTrapManagementAttack()
		{
			mTrapGroupToDeactivateIndex = mLastSortedTrapGroupIndex;
			mTrapGroupToActivateIndex = SortTrapGroupToActivate();
			RunPreAttackAndPlayAttackAnimation(CydevexBossAttackType.TrapManagement);
		}
		
		/// <summary>
		/// CurrentAttack changes only after the pre-attack delay, and the Aggressive state keeps
		/// the idle animation while pursuit runs. Both recovery flags are cleared first so that a
		/// finished ray cannot end this one early.
		/// </summary>
		private void SetDeathRayAttack()
		{
			Action pendingAfterPreDelayAction = () =>
            {
				CurrentAttack = CydevexBossAttackType.DeathRay;
				mCurrentDeathRayPhase = DeathRayAttackPhase.Pursuing;
				StateMachine.SetState("Aggressive");
			};
			mDeathRayRecoveryAnimationEnded = false;
			mDeathRayRecoveryMoveToEnded = false;
			RunPreActionAndSetState(DeathRayAttackConfiguration.PreAttackDelay, pendingAfterPreDelayAction);
		}
		
		/// <summary>
		/// Draws a weighted attack and starts it; this is both the first step of the fight and the
		/// step after every attack.
		/// </summary>
		private void EvaluateNextAttack()
		{
			var attackType = SortNextAttack();
			CallAttackMethod(attackType);
		}

		/// <summary>
		/// Stops whatever schedules and code animations have been created; references are kept, so
		/// later pause changes still reach them.
		/// </summary>
		private void StopSchedulesAndAnimations()
		{
			if (mPreDelaySchedulePayload != null) {

				mPreDelaySchedulePayload.Stop();
			}
			if (mPosDelaySchedulePayload != null) {

				mPosDelaySchedulePayload.Stop();
			}
			if (mChargingDeathRayEndSchedulePayload != null) {

				mChargingDeathRayEndSchedulePayload.Stop();
			}
			if (mAttackDeathRayEndSchedulePayload != null) {

				mAttackDeathRayEndSchedulePayload.Stop();
			}
			if (mDeathRayOrbScaleAnimation != null) {

				CodeAnimationManager.Instance.StopAndRemoveAnimation(mDeathRayOrbScaleAnimation);   
			}
			if (mScaleDownAnimation != null) {

				CodeAnimationManager.Instance.StopAndRemoveAnimation(mScaleDownAnimation);   
			}
			if (mScaleUpAnimation != null) {

				CodeAnimationManager.Instance.StopAndRemoveAnimation(mScaleUpAnimation);   
			}
		}
        
        #region Public_Methods
        
        /// <summary>
        /// Traps and hooks have no effect on this boss.
        /// </summary>
        public override bool OnTrapHit(Trap trap, Collider referenceCollider)
        {
            return false;
        }

        public override bool OnHookAttach(Hook hook)
        {
            return false;
        }

        /// <summary>
        /// Direction from the hit source toward the boss.
        /// </summary>
        public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
        {
            var differenceVector = this.Position - referenceTransform.position;
            var normalVector = differenceVector.NormalizedIgnoringY();
            
			return OnHitTook(normalVector, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }
        
        public override void PlayFirstPresentation()
        {
            base.PlayFirstPresentation();
			// Tells the wing bridge the boss is active; OnEndDying sets it back.
			this.GetComponentInChildren<WingsAnimationBridge>().IsBossActive = true;
        }
		
		protected override void OnEndDying() {
			base.OnEndDying();
			this.GetComponentInChildren<WingsAnimationBridge>().IsBossActive = false;
		}
        
        #endregion

        #region Shakes
        
        private void PlayMediumCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(7f, 15f, .4f, 12, false);
        }
        
        private void PlayRoarCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(7f, 15f, .6f, 18, false);
        }
        
        private void PlayStrongCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(10f, 30f, .8f, 25, false);
        }
        
        private void PlayRayChargingCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(5f, 10f, DeathRayAttackConfiguration.ChargingTime, 50, false);
        }
        
        private void PlayRayShootingCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(5f, 10f, DeathRayAttackConfiguration.AttackingTime-1.15f, 130, true);
        }
        
        #endregion
    }
}
