/*
 * Enemy that splits into two smaller slimes when hit, and attacks by jumping at the main
 * character. A Big or Medium slime hit by a character or a trap is replaced by two pooled copies
 * one size down, knocked back to either side of the hit direction. A Small slime passes the damage
 * to ReceiveDamage and dies when that returns false. Every copy keeps the non-pooled root slime as
 * mOriginal and listens to its Slept event, so all copies go back to the pool when the root
 * sleeps. The attack sets a jump target when the attacking state begins and moves there after the
 * pre-attack, checking for contact on each Update while moving.
 */
using System;
using System.Collections.Generic;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Snapshots;
using peldador.Cydevex.Traps;
using peldador.Cydevex.VelocityProviders;
using peldador.Cydevex.Weapons;
using UnityEngine;
using peldador.Utils;
using peldador.Cydevex.Characters.Enemies.IdleScripts;
using peldador.Cydevex;

namespace peldador.Cydevex.Characters.Enemies
{
    public abstract class SlimeEnemy : BaseEnemy
    {
        /// <summary>
        /// Size - 1 steps down this order, so Big becomes Medium and Medium becomes Small.
        /// </summary>
        public enum SlimeSizes { Small, Medium, Big }
        private enum Animations { Idle, Walk, Run, PreAttack, Attack, Damage, Dying, Stunned }

        private delegate void SlimeEnemyHandler(SlimeEnemy slime);
        /// <summary>
        /// Raised from OnSleep. Only pooled copies subscribe, through InitializeFromPool, and each
        /// copy unsubscribes when it leaves.
        /// </summary>
        private event SlimeEnemyHandler Slept;

        private const string PRE_ATTACK_ANIMATION_SPEED_MULTIPLIER_PARAMETER = "mPreAttackAnimationSpeedMultiplier";
        private const string ATTACK_ANIMATION_SPEED_MULTIPLIER_PARAMETER = "mAttackAnimationSpeedMultiplier";
        /// <summary>
        /// The jump reach is AttackRange times this factor.
        /// </summary>
        private const float REAL_ATTACK_RANGE_INCREMENT = 1.25f;

        private Action mHangUpAttackAction;
        /// <summary>
        /// True for slimes popped from the pool by a split. These return to the pool, while the
        /// root slime is only deactivated.
        /// </summary>
        private bool mIsFromPool;

        /// <summary>
        /// True while the attack jump is moving. InternalUpdate tests for contact only while it is
        /// set.
        /// </summary>
        private bool mIsMovingToPlayer;
        private float mSquaredDamageRange;

        /// <summary>
        /// The root slime that was not pooled. InternalAwake sets it to this slime, and each copy
        /// takes its parent's mOriginal, so all copies of one slime share the same root.
        /// </summary>
        private SlimeEnemy mOriginal;
        private Vector3 mFinalJumpPosition;
        private PoolElement mPoolElement;
        private BaseObjectLifetimeController mObjectLifetimeController;

        protected abstract SlimeSizes Size { get; }

        private bool IsFromPool
        {
            get
            {
                return mIsFromPool;
            }

            set
            {
                mIsFromPool = value;
            }
        }

        public SlimeConfiguration Configuration
        {
            // Looked up by GetType(), so each size reads its own SlimeConfiguration.
            get { return CharactersConfigurations.GetCharacterConfiguration<SlimeConfiguration>(GetType()); }
        }


        protected override Snapshot InternalAwake()
        {
            Snapshot snapshot = base.InternalAwake();
            // The base RestoreLifeModule is replaced by a CustomRestoreLifeModule that receives
            // (int)Size + 1: 1 for Small, 2 for Medium and 3 for Big.
            snapshot.RemoveFirstModule<RestoreLifeModule>();

            // CacheModule records the current value of mIsMovingToPlayer (false at awake) together
            // with a setter that writes a value back.
            snapshot.AddModules(new PlayAnimationSnapshot(Animator, Animations.Idle.ToString()),
                                new CacheModule<bool>(mIsMovingToPlayer, canTestAttackCollision => { mIsMovingToPlayer = canTestAttackCollision; }),
                                new CustomRestoreLifeModule(this, () => (int)Size + 1));

            // Squared once so InternalUpdate can compare it with sqrMagnitude. For example, a
            // DamageRange of 1.5 gives 2.25.
            mSquaredDamageRange = Mathf.Pow(Configuration.DamageRange, 2);
            mPoolElement = GetComponent<PoolElement>();
            mObjectLifetimeController = GetComponent<BaseObjectLifetimeController>();
            mOriginal = this;

            return snapshot;
        }

