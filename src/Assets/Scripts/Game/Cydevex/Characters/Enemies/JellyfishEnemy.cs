/*
 * Jellyfish enemy that fights through animation events and switches to evasion while the main
 * character is poisoned. A handler on the main character's poison event raises
 * mIsWaitingPoisonEffectEnd; while it is set, the base update and fixed update are skipped, and
 * the jellyfish flees whenever it is idle within the deactivation range or finishes an attack.
 * Flee chooses among three directions using collision tests and returns to Idle on arrival, which
 * re-enables the range check. When the poison ends, an active flee is cancelled and normal
 * behaviour resumes.
 */
using System.Collections.Generic;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Snapshots;
using peldador.Cydevex.VelocityProviders;
using peldador.Utils;
using UnityEngine;
using System;

namespace peldador.Cydevex.Characters.Enemies
{
    public class JellyfishEnemy : BaseEnemy
    {
        private enum Animations { Idle, Walk, Run, Attack, Damage, Stunned, Dying };
        
        private const string ANIMATION_SPEED_MULTIPLIER_PARAMETER = "mAnimationSpeedMultiplier";

        /// <summary>
        /// About 120 degrees: the two fallback flee directions are turned this far either side of
        /// the straight-away direction.
        /// </summary>
        private const float ADDITIONAL_FLEE_ANGLE_IN_RADIANS = 2.0943952f;
        
        #region Runtime Variables

        private Action mHangUpAttackAction;
        private bool mIsWaitingPoisonEffectEnd;
        private bool mIsFleeing;
        /// <summary>
        /// Last difference vector taken between jellyfish and main character; it is captured when
        /// the poison starts and on each range-triggered flee, and reused by the flee after an
        /// attack.
        /// </summary>
        private Vector3 mDifferenceVectorToPlayer;
        private JellyfishAttack mAttackScript;
        #endregion

        #region Runtime Properties

        public JellyfishConfiguration Configuration
        {
            // Looked up by this object's runtime type on every access.
            get { return CharactersConfigurations.GetCharacterConfiguration<JellyfishConfiguration>(GetType()); }
        }

        private float FleeSpeedMovement
        {
            // Flee speed passes through LimitToPoisonedVelocity before use.
            get { return LimitToPoisonedVelocity(Configuration.FleeSpeedMovement); }
        }

        #endregion

        #region Methods
        protected override Snapshot InternalAwake()
        {
            var snapshot = base.InternalAwake();
            
            // Adds snapshot modules for the idle animation and the two flags, each given a setter
            // that writes the field back; then registers the extra Fleeing state and hands the
            // poison duration to the child attack script.
            snapshot.AddModules(new PlayAnimationSnapshot(Animator, Animations.Idle.ToString()),
                new CacheModule<bool>(mIsWaitingPoisonEffectEnd, isWaitingPoisonEffectEnd => 
                    mIsWaitingPoisonEffectEnd = isWaitingPoisonEffectEnd),
                new CacheModule<bool>(mIsFleeing, isFleeing => mIsFleeing = isFleeing));

            StateMachine.AddState("Fleeing");

            mAttackScript = GetComponentInChildren<JellyfishAttack>();
            mAttackScript.ConfigPoisonDuration(Configuration.PoisonDuration);
            return snapshot;
        }

        protected override void Start()
        {
            // Subscribes to the singleton's poison event before the base start; OnDestroy removes
            // the handler so the singleton's event no longer holds this enemy.
            MainCharacter.Instance.MainCharPoisonStateChanged += HandleMainCharPoisonStateChanged;
            
            base.Start();
        }

        protected override void OnDestroy()
        {
            MainCharacter.Instance.MainCharPoisonStateChanged -= HandleMainCharPoisonStateChanged;

            base.OnDestroy();
        }

        //Animation event
        private void OnSummonAttack()
        {
            mAttackScript.OnSummonAttack();
        }

        protected override IEnumerable<string> GetAnimationTriggers()
        {
            // Yields the seven enum names, Idle through Dying, as trigger names.
            return Enum.GetValues(typeof (Animations)).Cast<Animations>().Select(lAnimation => lAnimation.ToString());
        }

        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
            // Aggressive and Fleeing share the Run trigger; Dead uses Play to jump straight to
            // Dying instead of setting a trigger; any other state leaves the animator untouched.
            switch (stateMachine.CurrentState.ToString())
            {
                case "Idle": Animator.SetTrigger(Animations.Idle.ToString()); break;
                case "Patrolling": Animator.SetTrigger(Animations.Walk.ToString()); break;
                case "Aggressive":
                case "Fleeing":
                    Animator.SetTrigger(Animations.Run.ToString()); break;
                case "Attacking": Animator.SetTrigger(Animations.Attack.ToString()); break;
                case "Stunned": Animator.SetTrigger(Animations.Stunned.ToString()); break;
                case "Damaged": Animator.SetTrigger(Animations.Damage.ToString()); break;
                case "Dead":
                    Animator.Play(Animations.Dying.ToString());
                    break;
            }
        }

