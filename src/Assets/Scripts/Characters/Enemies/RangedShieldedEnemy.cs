/*
 * Defines a ranged enemy that turtles into a rock shell when the main character comes close and
 * drops it once the character moves away. InternalUpdate starts each change through
 * ChangeShieldedState, which records the direction in mCurrentShieldChangeMode and pauses internal
 * updates. OnChangePoint flips IsVulnerable, and OnStartShielding or OnFinishShielding close the
 * change. While shielded the enemy ignores hits and hooks, and base behaviour such as attacking is
 * skipped. Two handlers drive shooting: OnAttackMoment fires a projectile from the mouth
 * transform, and OnEndAttack finishes the attack.
 */
namespace peldador.Cydevex.Characters.Enemies
{
    using AreaManagement;
    using Configurations;
    using GamingSocialNetwork;
    using peldador.Utils;
    using Particles;
    using Projectiles;
    using Snapshots;
    using System;
    using System.Collections.Generic;
    using Traps;
    using UnityEngine;
    using Weapons;

    public class RangedShieldedEnemy : BaseRangedEnemy
    {
        private const String WALK_SPEED_PARAMETER_NAME = "mWalkSpeed";
        private const String ATTACK_SPEED_PARAMETER_NAME = "mAttackSpeed";
        /// <summary>
        /// Values handed to Animator.SetTime for the Walk clip: 1 when patrolling, 0.7 when
        /// aggressive.
        /// </summary>
        private const Single PATROL_TIME = 1f;
        private const Single RUN_TIME = .7f;

        private Action mHangUpAttackAction;
        private AreaManager mAreaManager;
        /// <summary>
        /// Written by the finish handlers and the snapshot; the shield decision in InternalUpdate
        /// uses IsVulnerable instead.
        /// </summary>
        private Boolean mIsShielded;
        private Boolean mIsVulnerable = true;
        /// <summary>
        /// Null when no shield change is in progress.
        /// </summary>
        private ShieldChangeMode? mCurrentShieldChangeMode;

        [SerializeField]
        private Transform _mouth;
        [SerializeField]
        private BoxCollider _rockCollider;

        private Boolean IsVulnerable
        {
            get { return this.mIsVulnerable; }
            // Shielded (false) enables the rock box collider, disables the normal scene and combat
            // containers and makes the rigidbody kinematic. True reverses each of these.
            set
            {
                this.mIsVulnerable = value;
                this._rockCollider.enabled = !value;
                this.SceneColliderContainer.gameObject.SetActive(value);
                this.CombatColliderContainer.gameObject.SetActive(value);
                this.Rigidbody.isKinematic = !value;
            }
        }

        protected override Vector3 ProjectileExitPosition
        {
            get { return this._mouth.position; }
        }

        protected RangedShieldedConfiguration Configuration
        {
            get { return CharactersConfigurations.GetCharacterConfiguration<RangedShieldedConfiguration>(this.GetType()); }
        }

        public override Boolean OnTrapHit(Trap trap, Collider referenceCollider)
        {
            Vector3 differenceVector = this.Position - trap.AnchorPoint;
            Vector3 normalizedDirection = differenceVector.NormalizedIgnoringY();

            return this.OnHitTook(normalizedDirection, trap.Damage, null, true, null);
        }