        protected override void OnSleep()
        {
            base.OnSleep();

            if (Slept != null)
            {
                Slept(this);
            }
        }

        private SlimeEnemy Create(SlimeSizes size)
        {
            switch (size)
            {
                case SlimeSizes.Medium:
                    // Only Medium and Small can be created. Any other size gives null.
                    return PoolManager.Instance.PopWithoutPoolElement<MediumSlimeEnemy>();
                case SlimeSizes.Small:
                    return PoolManager.Instance.PopWithoutPoolElement<SmallSlimeEnemy>();
                default:
                    return null;
            }
        }

        private void InitializeFromPool(SlimeEnemy original, Vector3 spawnPosition)
        {
            mIsFromPool = true;
            transform.position = spawnPosition;

            // The copy's own patrol scripts are destroyed and replaced by a clone of the root's
            // script, shifted by a random offset around it.
            BasePatrolScript[] patrolScripts = GetComponents<BasePatrolScript>();
            foreach (BasePatrolScript script in patrolScripts)
            {
                SafeBehaviourManager.Destroy(script);
            }

            // The integer overload of Random.Range excludes its maximum, so the angle is a whole
            // degree from 0 to 359. The distance is a float from 0 to PatrolOffsetDistance.
            float angle = UnityEngine.Random.Range(0, 360) * Mathf.Deg2Rad;

            float cos = Mathf.Cos(angle);
            float sin = Mathf.Sin(angle);
            float distance = UnityEngine.Random.Range(0f, Configuration.PatrolOffsetDistance);

            Vector3 offsetDirection = new Vector3(cos, 0, sin);
            Vector3 offset = offsetDirection * distance;

            BasePatrolScript originalPatrolScript = original.GetComponent<BasePatrolScript>();
            originalPatrolScript.Clone(gameObject, offset);

            Snapshot.RemoveFirstModule<PlayAnimationSnapshot>();
            Snapshot.RemoveFirstModule<GlobalPositionModule>();

            mObjectLifetimeController.InvokeOnActivate();

            mOriginal = original;

            // This subscription ties the copy's lifetime to the root: when the root sleeps,
            // OnOriginalSlept sends the copy back to the pool.
            mOriginal.Slept += OnOriginalSlept;

            FishingRodSlasher slasher = MainCharacter.Instance.FishingRod.Slasher;
            // A copy created during a slash is passed to the slasher's AddException.
            if (slasher.IsSlashing)
            {
                slasher.AddException(this);
            }
        }

        private void OnOriginalSlept(SlimeEnemy slime)
        {
            // The copy unsubscribes first, then runs the lifetime controller's sleep, and then
            // returns its pool element.
            slime.Slept -= OnOriginalSlept;

            mObjectLifetimeController.InvokeOnSleep();

            mPoolElement.OnPoolElementActionFinished();
        }

        private void TryCancelMoveToPlayer()
        {
            // Only cancels a movement that this class started for the attack jump.
            if (mIsMovingToPlayer)
            {
                mIsMovingToPlayer = false;
                CancelMoveToPosition();
            }
        }

        private void SetDamagedState(Vector3 knockbackNormalizedDirection, bool applyStun, float? knockbackDistanceOverride, Action<Character> afterKnockbackAction)
        {
            // After the knockback ends, the slime goes back to Idle, and afterKnockbackAction
            // receives this copy rather than the slime that was hit.
            StateMachine.SetState(DAMAGED_STATE_ID, true);
            ReceiveKnockback(knockbackNormalizedDirection, knockbackDistanceOverride, applyStun, () =>
            {
                StateMachine.SetState(IDLE_STATE_ID);

                if (afterKnockbackAction != null)
                {
                    afterKnockbackAction(this);
                }
            });
        }

