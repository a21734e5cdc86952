/*
 * Drives an enemy's aggression and attack cycle. On each update with no attack running, it
 * measures the squared ground distance to the main character and switches aggressive mode by the
 * configured activation and deactivation ranges. It then stops or restarts the patrol script, and
 * either chases in fixed update or starts an attack. An attack steps through PreDelay,
 * Threatening, Attacking, PosAttack and PosDelay; at each subclass hook, returning true pauses the
 * chain until the hook calls the given action, and false continues at once. Pending delays are
 * stopped on sleep, death, destroy and any hit, and follow the pause state.
 */
using System;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.Snapshots;
using peldador.Cydevex.Traps;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	[RequireComponent (typeof (Warner))]
	public abstract class BaseEnemy : CharacterWithLifetime
	{
		#region Constants

		private const float OVERLAP_TEST_INTERVAL = 0.2f;
		/// <summary>
		/// Fixed height from which IsOtherEnemyInWay casts its ray, whatever the enemy's own Y.
		/// </summary>
		private const float OVERLAP_TEST_Y_POSITION = 5f;
		private const float OVERLAP_DEVIATION_TIME = 0.2f;

		public const string IDLE_STATE_ID = EnemyStates.IDLE_STATE;
		public const string PATROLLING_STATE_ID = EnemyStates.PATROLLING_STATE;
		public const string AGGRESSIVE_STATE_ID = EnemyStates.PURSUING_STATE;
		public const string ATTACKING_STATE_ID = EnemyStates.ATTACKING_STATE;
		public const string STUNNED_STATE_ID = EnemyStates.STUNNED_STATE;
		public const string DAMAGED_STATE_ID = EnemyStates.DAMAGED_STATE;
		public const string DEAD_STATE_ID = EnemyStates.DEAD_STATE;

		#endregion

		#region Variables

		/// <summary>
		/// Seconds left until the next distance check. A negative value means check on this update;
		/// a positive value is set only when the main character is far away.
		/// </summary>
		private float mCurrentRemainingWaitingSecondsUntilDistanceCheck = -1f;
		private EnemyConfiguration _mConfiguration;
		/// <summary>
		/// Null when no attack is running. While it has a value, InternalUpdate skips all distance
		/// and aggression logic, so only OnFreeAnotherAttack resumes it.
		/// </summary>
		private AttackingState? _mAttackingState;
		private bool mIsInAggressiveMode;
		private int mEnemiesSceneLayerMask;

		/// <summary>
		/// Both delay schedules are kept so they can be stopped by StopSchedules and paused in
		/// OnPauseStateChanged.
		/// </summary>
		private SchedulePayload mPreAttackDelaySchedule;
		private SchedulePayload mPosAttackDelaySchedule;

		/// <summary>
		/// Resolved in OnActivate. It can be null, so TryStopPatrol and TryRestartPatrol check it
		/// before use.
		/// </summary>
		private peldador.Cydevex.Characters.Enemies.IdleScripts.BasePatrolScript mPatrolScript;

		#endregion

		#region Main Methods

		protected AttackingState? CurrentAttackingState
		{
			get
			{
				return _mAttackingState;
			}

			private set
			{
				_mAttackingState = value;
			}
		}

		protected virtual float AggressiveSpeedMovement 
		{ 
			get
			{
				return this.LimitToPoisonedVelocity (this.Configuration.AggressiveSpeedMovement);
			}
		}

		public virtual float PatrolMovementSpeed 
		{ 
			get
			{
				return this.LimitToPoisonedVelocity (this.Configuration.NormalSpeedMovement);
			}
		}

		/// <summary>
		/// Looked up on every access by the runtime type, so each subclass reads its own
		/// configuration entry.
		/// </summary>
		public EnemyConfiguration Configuration
		{
			get
			{
				return CharactersConfigurations.GetCharacterConfiguration<EnemyConfiguration> (this.GetType ());
			}
		}

		/// <summary>
		/// Makes sure a patrol script exists, adding a stand-still one if none is present. It then
		/// registers the Attacking and Aggressive states, hooks state and knockback events, and
		/// extends the base snapshot.
		/// </summary>
		protected override Snapshot InternalAwake ()
		{
			var script = this.GetComponent<peldador.Cydevex.Characters.Enemies.IdleScripts.BasePatrolScript> ();

			if (script == null)
			{
				this.gameObject.AddComponent<peldador.Cydevex.Characters.Enemies.IdleScripts.StandStillPatrolScript> ();
			}

			var enemiesSceneLayer = LayerMask.NameToLayer ("EnemiesScene");
			// Bitmask with only the EnemiesScene layer bit set, used as the raycast filter in
			// IsOtherEnemyInWay.
			this.mEnemiesSceneLayerMask = 1 << enemiesSceneLayer;

			this.StateMachine.AddState ("Attacking");
			this.StateMachine.AddState ("Aggressive");
			this.StateMachine.OnStateChanged += OnStateChanged;

			if (this.KnockbackReceiver != null)
			{
				this.KnockbackReceiver.Received += OnKnockbackReceived;
			}

			var snapshot = base.InternalAwake ();

			// The snapshot restores life, receives the aggressive flag's current value together
			// with a setter to write it back, and clears any attack in progress by calling
			// OnFreeAnotherAttack.
			snapshot.AddModules
			(
				new RestoreLifeModule (this),
				new CacheModule<bool> (this.mIsInAggressiveMode, (lIsInAggressiveMode) => this.mIsInAggressiveMode = lIsInAggressiveMode),
				new ActionModule (this.OnFreeAnotherAttack)
			);

			return snapshot;
		}

		private void OnKnockbackReceived (KnockbackReceiver knockbackReceiver, Vector3 normalizedDirection, bool applyStun)
		{
			// Subtracting PI turns the facing 180 degrees. For example, a push toward angle 0
			// makes the enemy face angle -PI, toward the source of the hit.
			float angle = new Vector2 (normalizedDirection.x, normalizedDirection.z).GetAngle ();
			this.CurrentLookingDirection = DirectionExtensions.GetDirectionFromAngleFor2Directions (angle - Mathf.PI);
		}

		private void OnStateChanged (StateMachineManager stateMachine)
		{
			// Being stunned or damaged stops patrolling. Patrol resumes only through
			// TryRestartPatrol in InternalUpdate.
			if (stateMachine.CurrentState.Equals ("Stunned") || stateMachine.CurrentState.Equals ("Damaged"))
			{
				this.TryStopPatrol ();
			}
		}

		protected virtual void OnHookCreated (peldador.Cydevex.Weapons.Hook hook)
		{
			// Stops the main character's hook from colliding with this enemy's own scene collider.
			Physics.IgnoreCollision (hook.SceneCollider, SceneColliderContainer.Collider);
		}

		protected override void Start ()
		{
			base.Start ();

			// Subscribed here and removed in OnDestroy, which checks that MainCharacter.Instance
			// still exists.
			MainCharacter.Instance.FishingRod.HookCreated += OnHookCreated;
		}

		protected void ActivateAggressiveMode()
		{
			this.mIsInAggressiveMode = true;
			this.InvokeAggressiveStateChanged ();
		}

		protected override void InternalUpdate()
		{
			// When an attack is running, the whole aggression check is skipped until
			// OnFreeAnotherAttack sets the state back to null.
			if (!this.CurrentAttackingState.HasValue)
			{
				if (MainCharacter.Instance.IsDead)
				{
					// If the main character is dead, an aggressive enemy calms down and goes back
					// to patrolling.
					if (this.mIsInAggressiveMode)
					{
						this.DisableAggressiveMode ();
						this.TryRestartPatrol ();
					}
				}
				else if(this.mCurrentRemainingWaitingSecondsUntilDistanceCheck < 0f)
				{
					var currentDistance = this.GetSquaredDistanceFromMainCharacter ();

					float? squaredActivationRange = this.Configuration.SquaredAggressiveActivationRange;
					float? squaredDeactivationRange = this.Configuration.SquaredAggressiveDeactivationRange;

					if (squaredActivationRange.HasValue)
					{
						// Squared ranges, so 4x the squared range equals twice the linear range.
						var largerSquatedActivationRange = squaredActivationRange * 4f;

						if (largerSquatedActivationRange.HasValue && currentDistance > largerSquatedActivationRange.Value)
						{
							// When far away, checks are spaced out in proportion to distance. For
							// example, with a squared range of 25 and a squared distance of 150:
							// 150 > 100, so round(6)/6 = 1 second. The rest of this check still
							// runs on this update.
							mCurrentRemainingWaitingSecondsUntilDistanceCheck = Mathf.Round (currentDistance / squaredActivationRange.Value) / 6f;
						}
					}

					if (!this.mIsInAggressiveMode)
					{
						// With no activation range configured, the enemy becomes aggressive on its
						// first check.
						if (!squaredActivationRange.HasValue || currentDistance <= squaredActivationRange.Value)
						{
							this.ActivateAggressiveMode ();
						}
					}

					if (this.mIsInAggressiveMode && squaredDeactivationRange.HasValue && currentDistance >= squaredDeactivationRange.Value)
					{
						this.DisableAggressiveMode ();
					}

					if (this.mIsInAggressiveMode)
					{
						this.TryStopPatrol ();

						var squaredAttackRange = this.Configuration.SquaredAttackRange;

						// Outside the attack range it chases in the Aggressive state. Inside the
						// range, or with no attack range set, it starts an attack.
						if (squaredAttackRange.HasValue && currentDistance > squaredAttackRange.Value)
						{
							this.CurrentAttackingState = null;
							this.StateMachine.SetState ("Aggressive", false);
						}
						else
						{
							this.StateMachine.SetState ("Idle", false);
							// Set before the delay is scheduled, so the following updates skip
							// this block while waiting.
							this.CurrentAttackingState = AttackingState.PreDelay;
							var preDelay = this.Configuration.PreAttackDelay;

							// A zero delay skips scheduling and moves straight to the Threatening
							// step.
							if (!Mathf.Approximately (preDelay, 0f))
							{
								this.mPreAttackDelaySchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, 
																						  new Action(this.CallOnAfterPreAttackDelay), 
																						  1, 
																						  preDelay);
							}
							else
							{
								this.CallOnAfterPreAttackDelay ();
							}
						}
					}
					else
					{
						this.TryRestartPatrol ();
					}
				}
				else
				{
					// Counts down only while no attack is running, with the main character alive
					// and the wait still positive.
					this.mCurrentRemainingWaitingSecondsUntilDistanceCheck -= Time.deltaTime;
				}
			}
		}

		protected override void InternalFixedUpdate ()
		{
			// Moves only while chasing: in the Aggressive state with no attack running. The step
			// is scaled by speed and fixedDeltaTime.
			if (!CurrentAttackingState.HasValue && StateMachine.CurrentState.Equals ("Aggressive"))
			{
				Vector3 offset = MainCharacter.Instance.Position - Position;
				Vector3 normalizedOffset = offset.NormalizedIgnoringY ();
				var distortionScale = normalizedOffset.GetDistortionScale ();

				MoveAutoDirection (normalizedOffset * distortionScale * AggressiveSpeedMovement * Time.fixedDeltaTime);
			}
		}

		protected override void OnActivate ()
		{
			base.OnActivate ();

			// Fetched on each activation rather than in Awake.
			mPatrolScript = SafeBehaviourManager.GetComponent<peldador.Cydevex.Characters.Enemies.IdleScripts.BasePatrolScript> (this.gameObject);
		}

		protected override void OnSleep ()
		{
			base.OnSleep ();
			this.StopSchedules ();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy ();
			this.StopSchedules ();

			if (MainCharacter.Instance != null)
			{
				MainCharacter.Instance.FishingRod.HookCreated -= OnHookCreated;
			}
		}

		protected override void OnDeath()
		{
			base.OnDeath();

			this.StopSchedules ();
			// Called with true after death.
			this.GetComponent<Warner> ().OnClearStateChanged (true);
			SoundManager.PlayEnemyGenericDeath (transform.position);

			peldador.Cydevex.GamingSocialNetwork.SocialNetwork.ReportAchievement (peldador.Cydevex.GamingSocialNetwork.Achievements.Achievement16);
		}

		private void DisableAggressiveMode()
		{
			this.mIsInAggressiveMode = false;
			// Dropping aggression always returns the state machine to Idle before subclasses are
			// notified.
			this.StateMachine.SetState ("Idle", false);
			this.InvokeAggressiveStateChanged ();
		}

		private bool IsOtherEnemyInWay (Vector3 normalizedDirection)
		{
			RaycastHit raycastHit;

			Vector3 position = new Vector3 (transform.position.x, OVERLAP_TEST_Y_POSITION, transform.position.z);
			bool isEnemyInWay = Physics.Raycast (position, normalizedDirection, out raycastHit, Mathf.Infinity, this.mEnemiesSceneLayerMask);

			return isEnemyInWay;
		}

		private void InvokeAggressiveStateChanged()
		{
			this.OnAggroStateChanged (this.mIsInAggressiveMode);
		}

		/// <summary>
		/// Hook for subclasses. It is called on every aggression change with the new value.
		/// </summary>
		protected virtual void OnAggroStateChanged (bool value)
		{}

		private void TryRestartPatrol()
		{
			if (this.mPatrolScript != null)
			{
				this.mPatrolScript.RestartPatrol ();
			}
		}

		private void TryStopPatrol()
		{
			if (this.mPatrolScript != null)
			{
				this.mPatrolScript.StopPatrol ();
			}
		}

        private void StopSchedules()
        {
            // The schedules are stopped but their references are kept, so pausing later still
            // reaches them harmlessly.
            if (this.mPreAttackDelaySchedule != null)
            {
                this.mPreAttackDelaySchedule.Stop();
            }

            if (this.mPosAttackDelaySchedule != null)
            {
                this.mPosAttackDelaySchedule.Stop();
            }
        }

		protected float GetSquaredDistanceFromMainCharacter()
		{
			return this.GetDifferenceVectorFromMainCharacter ().sqrMagnitude;
		}

		protected Vector3 GetDifferenceVectorFromMainCharacter()
		{
			var mainCharacterPosition = MainCharacter.Instance.Position;
			var offset = mainCharacterPosition - Position;
			// Y is zeroed, so every range comparison uses horizontal distance only.
			offset.y = 0f;

			return offset;
		}

		private void CallOnAfterPreAttackDelay()
		{
			CurrentAttackingState = AttackingState.Threatening;

			System.Action action = () =>
			{
				this.CallOnAttack ();
			};

			// A subclass that returns true keeps the action and must call it itself later, or the
			// attack never goes on.
			if (!this.OnAfterPreAttackDelay (action))
			{
				action ();
			}
		}

		private void CallOnAttack()
		{
			StateMachine.SetState ("Attacking", true);
			CurrentAttackingState = AttackingState.Attacking;

			// CallOnBeforePosAttackDelay is passed as the continuation. If OnAttack returns false,
			// it runs immediately instead.
			if (!this.OnAttack (this.CallOnBeforePosAttackDelay))
			{
				this.CallOnBeforePosAttackDelay ();
			}
		}

		private void CallOnBeforePosAttackDelay()
		{
			// The enemy goes back to Idle as soon as the attack action ends, before the
			// post-attack delay starts.
			StateMachine.SetState ("Idle", false);
			CurrentAttackingState = AttackingState.PosAttack;

			if (!this.OnBeforePosAttackDelay (this.CallPosAttackDelay))
			{
				this.CallPosAttackDelay ();
			}
		}

		private void CallPosAttackDelay()
		{
			CurrentAttackingState = AttackingState.PosDelay;
			var posDelay = this.Configuration.PosAttackDelay;

			if (!Mathf.Approximately (posDelay, 0f))
			{
				this.mPosAttackDelaySchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, 
																		  new Action(this.CallAfterPosAttackDelay), 
																		  1, 
																		  posDelay);
			}
			else
			{
				this.CallAfterPosAttackDelay ();
			}
		}

		private void CallAfterPosAttackDelay()
		{
			// The attack state is cleared before subclasses are notified, so the next update can
			// start a new check.
			this.OnFreeAnotherAttack ();
			this.OnAfterPosAttackDelay ();
		}

		/// <summary>
		/// Ends any attack chain: it cancels pending delays and clears the attack state, so
		/// InternalUpdate resumes its distance checks.
		/// </summary>
		protected virtual void OnFreeAnotherAttack ()
		{
			this.StopSchedules ();
			CurrentAttackingState = null;
		}

		protected abstract bool OnAfterPreAttackDelay (Action hangUpAction);
		protected abstract bool OnAttack (Action hangUpAction);
		protected abstract bool OnBeforePosAttackDelay (Action hangUpAction);
		protected abstract void OnAfterPosAttackDelay ();

		#endregion

		#region Public Methods

		/// <summary>
		/// Any hit, trap or hook attach cancels the current attack before the base handling runs.
		/// </summary>
		public override bool OnCharacterHit (Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
		{
			this.OnFreeAnotherAttack ();

			return base.OnCharacterHit (referenceTransform, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
		}

		public override bool OnTrapHit (Trap trap, Collider referenceCollider)
		{
			this.OnFreeAnotherAttack ();

			return base.OnTrapHit (trap, referenceCollider);
		}

		public override bool OnHookAttach (peldador.Cydevex.Weapons.Hook hook)
		{
			this.OnFreeAnotherAttack ();

			return base.OnHookAttach (hook);
		}

		protected override void OnPauseStateChanged (peldador.Utils.Pause.PausableBehaviour pausableBehaviour)
		{
			// Pending attack delays freeze and resume together with this behaviour's pause state.
			if (this.mPreAttackDelaySchedule != null)
			{
				this.mPreAttackDelaySchedule.Paused = pausableBehaviour.IsPaused;
			}

			if (this.mPosAttackDelaySchedule != null)
			{
				this.mPosAttackDelaySchedule.Paused = pausableBehaviour.IsPaused;
			}

			base.OnPauseStateChanged (pausableBehaviour);
		}

		#endregion
	}
}
