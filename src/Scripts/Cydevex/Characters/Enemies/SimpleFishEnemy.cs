/*
 * Melee enemy that hits the main character with a sword collider and carries dust and footprint
 * particles while moving. State changes pick Animator triggers. OnAttack(Action) stores the base's
 * hang-up action, the parameterless OnAttack reaction checks range and deals damage, and
 * OnEndAttack calls and clears the stored action. The particles are parented in an awake snapshot
 * module, toggled every LateUpdate and handed back to the pool on sleep. Sounds go through virtual
 * Play methods and the kill entry through AchievementCampaignId, so subclasses can change both.
 */
using System;
using System.Collections.Generic;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Snapshots;
using peldador.Cydevex.Weapons;
using UnityEngine;
using peldador.Utils;

namespace peldador.Cydevex.Characters.Enemies
{
    public class SimpleFishEnemy : BaseEnemy
    {
        private enum Animations { Idle, Walk, Attack, Run, Stunned, Damage, Death }

        private const string ANIMATION_SPEED_MULTIPLIER_PARAMETER = "mAnimationSpeedMultiplier";

        /// <summary>
        /// PutWalkingEffects places the footprint particle 4 units up and 0.3 forward in local
        /// space and tilts it 275 degrees around X.
        /// </summary>
        private static readonly Vector3 FOOTPRINTS_ROTATION = new Vector3(275, 0, 0);
        private static readonly Vector3 FOOTPRINTS_POSITION = new Vector3(0, 4f, .3f);

        [SerializeField]
        private Transform _slashParticlePivot;

        [SerializeField]
        private BoxCollider _swordCollider;

        /// <summary>
        /// Set by OnAttack(Action) and consumed once by OnEndAttack.
        /// </summary>
        private Action mHangUpAttackAction;

        private ParticleSystem mWalkingEffect;
        private ParticleSystem mFootstepsEffect;

		/// <summary>
		/// Passed as the first argument to EnemiesKillsAccounter.Account on death. Subclasses can
		/// override it.
		/// </summary>
		protected virtual int AchievementCampaignId
		{
			get
			{
				return 1;				
			}
		}

        protected override Snapshot InternalAwake()
        {
            Snapshot snapshot = base.InternalAwake();
            // PutWalkingEffects runs as an ActionModule of the snapshot, and InternalLateUpdate
            // needs the particles it sets.
            snapshot.AddModules(new PlayAnimationSnapshot(Animator, Animations.Idle.ToString()), new ActionModule(PutWalkingEffects));

            return snapshot;
        }

        protected override void OnAggroStateChanged(bool value)
        {
            PlayAggroChanged(transform.position, value);
        }

        private void OnStartSlashing()
        {

        }

        private void OnAttack()
        {
            float distanceFromCharacterSquared = GetSquaredDistanceFromMainCharacter();
            float? squaredAttackRange = Configuration.SquaredAttackRange;

            // The multiplier scales the squared range, so the reach grows by its square root. For
            // example, SquaredAttackRange 4 (range 2) times 3 gives 12, so hits land within about
            // 3.46 units. A null range means no hit.
            float? effectiveRange = squaredAttackRange != null ? squaredAttackRange.Value * GetAttackRangeCheckMultiplier() : (float?)null;

            if (effectiveRange.HasValue && distanceFromCharacterSquared <= effectiveRange.Value)
            {
                // The hit sound plays only if the main character reports that it accepted the hit.
                if (MainCharacter.Instance.OnCharacterHit(transform, _swordCollider, Configuration.Damage))
                {
                    PlayAttackHit(transform.position);
                }
            }
            // Shout and swing sounds play on every attack, whether or not the character was in
            // range.
            PlayAttackShout(transform.position);
            PlayAttackSwing(transform.position);
        }

        protected virtual float GetAttackRangeCheckMultiplier()
        {
            return 3f;
        }

        private void OnEndAttack()
        {
            // Needs OnAttack(Action) to have stored an action first. Clearing it afterwards keeps
            // the same action from running twice.
            mHangUpAttackAction();
            mHangUpAttackAction = null;
        }

        private void OnWalk()
        {
            SoundManager.PlayArmoredFishWalk(transform.position);
        }