        private void BeginAttacking()
        {
            SoundManager.PlaySlimePreAttack(transform.position);
            Animator.SetTime(Animations.PreAttack.ToString(), PRE_ATTACK_ANIMATION_SPEED_MULTIPLIER_PARAMETER, Configuration.PreAttackDuration);
            Animator.SetTime(Animations.Attack.ToString(), ATTACK_ANIMATION_SPEED_MULTIPLIER_PARAMETER, Configuration.AttackDuration);
            Animator.SetTrigger(Animations.Attack.ToString());

            Vector3 differenceVector = GetDifferenceVectorFromMainCharacter();
            Vector3 normalized = differenceVector.NormalizedIgnoringY();

            Vector3 initialPos = transform.position;
            float distance = differenceVector.magnitude;

            // Example: an AttackRange of 4 gives a reach of 5, so a player 8 units away gets a
            // jump of 5 and a player 3 units away gets a jump of 3. AttackRange must have a value.
            // The distance uses the full magnitude, Y included, while the direction ignores Y.
            float attackRange = Configuration.AttackRange.Value * REAL_ATTACK_RANGE_INCREMENT;
            float value = Mathf.Min(distance, attackRange);

            mFinalJumpPosition = initialPos + (normalized * value);
        }
		
        private void OnPreAttackEnd()
        {
            // If the state changed during the pre-attack, no jump starts.
            if (StateMachine.CurrentState.Equals(ATTACKING_STATE_ID))
            {
                SoundManager.PlaySlimeAttack(transform.position);
                mIsMovingToPlayer = true;
                // The movement takes AttackDuration from the current position to
                // mFinalJumpPosition, and its completion callback clears mIsMovingToPlayer.
                MoveToPosition(new FixedTimeProvider(Configuration.AttackDuration, transform.position, mFinalJumpPosition), () => mIsMovingToPlayer = false, true);
            }
        }

        private void OnAttackEnd()
        {
            // Needs OnAttack(Action) to have stored the action first.
            mHangUpAttackAction();
            mHangUpAttackAction = null;
        }

        private void OnWalk()
        {
            SoundManager.PlaySlimeWalk(transform.position);
        }

        private bool OnHitTook(Vector3 normalizedDirection, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
        {
            OnFreeAnotherAttack();
            // The attack jump is stopped before the dead check, so a dead slime also stops moving
            // toward the player.
            TryCancelMoveToPlayer();

            if (IsDead)
            {
                return false;
            }

            CancelMoveToPosition();

            Vector3 hitPoint = SceneColliderContainer.Collider.GetCollisionPoint(referenceCollider);
            SoundManager.PlaySlimeDamageTaken(transform.position);

            // Medium and Big slimes split on any hit without calling ReceiveDamage. Only a Small
            // slime takes the damage.
            if (Size != SlimeSizes.Small || ReceiveDamage(damage, true))
            {
                SoundManager.PlaySlimeDivide(transform.position);
                ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.SlimeDamage);
                particle.transform.position = hitPoint;
                particle.Restart();

                float angle = new Vector2(normalizedDirection.x, normalizedDirection.z).GetAngle();

                // The copies leave at the hit angle plus and minus DistanceBetweenCopiesInDegrees.
                // For example, with 30, they head 30 degrees to either side of the hit direction.
                float angleIncrement = Configuration.DistanceBetweenCopiesInDegrees * Mathf.Deg2Rad;
                Vector3 firstCopyDirection = VectorExtensions.Build3DDirection(angle + angleIncrement);
                Vector3 secondsCopyDirection = VectorExtensions.Build3DDirection(angle - angleIncrement);

                SlimeSizes minorSize = Size - 1;

                SlimeEnemy firstCopy = Create(minorSize);
                // Copies are attached to the root mOriginal, not to this slime, so a copy that
                // splits still ties its new copies to the root.
                firstCopy.InitializeFromPool(mOriginal, transform.position);
                firstCopy.SetDamagedState(firstCopyDirection, applyStun, knockbackDistanceOverride, afterKnockbackAction);
                firstCopy.ApplyHitEffect();

                SlimeEnemy secondCopy = Create(minorSize);
                secondCopy.InitializeFromPool(mOriginal, transform.position);
                secondCopy.SetDamagedState(secondsCopyDirection, applyStun, knockbackDistanceOverride, afterKnockbackAction);
                secondCopy.ApplyHitEffect();

                // A pooled copy unsubscribes and returns to the pool. The root is only
                // deactivated, which keeps its Slept event so the remaining copies still follow
                // it.
                if (mIsFromPool)
                {
                    mOriginal.Slept -= OnOriginalSlept;
                    mPoolElement.OnPoolElementActionFinished();
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                // A Small slime whose ReceiveDamage returned false enters the dead state and runs
                // OnDeath here.
                StateMachine.SetState(DEAD_STATE_ID);
                OnDeath();
            }

            // Every hit on a living slime returns true, whether the slime split or died.
            return true;
        }

        protected override IEnumerable<string> GetAnimationTriggers()
        {
            return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(lAnimation => lAnimation.ToString());
        }

        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
            switch (stateMachine.CurrentState.ToString())
            {
                case BaseEnemy.IDLE_STATE_ID:
                    Animator.SetTrigger(Animations.Idle.ToString());
                    break;

                case BaseEnemy.PATROLLING_STATE_ID:
                    Animator.SetTrigger(Animations.Walk.ToString());
                    break;

                case BaseEnemy.AGGRESSIVE_STATE_ID:
                    Animator.SetTrigger(Animations.Run.ToString());
                    break;

                case BaseEnemy.ATTACKING_STATE_ID:
                    BeginAttacking();
                    break;

                case BaseEnemy.STUNNED_STATE_ID:
                    Animator.SetTrigger(Animations.Stunned.ToString());
                    break;

                case BaseEnemy.DAMAGED_STATE_ID:
                    // Damage is played from time zero on layer 0, so consecutive hits restart the
                    // clip.
                    Animator.Play(Animations.Damage.ToString(), 0, 0.0f);
                    break;

                case BaseEnemy.DEAD_STATE_ID:
                    Animator.Play(Animations.Dying.ToString());
                    break;
            }
        }

