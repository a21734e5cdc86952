/*
 * Runs the shaman boss fight as a cycle of states. FireProjectiles, MakeAreaAttack and
 * StartMultiplication each put the boss in Idle and wait a configured pre-delay through
 * GameTimeScheduler, or run at once if that delay is about zero. They then move to Attacking or
 * Multiplying. InternalOnStateChanged turns each state into an animator trigger, and the private
 * On… handlers fire projectiles, create and explode the area attack, or end the attack. After a
 * post-delay, ActionEnded is raised. Pending schedules pause with the boss and are stopped on
 * death or destroy. Copies (IsCopy) disappear on any hit instead of taking damage.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Projectiles;
using peldador.Cydevex.Traps;
using peldador.Cydevex.Weapons;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

#endregion

namespace peldador.Cydevex.Characters.Bosses
{
	public class ShamanBoss : BaseBoss
	{
		#region Instance Methods

		/// <summary>
		/// Shot count is checked after each shot. With 3, the first two ends trigger
		/// RangedAttackShoot and the third triggers RangedAttackEnd.
		/// </summary>
		public void FireProjectiles(int numberOfProjectiles)
		{
			mNumberOfProjectilesToShoot = numberOfProjectiles;
			mNumberOfShotProjectiles = 0;

			RunPreAttackAndPlayAttackAnimation(ShamanBossAttackType.Ranged);
		}

		public void MakeAreaAttack()
		{
			RunPreAttackAndPlayAttackAnimation(ShamanBossAttackType.AreaRanged);
		}

		/// <summary>
		/// Skips the Attacking state and attack configurations. It waits MultiplicationPreDelay,
		/// then enters Multiplying and raises MultiplicationStarted.
		/// </summary>
		public void StartMultiplication()
		{
			var preDelay = Configuration.MultiplicationPreDelay;

			Action afterPreDelayAction = () =>
			{
				StateMachine.SetState("Multiplying");

				MultiplicationStarted(this);
			};

			RunPreActionAndSetState(preDelay, afterPreDelayAction);
		}

		public void PlayIdleAnimation()
		{
			Animator.SetTrigger(Animations.Idle.ToString());
		}

		public void PlayMovingAnimation()
		{
			Animator.SetTrigger(Animations.Moving.ToString());
		}

		public void PlayMultiplicationAnimation()
		{
			Animator.SetTrigger(Animations.Multiply.ToString());
		}

		/// <summary>
		/// Plays Idle directly, because InternalOnStateChanged has no case for Multiplying and so
		/// sets no trigger for it.
		/// </summary>
		public void SetMultiplicationState()
		{
			ForcePlayIdleAnimation();

			StateMachine.SetState("Multiplying");
		}

		public void ApplyMultiplicationPosDelay()
		{
			RunPosActionAndInvokeAttackEndedEvent(Configuration.MultiplicationPosDelay);
		}

		/// <summary>
		/// Entering Damaged starts the Disappear animation, turns off collisions and raises
		/// DisappearanceStarted. Any live area attack is also removed.
		/// </summary>
		public void Disappear()
		{
			StateMachine.SetState("Damaged");
			TryRemoveAreaAttack();
		}

		private void OnEndMultiplying()
		{
			MultiplicationEnded(this);
		}

		private void OnEndDisappearing()
		{
			if (DisappearanceEnded != null)
			{
				DisappearanceEnded(this);
			}
		}

		/// <summary>
		/// Creates the area attack that follows the main character. The Removed subscription lets
		/// mAreaAttack be cleared when it goes away.
		/// </summary>
		private void OnStartConjuring()
		{
			mAreaAttack = ShamanBossAreaAttack.Create(MainCharacter.Instance,
													  AreaRangedAttackConfiguration.PursuitVelocity,
													  AreaRangedAttackConfiguration.Damage);

			mAreaAttack.Removed += OnAreaAttackRemoved;
		}

		/// <summary>
		/// Needs OnStartConjuring to have run earlier in the same conjuring, or mAreaAttack is null
		/// here.
		/// </summary>
		private void OnConjurationEffect()
		{
			mAreaAttack.Explode();
		}

		private void OnEndConjuring()
		{
			OnAttackAnimationEnded();
		}

		/// <summary>
		/// Turns the boss toward the main character, then spawns one projectile. The spawn point is
		/// the exit transform adjusted by GetMaskedZPosition with the main character's collider
		/// center height, and the aim runs from that point to the character.
		/// </summary>
		private void OnFireProjectile()
		{
			var differenceVector = GetDifferenceVectorToMainCharacter();
			CurrentLookingDirection = differenceVector.GetDirectionFromOffset();

			var projectileExitPosition = _projectileExit.position;
			var position = projectileExitPosition.GetMaskedZPosition(MainCharacter.Instance.SceneColliderContainer.Collider.bounds.center.y);

			var targetDifference = MainCharacter.Instance.Position - position;
			var normalized = targetDifference.NormalizedIgnoringY();

			var area = AreaManager.Instance.CurrentArea;

			ShamanBossProjectile.Create(position, RangedAttackConfiguration.ProjectileVelocity, RangedAttackConfiguration.Damage, normalized, area, gameObject);

			mNumberOfShotProjectiles++;
		}

		private void OnEndFiringProjectile()
		{
			var nextIsEnd = mNumberOfShotProjectiles >= mNumberOfProjectilesToShoot;
			Animator.SetTrigger((nextIsEnd ? Animations.RangedAttackEnd : Animations.RangedAttackShoot).ToString());
		}

		private void OnEndFiringAllProjectiles()
		{
			OnAttackAnimationEnded();
		}

		#endregion

		private void OnIntroBegin()
		{
			SoundManager.ShmIntro(Position);
			SoundManager.ShmSfxLoopPlay(Position);
		}

		private void OnConjurationBegin()
		{
			SoundManager.ShmConjuration(Position);
		}

		private void OnMoveStart()
		{
			SoundManager.ShmMoveLoopPlay(Position);
		}

		private void OnMoveEnd()
		{
			SoundManager.ShmMoveLoopStop();
			SoundManager.ShmMoveEnd(Position);
		}

		private void OnIdle()
		{
			SoundManager.ShmIdle(Position);
		}

		private void OnRanged1()
		{
			SoundManager.ShmRanged1(Position);
		}

		private void OnRanged2()
		{
			SoundManager.ShmRanged2(Position);
		}

		private void OnRanged3()
		{
			SoundManager.ShmRanged3(Position);
		}

		private void OnMultiply()
		{
			SoundManager.ShmMultiply(Position);
		}

		private void OnDisapear()
		{
			SoundManager.ShmDisapear(Position);
		}

		private void OnDying()
		{
			SoundManager.ShmSfxLoopStop();
			SoundManager.ShmDying(Position);
		}

		#region Instance Methods

		/// <summary>
		/// These state strings must match those passed to SetState and compared in
		/// InternalOnStateChanged.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			Rigidbody.mass = HEAVY_MASS;

			StateMachine.AddState("WalkingAround");
			StateMachine.AddState("Multiplying");
			StateMachine.AddState("Attacking");
		}

		protected override void Start()
		{
			base.Start();

			var mainCharacter = MainCharacter.Instance;
			var fishingRod = mainCharacter.FishingRod;

			fishingRod.Slasher.AddIgnoredSceneCollider(SceneColliderContainer.Collider);
		}

		/// <summary>
		/// Trigger names are the Animations member names, so the animator's parameters must use the
		/// same spellings.
		/// </summary>
		protected override IEnumerable<string> GetAnimationTriggers()
		{
			return Enum.GetValues(typeof (Animations)).Cast<Animations>().Select(animation => animation.ToString());
		}

		protected override void InternalOnStateChanged(StateMachineManager stateMachine)
		{
			var currentState = stateMachine.CurrentState;

			switch (currentState.ToString())
			{
				case "Idle":
					PlayIdleAnimation();
					break;

				case "WalkingAround":
					PlayMovingAnimation();
					break;

				// If CurrentAttack is null, no attack animation starts.
				case "Attacking":
					if (CurrentAttack != null)
					{
						switch (CurrentAttack)
						{
							case ShamanBossAttackType.Ranged:
								Animator.SetTrigger(Animations.RangedAttackBegin.ToString());
								break;

							case ShamanBossAttackType.AreaRanged:
								Animator.SetTrigger(Animations.Conjuring.ToString());
								break;
						}
					}
					break;

				case "Damaged":
					Animator.SetTrigger(Animations.Disappear.ToString());
					SetCollisions(false);

					DisappearanceStarted(this);
					break;

				case "Dead":
					Animator.SetTrigger(Animations.Dying.ToString());
					break;
			}
		}

		/// <summary>
		/// Facing follows the main character on every update except while Multiplying. Only the
		/// original boss, not a copy, updates the movement sound position.
		/// </summary>
		protected override void InternalUpdate()
		{
			if (!StateMachine.CurrentState.Equals("Multiplying"))
			{
				var differenceVector = GetDifferenceVectorToMainCharacter();
				CurrentLookingDirection = differenceVector.GetDirectionFromOffset();
			}

			if (!IsCopy)
			{
				SoundManager.ShmUpdateMovePosition(Position);
			}
		}

		/// <summary>
		/// Pauses the delay schedules together with the boss, so pre- and post-delays do not run
		/// out during a pause.
		/// </summary>
		protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
		{
			base.OnPauseStateChanged(pausableBehaviour);

			if (mPreDelaySchedulePayload != null)
			{
				mPreDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
			}

			if (mPosDelaySchedulePayload != null)
			{
				mPosDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
			}
		}

		/// <summary>
		/// Stops pending delays so that no scheduled state change or ActionEnded fires after death.
		/// </summary>
		protected override void OnDeath()
		{
			base.OnDeath();

			StopSchedules();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			StopSchedules();
		}

		/// <summary>
		/// Each fight start hands this boss to a new ShamanBossManager.
		/// </summary>
		protected override void StartFightInternally()
		{
			ForcePlayIdleAnimation();
			new ShamanBossManager(this).Start();
		}

		/// <summary>
		/// Moves the death explosion to the boss and restarts it before the base handling. The boss
		/// object is then deactivated.
		/// </summary>
		protected override void OnEndDying()
		{
			var particle = ParticleRetriever.GetParticle(ParticleAlias.ShamanBossDeathExplosion);
			particle.transform.position = transform.position;
			particle.Restart();

			base.OnEndDying();

			gameObject.SetActive(false);
		}

		public override bool OnHookAttach(Hook hook)
		{
			return false;
		}

		public override bool OnTrapHit(Trap trap, Collider referenceCollider)
		{
			return false;
		}

		/// <summary>
		/// Direction runs from the hit source to the boss. The remaining arguments go straight to
		/// OnHitTook.
		/// </summary>
		public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride,
											bool applyStun, Action<Character> afterKnockbackAction)
		{
			var positionDifference = Position - referenceTransform.position;
			var directionNormalized = positionDifference.NormalizedIgnoringY();

			return OnHitTook(directionNormalized, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
		}

		private void ForcePlayIdleAnimation()
		{
			Animator.Play(Animations.Idle.ToString());
		}

		private void TryRemoveAreaAttack()
		{
			if (mAreaAttack != null)
			{
				mAreaAttack.Remove();
			}
		}

		/// <summary>
		/// For example, a preDelay of 0.5 sets Idle now and runs the action once, 0.5 later. A
		/// delay of about zero runs it within this call. The payload is kept so pause and stop can
		/// reach it.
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
		/// Uses the same timing as RunPreActionAndSetState, but ends by raising ActionEnded.
		/// </summary>
		private void RunPosActionAndInvokeAttackEndedEvent(float posDelay)
		{
			StateMachine.SetState("Idle");

			if (!Mathf.Approximately(posDelay, 0))
			{
				mPosDelaySchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, InvokeAttackEndedEvent, 1, posDelay);
			}
			else
			{
				InvokeAttackEndedEvent();
			}
		}

		private void RunPreAttackAndPlayAttackAnimation(ShamanBossAttackType attackType)
		{
			CurrentAttack = attackType;
			
			var attackConfiguration = GetAttackConfiguration(CurrentAttack.Value);
			
			Action afterPreDelayAction = () =>
												{
													StateMachine.SetState("Attacking");
												};

			RunPreActionAndSetState(attackConfiguration.PreAttackDelay, afterPreDelayAction);
		}

		/// <summary>
		/// Reads CurrentAttack.Value, so an attack must have been started. CurrentAttack is never
		/// reset here and keeps the last attack type.
		/// </summary>
		private void OnAttackAnimationEnded()
		{
			var attackConfiguration = GetAttackConfiguration(CurrentAttack.Value);
			RunPosActionAndInvokeAttackEndedEvent(attackConfiguration.PosAttackDelay);
		}

		/// <summary>
		/// The hit sound plays on every call. A copy disappears and returns true without taking
		/// damage. A boss that is already dead returns false. Otherwise damage is applied. A
		/// surviving boss runs afterKnockbackAction, while a fatal hit sets Dead, removes the area
		/// attack and calls OnDeath. HitTook is raised for both surviving and fatal hits.
		/// </summary>
		private bool OnHitTook(Vector3 normalizedDirection, int damage, float? distanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
		{
			SoundManager.ShmOnHitTook(Position);

			if (IsCopy)
			{
				Disappear();
				return true;
			}

			if (IsDead)
			{
				return false;
			}

			var isAlive = ReceiveDamage(damage, true);

			if (isAlive)
			{
				if (afterKnockbackAction != null)
				{
					afterKnockbackAction(this);
				}
			}
			else
			{
				StateMachine.SetState("Dead");
				TryRemoveAreaAttack();
				OnDeath();
			}

			if (HitTook != null)
			{
				HitTook(this);
			}

			return true;
		}


		private void InvokeAttackEndedEvent()
		{
			ActionEnded(this);
		}

		/// <summary>
		/// Unsubscribes first, then clears the field only for the current attack, so an older
		/// attack's removal cannot drop a newer reference.
		/// </summary>
		private void OnAreaAttackRemoved(ShamanBossAreaAttack shamanBossAreaAttack)
		{
			shamanBossAreaAttack.Removed -= OnAreaAttackRemoved;

			if (shamanBossAreaAttack.Equals(mAreaAttack))
			{
				mAreaAttack = null;
			}
		}

		private void StopSchedules()
		{
			if (mPreDelaySchedulePayload != null)
			{
				mPreDelaySchedulePayload.Stop();
			}

			if (mPosDelaySchedulePayload != null)
			{
				mPosDelaySchedulePayload.Stop();
			}
		}

		#endregion

		#region Delegates

		public delegate void ShamanBossHandler(ShamanBoss shamanBoss);

		#endregion

		#region Enumerations

		private enum Animations
		{
			Idle,
			Moving,
			Damage,
			RangedAttackBegin,
			RangedAttackShoot,
			RangedAttackEnd,
			Multiply,
			Disappear,
			Conjuring,
			Dying
		}

		#endregion

		#region Events

		public event ShamanBossHandler ActionEnded;
		public event ShamanBossHandler MultiplicationStarted;
		public event ShamanBossHandler MultiplicationEnded;
		public event ShamanBossHandler DisappearanceStarted;
		public event ShamanBossHandler DisappearanceEnded;
		public event ShamanBossHandler HitTook;

		#endregion

		#region Constants

		private const float HEAVY_MASS = float.PositiveInfinity;

		#endregion

		#region Properties

		/// <summary>
		/// Loaded on first read and cached; the two attack configurations below are cached the same
		/// way.
		/// </summary>
		public ShamanBossConfiguration Configuration
		{
			get
			{
				if (_mConfiguration == null)
				{
					_mConfiguration = CharactersConfigurations.GetBossConfiguration<ShamanBossConfiguration>(typeof(ShamanBoss));
				}

				return _mConfiguration;
			}
		}

		public ShamanBossConfiguration.RangedAttackConfiguration RangedAttackConfiguration
		{
			get
			{
				if (_mRangedAttackConfiguration == null)
				{
					_mRangedAttackConfiguration = Configuration.GetAttackConfiguration<ShamanBossConfiguration.RangedAttackConfiguration>(ShamanBossAttackType.Ranged);
				}

				return _mRangedAttackConfiguration;
			}
		}

		public ShamanBossConfiguration.AreaRangedAttackConfiguration AreaRangedAttackConfiguration
		{
			get
			{
				if (_mAreaRangedAttackConfiguration == null)
				{
					_mAreaRangedAttackConfiguration = Configuration.GetAttackConfiguration<ShamanBossConfiguration.AreaRangedAttackConfiguration>(ShamanBossAttackType.AreaRanged);
				}

				return _mAreaRangedAttackConfiguration;
			}
		}

		private ShamanBossAttackType? CurrentAttack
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

		protected override Achievements BeatAchievement
		{
			get
			{
				return Achievements.Achievement02;
			}
		}

		protected override Achievements BeatPrimaryEquipmentAchievement
		{
			get
			{
				return Achievements.Achievement05;
			}
		}

		/// <summary>
		/// The y shadow and the animation shadow are exclusive: enabling one disables the other.
		/// The getter reports the y shadow.
		/// </summary>
		public bool UseMultiplicationShadow
		{
			get
			{
				return _yShadow.gameObject.activeSelf;
			}

			set
			{
				_yShadow.gameObject.SetActive(value);
				_animationShadow.enabled = !value;
			}
		}

		public bool IsCopy { get; set; }

		public Vector3 CentralPosition { get; set; }

		/// <summary>
		/// Changes only the y of _emptyFix's local position, keeping x and z.
		/// </summary>
		public float YLocalPosition
		{
			get
			{
				return _emptyFix.transform.localPosition.y;
			}

			set
			{
				_emptyFix.transform.localPosition = new Vector3(_emptyFix.transform.localPosition.x, value, _emptyFix.transform.localPosition.z);
			}
		}

		/// <summary>
		/// Places the boss on a circle of Configuration.Radius around CentralPosition. With Radius
		/// 3, any angle puts it 3 units from CentralPosition along Build3DDirection(angle).
		/// CentralPosition must therefore be set before the angle.
		/// </summary>
		public float CurrentClockAngleInRadians
		{
			get
			{
				return _mCurrentClockAngleInRadians;
			}

			set
			{
				var angleInRadians = value;
				_mCurrentClockAngleInRadians = angleInRadians;

				var direction = angleInRadians.Build3DDirection();
				var position = CentralPosition + direction * Configuration.Radius;
				Position = position;
			}
		}

		#endregion

		#region Fields

		[SerializeField]
		private Transform _projectileExit;

		[SerializeField]
		private Transform _emptyFix;

		[SerializeField]
		private Transform _yShadow;

		[SerializeField]
		private SpriteRenderer _animationShadow;

		/// <summary>
		/// Each schedule overwrites its payload field, so pause and stop reach only the latest pre-
		/// and post-delay.
		/// </summary>
		private SchedulePayload mPreDelaySchedulePayload;

		private SchedulePayload mPosDelaySchedulePayload;

		private int mNumberOfProjectilesToShoot;
		private int mNumberOfShotProjectiles;

		private ShamanBossAreaAttack mAreaAttack;

		private ShamanBossAttackType? _mCurrentAttackType;

		private ShamanBossConfiguration _mConfiguration;
		private ShamanBossConfiguration.RangedAttackConfiguration _mRangedAttackConfiguration;
		private ShamanBossConfiguration.AreaRangedAttackConfiguration _mAreaRangedAttackConfiguration;

		private float _mCurrentClockAngleInRadians;

		#endregion
	}
}
