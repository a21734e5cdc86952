/*
 * Defines an enemy that inflates when the main character comes close and deflates again once it
 * moves away. InternalUpdate starts each size change through ChangeDimensions, which records the
 * direction in mCurrentDimensionChangeMode and pauses internal updates. Three private handlers,
 * not called from this class, then carry the change through. OnChangePoint swaps normal and fat
 * colliders through IsVulnerable, and OnStartInflatying or OnEndInflatying close the change and
 * resume updates. While inflated, hits and hooks are deflected with sparks and knockback instead
 * of dealing damage.
 */
namespace peldador.Cydevex.Characters.Enemies
{
    using Configurations;
    using GamingSocialNetwork;
    using peldador.Utils;
    using Particles;
    using Snapshots;
    using System;
    using System.Collections.Generic;
    using Traps;
    using UnityEngine;
    using Weapons;

    public class PufferfishEnemy : BaseEnemy
    {
        private const String FAT_SCENE_COLLIDER_CONTAINER = "SceneColliderFat";
        private const String FAT_COMBAT_COLLIDER_CONTAINER = "CombatColliderFat";
        private const String INFLATER_SPEED_MULTIPLIER_PARAMETER = "mInflaterSpeedMultiplier";
        private const String IS_INFLATED_PARAMETER = "mIsInflated";
        private const String IS_VULNERABLE_PARAMETER = "mIsVulnerable";

        /// <summary>
        /// Fat colliders are found by child name in InternalAwake and are active only while
        /// IsVulnerable is false.
        /// </summary>
        private ColliderContainer mFatCombatColliderContainer;
        private ColliderContainer mFatSceneColliderContainer;

        private Boolean mIsVulnerable = true;
        /// <summary>
        /// Null when no size change is in progress; the handlers act only when it matches the
        /// direction they finish.
        /// </summary>
        private DimensionChangeMode? mCurrentDimensionChangeMode;

        protected PufferfishEnemyConfiguration Configuration
        {
            get { return CharactersConfigurations.GetCharacterConfiguration<PufferfishEnemyConfiguration>(this.GetType()); }
        }

        protected override Single AggressiveSpeedMovement
        {
            get
            {
                // Inflated speed comes from the configuration but still goes through
                // LimitToPoisonedVelocity; deflated speed is the base value.
                return this.IsInflated ? this.LimitToPoisonedVelocity(this.Configuration.InflatedSpeedMovement) : base.AggressiveSpeedMovement;
            }
        }

        protected DimensionChangeMode? CurrentDimensionChangeMode
        {
            get { return this.mCurrentDimensionChangeMode; }
        }

        protected virtual Int32 AchievementCampaignId
        {
            get { return 1; }
        }

        private Boolean IsInflated
        {
            // The animator bool is the only store of the inflated state, so getter and setter
            // always match what the animator shows.
            get { return this.Animator.GetBool(IS_INFLATED_PARAMETER); }
            set { this.Animator.SetBool(IS_INFLATED_PARAMETER, value); }
        }

        private Boolean IsVulnerable
        {
            get { return this.mIsVulnerable; }
            // Keeps the two collider sets mutually exclusive: true enables the normal combat and
            // scene containers and disables the fat ones, and false does the reverse. The animator
            // flag is updated in the same call.
            set
            {
                this.mIsVulnerable = value;

                this.Animator.SetBool(IS_VULNERABLE_PARAMETER, value);

                this.CombatColliderContainer.gameObject.SetActive(value);
                this.SceneColliderContainer.gameObject.SetActive(value);

                this.mFatCombatColliderContainer.gameObject.SetActive(!value);
                this.mFatSceneColliderContainer.gameObject.SetActive(!value);
            }
        }