        protected override void InternalUpdate()
        {
            base.InternalUpdate();

            if (mIsMovingToPlayer)
            {
                // Every frame of the jump within range calls OnCharacterHit. The main character's
                // return value decides whether the hit sound plays.
                if ((MainCharacter.Instance.Position - Position).sqrMagnitude <= mSquaredDamageRange)
                {
                    if (MainCharacter.Instance.OnCharacterHit(transform, SceneColliderContainer.Collider, Configuration.Damage))
                    {
                        SoundManager.PlaySlimeHit(transform.position);
                    }
                }
            }
        }

        protected override bool OnAfterPreAttackDelay(Action hangUpAction)
        {
            return false;
        }

        protected override bool OnAttack(Action hangUpAction)
        {
            mHangUpAttackAction = hangUpAction;
            return true;
        }

        protected override bool OnBeforePosAttackDelay(Action hangUpAction)
        {
            return false;
        }

        protected override void OnAfterPosAttackDelay()
        {
        }

        protected override void OnDeath()
        {
            base.OnDeath();

            SoundManager.PlaySlimeDeath(transform.position);
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.DeathSlime);
            particle.transform.position = transform.position;
            particle.Restart();

            EnemiesKillsAccounter.Account(2, 2);
        }

        public override bool OnHookAttach(Hook hook)
        {
            // The jump is stopped before the base handles the hook.
            TryCancelMoveToPlayer();
            bool attached = base.OnHookAttach(hook);

            if (attached)
            {
                SoundManager.PlaySlimeSelfPull(transform.position);
            }

            return attached;
        }

        public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
        {
            // The knockback direction points from the attacker to the slime, flattened on Y.
            Vector3 differenceVector = Position - referenceTransform.position;
            Vector3 normalized = differenceVector.NormalizedIgnoringY();

            return OnHitTook(normalized, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }

        public override bool OnTrapHit(Trap trap, Collider referenceCollider)
        {
            Vector3 differenceVector = Position - trap.AnchorPoint;
            Vector3 normalized = differenceVector.NormalizedIgnoringY();

            // Traps always stun and pass no knockback override or callback.
            return OnHitTook(normalized, referenceCollider, trap.Damage, null, true, null);
        }
    }
}