        private void PutWalkingEffects()
        {
            mWalkingEffect = ParticleRetriever.GetParticle(ParticleAlias.WalkingDustMainCharacter);
            mFootstepsEffect = ParticleRetriever.GetParticle(ParticleAlias.FootprintsMainCharacter);

            Transform walkingTransform = mWalkingEffect.transform;
            Transform footstepsTransform = mFootstepsEffect.transform;

            Transform transform = this.transform;

            // Parenting makes both particles follow the enemy. Dust sits at the local origin, and
            // footprints sit at the fixed offset and rotation.
            footstepsTransform.parent = transform;
            walkingTransform.parent = transform;

            walkingTransform.localPosition = Vector3.zero;
            footstepsTransform.localPosition = FOOTPRINTS_POSITION;
            footstepsTransform.localEulerAngles = FOOTPRINTS_ROTATION;
        }

        private void RemoveWalkingEffects()
        {
            // Releases the pooled particles only when both were taken. The fields still reference
            // them afterwards.
            if (mWalkingEffect != null && mFootstepsEffect != null)
            {
                PoolElement element = mWalkingEffect.GetComponent<PoolElement>();
                PoolElement element2 = mFootstepsEffect.GetComponent<PoolElement>();

                element.OnPoolElementActionFinished();
                element2.OnPoolElementActionFinished();
            }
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
                    // The attack clip's speed follows Configuration.AttackDuration through the
                    // multiplier parameter.
                    Animator.SetTime(Animations.Attack.ToString(), ANIMATION_SPEED_MULTIPLIER_PARAMETER, Configuration.AttackDuration);
                    Animator.SetTrigger(Animations.Attack.ToString());
                    break;

                case BaseEnemy.STUNNED_STATE_ID:
					Animator.SetTrigger(Animations.Stunned.ToString());
                    break;

                case BaseEnemy.DAMAGED_STATE_ID:
                    PlayDamageTaken(transform.position);
					Animator.SetTrigger(Animations.Damage.ToString());
                    break;
					
                case BaseEnemy.DEAD_STATE_ID:
					// Death calls Remove() instead of playing the Death clip.
					Remove();
                    break;
            }
        }

        protected override void InternalLateUpdate()
        {
            object currentState = StateMachine.CurrentState;
            // Particles emit only while the enemy is patrolling or aggressive. Any other state
            // switches emission off on every frame.
            bool emissionEnabled = currentState.Equals(BaseEnemy.AGGRESSIVE_STATE_ID) || currentState.Equals(BaseEnemy.PATROLLING_STATE_ID);

            mWalkingEffect.SetEmissionEnabled(emissionEnabled);
            mFootstepsEffect.SetEmissionEnabled(emissionEnabled);
        }

        /// <summary>
        /// The pre- and post-delay hooks return false. Only OnAttack(Action) returns true, after
        /// keeping the action.
        /// </summary>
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

        protected override void OnSleep()
        {
            base.OnSleep();
            // Particles are released after the base sleep handling.
            RemoveWalkingEffects();
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            PlayDeathParticles();
            PlayDeath(transform.position);
			
			EnemiesKillsAccounter.Account(AchievementCampaignId, 0);
        }

        protected virtual void PlayDeathParticles()
        {
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.DeathArmorFish);
            particle.transform.position = transform.position;
            particle.Restart();
        }

        /// <summary>
        /// Each Play method wraps one armored-fish SoundManager call. A subclass overrides them to
        /// use its own sounds.
        /// </summary>
        protected virtual void PlayAggroChanged(Vector3 position, bool isInAggressiveMode)
        {
            SoundManager.PlayArmoredFishAggroChanged(transform.position, isInAggressiveMode);
        }

        protected virtual void PlayAttackShout(Vector3 position)
        {
            SoundManager.PlayArmoredFishAttackShout(transform.position);
        }

        protected virtual void PlayAttackSwing(Vector3 position)
        {
            SoundManager.PlayArmoredFishAttackSwing(transform.position);
        }

        protected virtual void PlayAttackHit(Vector3 position)
        {
            SoundManager.PlayArmoredFishAttackHit(transform.position);
        }

        protected virtual void PlayDamageTaken(Vector3 position)
        {
            SoundManager.PlayArmoredFishDamageTaken(transform.position);
        }

        protected virtual void PlayPull(Vector3 position)
        {
            SoundManager.PlayArmoredFishPull(transform.position);
        }

        protected virtual void PlayDeath(Vector3 position)
        {
            SoundManager.PlayArmoredFishDeath(transform.position);
        }

        public override bool OnHookAttach(Hook hook)
        {
            bool attached = base.OnHookAttach(hook);
            if (attached)
            {
                // The pull sound plays only when the base accepted the hook.
                PlayPull(transform.position);
            }
            return attached;
        }
    }
}