        /// <summary>
        /// Does not change size itself. It records the direction, switches to the Inflating or
        /// Emptying state (which restarts the clip in InternalOnStateChanged) and clears
        /// CanUpdateInternally until one of the end handlers sets it back.
        /// </summary>
        private void ChangeDimensions(Boolean inflate)
        {
            this.mCurrentDimensionChangeMode = inflate ? DimensionChangeMode.Inflating : DimensionChangeMode.Emptying;

            this.StateMachine.SetState(inflate ? "Inflating" : "Emptying");
            this.CanUpdateInternally = false;

            SoundManager.PlayBlowfishDimensionChange(this.transform.position, inflate);
        }

        protected override Snapshot InternalAwake()
        {
            // These must be resolved before anything writes IsVulnerable, because its setter
            // toggles both fat containers.
            this.mFatSceneColliderContainer = this.transform.FindChild(FAT_SCENE_COLLIDER_CONTAINER, true).GetComponent<ColliderContainer>();
            this.mFatCombatColliderContainer = this.transform.FindChild(FAT_COMBAT_COLLIDER_CONTAINER, true).GetComponent<ColliderContainer>();

            // Extra states are registered before base.InternalAwake so the state machine knows
            // them from the start.
            this.StateMachine.AddState("Inflating");
            this.StateMachine.AddState("Emptying");

            var snapshot = base.InternalAwake();

            // The setter lambdas send any cached value back through IsInflated and IsVulnerable,
            // so the animator and colliders follow. The ActionModule clears any half-finished size
            // change.
            snapshot.AddModules(
                new PlayAnimationSnapshot(this.Animator, Animations.Idle.ToString()),
                new CacheModule<Boolean>(this.IsInflated, isInflated => this.IsInflated = isInflated),
                new CacheModule<Boolean>(this.IsVulnerable, isVulnerable => this.IsVulnerable = isVulnerable),
                new ActionModule(() => this.mCurrentDimensionChangeMode = null)
            );

            var hookEvaluator = this.GetComponent<HookEvaluator>();
            // Hooks are accepted only while deflated, the same rule OnHookAttach applies.
            hookEvaluator.AcceptsHookEvaluator = () => this.IsVulnerable;

            return snapshot;
        }

        protected override void OnHookCreated(Hook hook)
        {
            base.OnHookCreated(hook);
            // The hook ignores the fat scene collider, so a hook created while inflated does not
            // collide with the swollen shape.
            Physics.IgnoreCollision(hook.SceneCollider, this.mFatSceneColliderContainer.Collider);
        }

        protected override void OnDeath()
        {
            base.OnDeath();

            this.PlayDeathParticles();
            // Reports the kill under AchievementCampaignId, which derived classes may override,
            // together with a fixed second argument.
            EnemiesKillsAccounter.Account(this.AchievementCampaignId, 2);

            SoundManager.PlayBlowfishDeath(this.transform.position);
        }

        protected virtual void PlayDeathParticles()
        {
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.DeathBlowFish);
            particle.transform.position = this.transform.position;
            particle.Restart();
        }

        private void PlaySparkParticles(Collider referenceCollider)
        {
            // Sparks are placed where the other collider meets the fat combat collider. They point
            // outward from its centre with the vertical part dropped.
            Vector3 collisionPoint = this.mFatCombatColliderContainer.Collider.GetCollisionPoint(referenceCollider);
            Vector3 direction = (collisionPoint - this.mFatCombatColliderContainer.Collider.bounds.center).NormalizedIgnoringY();

            PropParticleEffectMaker.Emit(PropEffectType.Stone, collisionPoint, direction);

            // The stone-hit sound plays only for colliders on these four layers; the stone
            // particles above are emitted for any collider.
            if (referenceCollider.gameObject.layer == 10 || referenceCollider.gameObject.layer == 13 ||
                referenceCollider.gameObject.layer == 20 || referenceCollider.gameObject.layer == 24)
            {
                SoundManager.PlayStoneHit(this.transform.position);
            }
        }

        private void OnStartInflatying()
        {
            // Despite its name, this acts only during Emptying. It ends the deflation by clearing
            // the mode, resuming internal updates and marking the fish not inflated.
            if (this.mCurrentDimensionChangeMode.HasValue && this.mCurrentDimensionChangeMode.Value == DimensionChangeMode.Emptying)
            {
                this.mCurrentDimensionChangeMode = null;
                this.CanUpdateInternally = true;
                this.IsInflated = false;
            }
        }