        /// <summary>
        /// Unlike OnAttack, this hook and the next return false and keep no hang-up action.
        /// </summary>
        protected override bool OnAfterPreAttackDelay(Action hangUpAction)
        {
            return false;
        }

        protected override bool OnBeforePosAttackDelay(Action hangUpAction)
        {
            return false;
        }

        protected override void OnAfterPosAttackDelay()
        {
            // While the poison lasts, every finished attack is followed by a flee along the stored
            // difference vector.
            if(mIsWaitingPoisonEffectEnd)
            {
                Flee(mDifferenceVectorToPlayer.ReflectIgnoringY());
            }
        }

        protected override void InternalUpdate()
        {
            // While poisoned, the base AI is skipped and the only decision is whether to flee,
            // made only in Idle.
            if (!mIsWaitingPoisonEffectEnd)
            {
                base.InternalUpdate();
            }
            else if (StateMachine.CurrentState.ToString() == "Idle")
            {
                float? squaredAggressiveDeactivationRange = Configuration.SquaredAggressiveDeactivationRange;
                float squaredDistance = GetSquaredDistanceFromMainCharacter();

                // Both sides are squared: a configured value of 25 and a distance of 4 (squared
                // 16) trigger a flee, while a distance of 6 (36) does not. A null range means no
                // range-triggered flee.
                if(squaredAggressiveDeactivationRange.HasValue && squaredDistance <= squaredAggressiveDeactivationRange.Value)
                {
                    mDifferenceVectorToPlayer = GetDifferenceVectorFromMainCharacter();

                    Flee(mDifferenceVectorToPlayer.ReflectIgnoringY());
                }
            }
        }
        protected override void InternalFixedUpdate()
        {
            if (!mIsWaitingPoisonEffectEnd)
            {
                base.InternalFixedUpdate();
            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();

            // The death particle is moved to the jellyfish before restarting, then the death sound
            // and kill accounting follow.
            var lParticle = ParticleRetriever.GetParticle(ParticleAlias.DeathJellyfish);
            lParticle.transform.position = transform.position;
            lParticle.Restart();

            SoundManager.PlayJellyDeath(transform.position);
            EnemiesKillsAccounter.Account(3, 1);
        }

        protected override bool OnAttack(Action hangUpAction)
        {
            // Keeps the hang-up action for OnEndAttack and returns true.
            mHangUpAttackAction = hangUpAction;
            return true;
        }

        //Animation event
        private void OnEndAttack()
        {
            // Runs the action stored by OnAttack and clears it, so each attack must store it again
            // before this animation event fires.
            mHangUpAttackAction();
            mHangUpAttackAction = null;
        }

        #region Events Handlers
        private void HandleMainCharPoisonStateChanged(object sender, MainCharacter.MainCharPoisonStatedChangedEventArgs e)
        {
            // NewState true captures the direction to the player for the first flee; false clears
            // the flag and, if a flee is under way, cancels the move so the base AI takes over.
            if(e.NewState) //(From false, true.)
            {
                mIsWaitingPoisonEffectEnd = true;
                mDifferenceVectorToPlayer = GetDifferenceVectorFromMainCharacter();
            }
            else //(From true, false.)
            {
                mIsWaitingPoisonEffectEnd = false;

                if (mIsFleeing)
                {
                    CancelMoveToPosition();
                }
            }
        }
        #endregion

        public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
        {
            // The attack script is told first, blocking its attack before the base hit handling
            // runs; OnTrapHit does the same.
            OnJellyfishHit();
            return base.OnCharacterHit(referenceTransform, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }

        public override bool OnTrapHit(Traps.Trap trap, Collider referenceCollider)
        {
            OnJellyfishHit();
            return base.OnTrapHit(trap, referenceCollider);
        }

        private void OnJellyfishHit()
        {
            mAttackScript.OnJellyfishHit();
        }

        /// <summary>
        /// Destinations are measured from the main character, not the jellyfish: each candidate
        /// direction is tested from the main character's position over FleeDistance against the
        /// scene collider layer. The straight direction is used if clear, otherwise the one turned
        /// by -120 degrees, then the one turned by +120 degrees. If all three hit, the longest hit
        /// distance wins, with ties going to straight, then left; hits at 2, 5 and 3 pick the left
        /// direction.
        /// </summary>
        private void Flee(Vector3 differenceVector)
        {
            Vector3 fleeNormalizedDirection = differenceVector.NormalizedIgnoringY();
            
            Vector3 mainCharPosition = MainCharacter.Instance.Position;
            float distance = Configuration.FleeDistance;
            Vector3 finalFleeNormalizedDirection;

            Collisions.CollisionTestResult test = Collisions.CollisionTester.TestParallelCollisionWithLayer(
                mainCharPosition,
                fleeNormalizedDirection,
                distance,
                SceneColliderContainer.gameObject.layer,
                SceneColliderContainer.Collider.bounds,
                AreaManagement.AreaManager.Instance.CurrentArea);

            if (test.Hit)
            {
                // Angle of the difference vector in the XZ plane, used as the base for the turned
                // directions.
                float characterToMainCharAngle = Utils.VectorExtensions.GetAngle(new Vector2(differenceVector.x, differenceVector.z));

                Vector3 leftAngleDirection = VectorExtensions.Build3DDirection(characterToMainCharAngle - ADDITIONAL_FLEE_ANGLE_IN_RADIANS);

                Collisions.CollisionTestResult leftTest = Collisions.CollisionTester.TestParallelCollisionWithLayer(
                    mainCharPosition,
                    leftAngleDirection,
                    distance,
                    SceneColliderContainer.gameObject.layer,
                    SceneColliderContainer.Collider.bounds,
                    AreaManagement.AreaManager.Instance.CurrentArea);

                if (leftTest.Hit)
                {
                    Vector3 rightAngleDirection = VectorExtensions.Build3DDirection(characterToMainCharAngle + ADDITIONAL_FLEE_ANGLE_IN_RADIANS);

                    Collisions.CollisionTestResult rightTest = Collisions.CollisionTester.TestParallelCollisionWithLayer(
                        mainCharPosition,
                        rightAngleDirection,
                        distance,
                        SceneColliderContainer.gameObject.layer,
                        SceneColliderContainer.Collider.bounds,
                        AreaManagement.AreaManager.Instance.CurrentArea);

                    if (rightTest.Hit)
                    {
                        float maximum = Mathf.Max(test.Distance, leftTest.Distance, rightTest.Distance);

                        if (Mathf.Approximately(maximum, test.Distance))
                        {
                            finalFleeNormalizedDirection = fleeNormalizedDirection;
                        }
                        else if (Mathf.Approximately(maximum, leftTest.Distance))
                        {
                            finalFleeNormalizedDirection = leftAngleDirection;
                        }
                        else
                        {
                            finalFleeNormalizedDirection = rightAngleDirection;
                        }
                    }
                    else
                    {
                        finalFleeNormalizedDirection = rightAngleDirection;
                    }
                }
                else
                {
                    finalFleeNormalizedDirection = leftAngleDirection;
                }
            }
            else
            {
                finalFleeNormalizedDirection = fleeNormalizedDirection;
            }
            
            // mIsFleeing marks the flee for the poison-end handler; the arrival callback clears it
            // and sets Idle, which lets InternalUpdate check the range again.
            mIsFleeing = true;

            StateMachine.SetState("Fleeing");

            Vector3 destination = mainCharPosition + finalFleeNormalizedDirection * distance;
            MoveToPosition(new FixedFollowerVelocityProvider(FleeSpeedMovement, Position, destination),
                () => 
                { 
                    mIsFleeing = false;

                    StateMachine.SetState("Idle");
                }, true);
        }

        public override bool OnHookAttach(Weapons.Hook hook)
        {
            var attached = base.OnHookAttach(hook);
            // The self-pull sound plays only if the base accepted the hook.
            if (attached)
            {
                SoundManager.PlayJellySelfPull(transform.position);
            }
            return attached;
        }

        protected override void OnAggroStateChanged(bool value)
        {
            // Sound plays only on entering aggressive mode, so the value passed is always true
            // here.
            if(value)
            {
                SoundManager.PlayJellyAggroChanged(transform.position, value);
            }
        }
        #endregion
    }
}