        public override Boolean OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, Single? knockbackDistanceOverride, Boolean applyStun, Action<Character> afterKnockbackAction)
        {
            Vector3 differenceVector = this.Position - referenceTransform.position;
            Vector3 normalizedDirection = differenceVector.NormalizedIgnoringY();

            return this.OnHitTook(normalizedDirection, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }

        public override Boolean OnHookAttach(Hook hook)
        {
            if (this.IsVulnerable)
            {
                SoundManager.PlayRangedShieldSelfPull(this.transform.position);
                return base.OnHookAttach(hook);
            }
            return false;
        }

        protected override BaseEnemyProjectile CreateProjectile(Vector3 exitPosition, Single velocity, int damage, Vector3 normalizedDirection, Area area, GameObject creator)
        {
            return RangedShieldedProjectile.Create(exitPosition, velocity, damage, normalizedDirection, area, creator);
        }

        protected override Snapshot InternalAwake()
        {
            var snapshot = base.InternalAwake();

            // The IsVulnerable setter lambda makes any cached value rebuild collider and rigidbody
            // state through the property.
            snapshot.AddModules(
                new PlayAnimationSnapshot(this.Animator, Animations.Idle.ToString()),
                new CacheModule<Boolean>(this.IsVulnerable, lIsVulnerable => this.IsVulnerable = lIsVulnerable),
                new CacheModule<Boolean>(this.mIsShielded, lIsShielded => this.mIsShielded = lIsShielded)
            );

            this.StateMachine.AddState("Shielding");
            this.StateMachine.AddState("Unshielding");

            var hookEvaluator = this.GetComponent<HookEvaluator>();
            // Hooks are accepted only while unshielded, the same rule OnHookAttach applies.
            hookEvaluator.AcceptsHookEvaluator = () => this.IsVulnerable;
            return snapshot;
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

        private enum Animations
        {
            Idle,
            Walk,
            Attack,
            Damage,
            Stunned,
            Dying
        }

        protected override IEnumerable<String> GetAnimationTriggers()
        {
            return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(animation => animation.ToString());
        }

        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
            switch (stateMachine.CurrentState.ToString())
            {
                case "Idle":
                    this.Animator.SetTrigger(Animations.Idle.ToString());
                    break;

                // Patrolling and Aggressive share the Walk trigger and differ only in the time
                // passed to SetTime.
                case "Patrolling":
                    { this.Animator.SetTime(Animations.Walk.ToString(), WALK_SPEED_PARAMETER_NAME, PATROL_TIME); }
                    this.Animator.SetTrigger(Animations.Walk.ToString());
                    break;

                case "Aggressive":
                    { this.Animator.SetTime(Animations.Walk.ToString(), WALK_SPEED_PARAMETER_NAME, RUN_TIME); }
                    this.Animator.SetTrigger(Animations.Walk.ToString());
                    break;

                case "Attacking":
                    { this.Animator.SetTime(Animations.Attack.ToString(), ATTACK_SPEED_PARAMETER_NAME, this.Configuration.AttackDuration); }
                    this.Animator.SetTrigger(Animations.Attack.ToString());
                    break;

                case "Stunned":
                    this.Animator.SetTrigger(Animations.Stunned.ToString());
                    break;

                case "Damaged":
                    SoundManager.PlayRangedShieldDamageTaken(this.transform.position);
                    this.Animator.SetTrigger(Animations.Damage.ToString());
                    break;

                case "Dead":
                    this.Animator.Play(Animations.Dying.ToString());
                    break;

                // Shield transitions use Play from time 0, so each change always restarts its
                // clip.
                case "Shielding":
                    this.Animator.Play("Shield", 0, 0f);
                    break;

                case "Unshielding":
                    this.Animator.Play("Unshield", 0, 0f);
                    break;
            }
        }

        protected override void InternalUpdate()
        {
            if (MainCharacter.Instance.IsDead)
            {
                // With the main character dead, a shielded enemy always unshields. Base behaviour
                // stays off until the change point makes it vulnerable again.
                if (!this.IsVulnerable)
                {
                    this.ChangeShieldedState(false);
                }
            }
            else
            {
                var squaredDistance = this.GetSquaredDistanceFromMainCharacter();
                var squaredShieldActivationRange = this.Configuration.SquaredShieldActivationRange;
                var squaredShieldDeactivationRange = this.Configuration.SquaredShieldDeactivationRange;

                // Hysteresis: shielding needs a squared distance at or below the activation range,
                // and unshielding needs one above the deactivation range. Between the two the
                // current state holds. Starting to shield returns at once, so base behaviour does
                // not run that frame.
                if (this.IsVulnerable && squaredDistance <= squaredShieldActivationRange)
                {
                    this.ChangeShieldedState(true);
                    return;
                }
                else if (!this.IsVulnerable && squaredDistance > squaredShieldDeactivationRange)
                {
                    this.ChangeShieldedState(false);
                }
            }

            // While shielded, the base update is skipped entirely.
            if (this.IsVulnerable)
            {
                base.InternalUpdate();
            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();

            SoundManager.PlayRangedShieldDeath(this.transform.position);

            var particle = ParticleRetriever.GetParticle(ParticleAlias.DeathRangedShielded);
            particle.transform.position = this.transform.position;
            particle.Restart();

            // Records the kill with two fixed arguments.
            EnemiesKillsAccounter.Account(2, 1);
        }

        /// <summary>
        /// Unity calls this on physics contact. Stone particles appear only while shielded and only
        /// against objects carrying a PropParticleEmitter, at the first contact point along its
        /// normal.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            if (!this.mIsVulnerable && collision.gameObject.GetComponent<PropParticleEmitter>() != null)
            {
                ContactPoint contact = collision.contacts.First();

                PropParticleEffectMaker.Emit(PropEffectType.Stone, contact.point, contact.normal);

                // The stone-hit sound is limited to these four layers of the other collider.
                if (collision.collider.gameObject.layer == 10 || collision.collider.gameObject.layer == 13 ||
                    collision.collider.gameObject.layer == 20 || collision.collider.gameObject.layer == 24)
                {
                    SoundManager.PlayStoneHit(this.transform.position);
                }
            }
        }

        private Boolean OnHitTook(Vector3 normalizedDirection, int damage, Single? knockbackDistanceOverride, Boolean applyStun, Action<Character> afterKnockbackAction)
        {
            if (this.IsDead)
            {
                return false;
            }

            // Unlike the pufferfish, a shielded enemy gets no knockback or effects; the hit is
            // simply refused. The attack slot is freed only for hits that land.
            if (!this.IsVulnerable)
            {
                return false;
            }

            this.OnFreeAnotherAttack();

            // ReceiveDamage returning true means it survived. It is forced into Damaged, returns
            // to Idle after the knockback, and then runs afterKnockbackAction. False sends it to
            // Dead.
            if (this.ReceiveDamage(damage))
            {
                this.StateMachine.SetState("Damaged", true);
                this.ReceiveKnockback(normalizedDirection, knockbackDistanceOverride, applyStun, () =>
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

        private void ChangeShieldedState(Boolean shield)
        {
            if (shield)
            {
                SoundManager.PlayRangedShieldShieldOn(this.transform.position);
            }
            else
            {
                SoundManager.PlayRangedShieldShieldOff(this.transform.position);
            }

            // Frees any attack in progress, since shooting stops while the shield changes.
            this.OnFreeAnotherAttack();

            this.mCurrentShieldChangeMode = shield ? ShieldChangeMode.Shielding : ShieldChangeMode.Unshielding;

            this.StateMachine.SetState(shield ? "Shielding" : "Unshielding");

            // Stays false until OnStartShielding or OnFinishShielding ends the change.
            this.CanUpdateInternally = false;
        }

        private void OnChangePoint()
        {
            // Flips vulnerability partway through the clip: shielding removes it and unshielding
            // restores it.
            switch (this.mCurrentShieldChangeMode.Value)
            {
                case ShieldChangeMode.Shielding:
                    this.IsVulnerable = false;
                    break;

                case ShieldChangeMode.Unshielding:
                    this.IsVulnerable = true;
                    break;
            }
        }

        private void OnStartShielding()
        {
            // Despite its name, this finishes only an Unshielding change, resuming updates and
            // marking the enemy unshielded.
            if (this.mCurrentShieldChangeMode.HasValue && this.mCurrentShieldChangeMode.Value == ShieldChangeMode.Unshielding)
            {
                this.mCurrentShieldChangeMode = null;
                this.CanUpdateInternally = true;
                this.mIsShielded = false;
            }
        }

        private void OnFinishShielding()
        {
            // Finishes only a Shielding change, resuming updates and marking the enemy shielded.
            if (this.mCurrentShieldChangeMode.HasValue && this.mCurrentShieldChangeMode.Value == ShieldChangeMode.Shielding)
            {
                this.mCurrentShieldChangeMode = null;
                this.CanUpdateInternally = true;
                this.mIsShielded = true;
            }
        }

        private void OnAttackMoment()
        {
            SoundManager.PlayRangedShieldShoot(this.transform.position);
            // The projectile starts at the mouth position given by ProjectileExitPosition and is
            // built by CreateProjectile.
            this.FireProjectile();
        }

        private void OnEndAttack()
        {
            this.FinishAttack();
        }

        protected override void OnAggroStateChanged(Boolean value)
        {
            if (value)
            {
                SoundManager.PlayRangedShieldAggroOn(this.transform.position);
            }
        }

        private enum ShieldChangeMode
        {
            Shielding,
            Unshielding
        }
    }
}