        private void OnChangePoint()
        {
            // Vulnerability flips partway through the clip: it becomes false while inflating and
            // true again while emptying. With no change in progress nothing happens.
            if (this.mCurrentDimensionChangeMode.HasValue && this.mCurrentDimensionChangeMode.Value == DimensionChangeMode.Inflating)
            {
                this.IsVulnerable = false;
            }
            else if (this.mCurrentDimensionChangeMode.HasValue && this.mCurrentDimensionChangeMode.Value == DimensionChangeMode.Emptying)
            {
                this.IsVulnerable = true;
            }
        }

        private void OnEndInflatying()
        {
            // Acts only during Inflating and mirrors OnStartInflatying, leaving the fish marked
            // inflated.
            if (this.mCurrentDimensionChangeMode.HasValue && this.mCurrentDimensionChangeMode.Value == DimensionChangeMode.Inflating)
            {
                this.mCurrentDimensionChangeMode = null;
                this.CanUpdateInternally = true;
                this.IsInflated = true;
            }
        }

        private Boolean OnHitTook(Vector3 normalizedDirection, Collider referenceCollider, int damage, Single? distanceOverride, Boolean applyStun, Action<Character> afterKnockbackAction)
        {
            // The attack slot is freed before any check, so even a hit on a dead or inflated fish
            // releases it.
            this.OnFreeAnotherAttack();

            if (this.IsDead)
            {
                return false;
            }

            // An inflated fish takes no damage. It still stops moving, sparks, is knocked back and
            // plays the deflect sound, and it returns false as for a miss.
            if (!this.IsVulnerable)
            {
                this.CancelMoveToPosition();
                this.PlaySparkParticles(referenceCollider);

                this.ReceiveKnockback(normalizedDirection, distanceOverride);
                SoundManager.PlayBlowfishDeflect(this.transform.position);
                return false;
            }

            this.CancelMoveToPosition();

            // ReceiveDamage returning true means the fish survived. It is forced into Damaged and
            // returns to Idle, then runs afterKnockbackAction, only once the knockback finishes.
            // False sends it to Dead.
            if (this.ReceiveDamage(damage))
            {
                this.StateMachine.SetState("Damaged", true);
                this.ReceiveKnockback(normalizedDirection, distanceOverride, applyStun, () =>
                {
                    this.StateMachine.SetState("Idle");
                    if (afterKnockbackAction != null)
                    {
                        afterKnockbackAction(this);
                    }
                });
            }
            else
            {
                this.StateMachine.SetState("Dead");
                this.OnDeath();
            }

            return true;
        }

        protected override IEnumerable<String> GetAnimationTriggers()
        {
            return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(lAnimation => lAnimation.ToString());
        }

        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
            // Inflating and Emptying use Play from time 0 rather than a trigger, so each size
            // change always restarts its clip from the start.
            switch (stateMachine.CurrentState.ToString())
            {
                case "Idle":
                    this.Animator.SetTrigger(Animations.Idle.ToString());
                    break;

                case "Patrolling":
                case "Aggressive":
                    this.Animator.SetTrigger(Animations.Walk.ToString());
                    break;

                case "Stunned":
                    this.Animator.SetTrigger(Animations.Stunned.ToString());
                    break;

                case "Inflating":
                    this.Animator.Play("Inflate", 0, 0f);
                    break;

                case "Emptying":
                    this.Animator.Play("Empty", 0, 0f);
                    break;

                case "Damaged":
                    SoundManager.PlayBlowfishDamageTaken(this.transform.position);
                    this.Animator.SetTrigger(Animations.Damage.ToString());
                    break;

                case "Dead":
                    this.Animator.Play(Animations.Dying.ToString());
                    break;
            }
        }

        protected override void InternalUpdate()
        {
            // When the main character is dead, an inflated fish always deflates. Normal behaviour
            // resumes only after it is back to normal size.
            if (MainCharacter.Instance.IsDead)
            {
                if (this.IsInflated)
                {
                    this.ChangeDimensions(false);
                }
                else
                {
                    base.InternalUpdate();
                }
            }
            else
            {
                var squaredDistance = this.GetSquaredDistanceFromMainCharacter();
                var squaredInflatingRange = this.Configuration.SquaredInflatingRange;
                var squareEmptyingRange = this.Configuration.SquaredEmptyingRange;

                // Two ranges give hysteresis. For example, if the squared inflating range is 9 and
                // the squared emptying range is 25, then a fish at squared distance 16 keeps its
                // current size. Inflation needs 9 or less, and deflation needs more than 25.
                if (!this.IsInflated && squaredDistance <= squaredInflatingRange)
                {
                    this.ChangeDimensions(true);
                }
                else if (this.IsInflated && squaredDistance > squareEmptyingRange)
                {
                    this.ChangeDimensions(false);
                }
                else
                {
                    // Base behaviour runs only on frames where no size change was started.
                    base.InternalUpdate();
                }
            }
        }

        protected override Boolean OnAfterPreAttackDelay(Action hangUpAction)
        {
            return false;
        }

        protected override Boolean OnBeforePosAttackDelay(Action hangUpAction)
        {
            return false;
        }

        protected override void OnAfterPosAttackDelay()
        {
        }

        protected override Boolean OnAttack(Action hangUpAction)
        {
            Vector3 differenceVector = this.GetDifferenceVectorFromMainCharacter();
            Single squaredDistance = differenceVector.sqrMagnitude;

            // With no attack range configured the attack never lands. The method returns false
            // whether or not it hits.
            if (this.Configuration.SquaredAttackRange != null && squaredDistance <= this.Configuration.SquaredAttackRange.Value)
            {
                if (MainCharacter.Instance.OnCharacterHit(this.transform, this.mFatCombatColliderContainer.Collider, this.Configuration.Damage))
                {
                    // After a successful hit the fish knocks itself back along the reflected,
                    // flattened direction to the main character.
                    var reflectionVector = differenceVector.ReflectIgnoringY();
                    this.ReceiveKnockback(reflectionVector.NormalizedIgnoringY());
                }
            }

            return false;
        }

        public override Boolean OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, Single? knockbackDistanceOverride, Boolean applyStun, Action<Character> afterKnockbackAction)
        {
            // The knockback direction points from the attacker to the fish, flattened to the
            // horizontal plane.
            Vector3 differenceVector = this.Position - referenceTransform.position;
            Vector3 normalizedDirection = differenceVector.NormalizedIgnoringY();

            return this.OnHitTook(normalizedDirection, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }

        public override Boolean OnTrapHit(Trap trap, Collider referenceCollider)
        {
            Vector3 differenceVector = this.Position - trap.AnchorPoint;
            Vector3 normalizedDirection = differenceVector.NormalizedIgnoringY();

            // Traps always stun, use the default knockback distance and run no callback.
            return this.OnHitTook(normalizedDirection, referenceCollider, trap.Damage, null, true, null);
        }

        public override Boolean OnHookAttach(Hook hook)
        {
            // While inflated the hook is refused, with deflect sound and sparks at the hook's
            // scene collider.
            if (this.IsVulnerable)
            {
                SoundManager.PlayBlowfishPull(this.transform.position);
                return base.OnHookAttach(hook);
            }
            else
            {
                SoundManager.PlayBlowfishDeflect(this.transform.position);
                this.PlaySparkParticles(hook.SceneCollider);
                return false;
            }
        }

        protected override void OnAggroStateChanged(Boolean value)
        {
            if (value)
            {
                SoundManager.PlayBlowfishAggroOn(this.transform.position);
            }
        }

        private enum Animations
        {
            Idle,
            Walk,
            Damage,
            Dying,
            Stunned
        }

        protected enum DimensionChangeMode
        {
            Inflating,
            Emptying
        }
    }
}
