/*
 * Ranged enemy that drives its Animator from state-machine changes and fires projectiles from a
 * mouth transform. InternalOnStateChanged maps each BaseEnemy state id to an animation trigger,
 * and scales the run and attack clips through speed parameters. The attack reaction methods fire
 * the projectile and then call FinishAttack. The inherited delay hooks add no work here. Death,
 * hook and aggro events add sounds, and death also adds a particle and a kill entry.
 */
using System;
using System.Collections.Generic;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Projectiles;
using peldador.Cydevex.Snapshots;
using peldador.Cydevex.Weapons;
using UnityEngine;
using peldador.Utils;
using peldador.Cydevex;

namespace peldador.Cydevex.Characters.Enemies
{
    public class SeaHorseEnemy : BaseRangedEnemy
    {
        private enum Animations { Idle, Attack, Damage, Stunned, Run, Dying }

        private const string RUN_SPEED_PARAMETER_NAME = "mRunSpeed";
        private const string ATTACK_SPEED_PARAMETER_NAME = "mAttackSpeed";
        /// <summary>
        /// PATROL_TIME and RUN_TIME go to the same run-speed parameter, so patrolling and
        /// aggressive movement share the Run clip and differ only by this value (1 versus 0.7).
        /// </summary>
        private const float PATROL_TIME = 1f;
        private const float RUN_TIME = .7f;

        /// <summary>
        /// Must be assigned in the inspector, because ProjectileExitPosition reads its position
        /// without a null check.
        /// </summary>
        [SerializeField]
        private Transform _mouth;

        protected override Vector3 ProjectileExitPosition
        {
            get
            {
                return _mouth.position;
            }
        }

        /// <summary>
        /// Builds a SeaHorseProjectile at the given exit position and direction, with shot velocity
        /// and damage taken from Configuration and this enemy's gameObject as creator.
        /// </summary>
        protected override BaseEnemyProjectile CreateProjectile(Vector3 exitPosition, float velocity, int damage, Vector3 normalizedDirection, Area area, GameObject creator)
        {
            return SeaHorseProjectile.Create(exitPosition, Configuration.ShotVelocity, Configuration.Damage, normalizedDirection, area, gameObject);
        }

        protected override Snapshot InternalAwake()
        {
            Snapshot snapshot = base.InternalAwake();
            // Extends the base snapshot with a module that plays Idle.
            snapshot.AddModules(new PlayAnimationSnapshot(Animator, Animations.Idle.ToString()));

            return snapshot;
        }

        protected override IEnumerable<string> GetAnimationTriggers()
        {
            // Trigger names are the enum member names, so renaming a member of Animations changes
            // the trigger the Animator controller must contain.
            return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(animation => animation.ToString());
        }

        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
            // States are matched by their string form against the BaseEnemy id constants. A state
            // with no case leaves the Animator unchanged.
            switch (stateMachine.CurrentState.ToString())
            {
                case BaseEnemy.IDLE_STATE_ID:
                    Animator.SetTrigger(Animations.Idle.ToString());
                    break;

                case BaseEnemy.PATROLLING_STATE_ID:
                    Animator.SetTime(Animations.Run.ToString(), RUN_SPEED_PARAMETER_NAME, PATROL_TIME);
                    Animator.SetTrigger(Animations.Run.ToString());
                    break;

                case BaseEnemy.AGGRESSIVE_STATE_ID:
                    Animator.SetTime(Animations.Run.ToString(), RUN_SPEED_PARAMETER_NAME, RUN_TIME);
                    Animator.SetTrigger(Animations.Run.ToString());
                    break;

                case BaseEnemy.ATTACKING_STATE_ID:
                    // The attack clip's speed parameter is set from Configuration.AttackDuration
                    // before the trigger fires, so the clip's pace follows the configured
                    // duration.
                    Animator.SetTime(Animations.Attack.ToString(), ATTACK_SPEED_PARAMETER_NAME, Configuration.AttackDuration);
                    Animator.SetTrigger(Animations.Attack.ToString());
                    break;

                case BaseEnemy.STUNNED_STATE_ID:
                    Animator.SetTrigger(Animations.Stunned.ToString());
                    break;

                case BaseEnemy.DAMAGED_STATE_ID:
                    SoundManager.PlayRangedDamageTaken(transform.position);

                    Animator.SetTrigger(Animations.Damage.ToString());
                    break;

                case BaseEnemy.DEAD_STATE_ID:
                    // Dying is played directly instead of through a trigger.
                    Animator.Play(Animations.Dying.ToString());
                    break;
            }
        }

        protected override void OnAfterPosAttackDelay()
        {
        }

        /// <summary>
        /// Both delay hooks return false and leave hangUpAction unused.
        /// </summary>
        protected override bool OnAfterPreAttackDelay(Action hangUpAction)
        {
            return false;
        }

        protected override bool OnBeforePosAttackDelay(Action hangUpAction)
        {
            return false;
        }

        protected override void OnDeath()
        {
            base.OnDeath();

            SoundManager.PlayRangedDeath(transform.position);

            // The particle comes from ParticleRetriever, is moved to the enemy and is restarted.
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.DeathSeaHorse);
            particle.transform.position = transform.position;
            particle.Restart();

            EnemiesKillsAccounter.Account(1, 1);
        }

        public override bool OnHookAttach(Hook hook)
        {
            bool attached = base.OnHookAttach(hook);
            if (attached)
            {
                // The pull sound plays only when the base accepted the hook.
                SoundManager.PlayRangedSelfPull(transform.position);
            }

            return attached;
        }

        protected override void OnAggroStateChanged(bool value)
        {
            base.OnAggroStateChanged(value);

            // The sound plays only when aggro turns on, after the base handling.
            if (value)
            {
                SoundManager.PlayRangedSelfPull(transform.position);
            }
        }

        #region Messages Reactions
        private void OnAttackMoment()
        {
            // If a stun lands before this runs, both the shot and its sound are skipped.
            if (!StateMachine.CurrentState.Equals(BaseEnemy.STUNNED_STATE_ID))
            {
                SoundManager.PlayRangedShot(transform.position);
                FireProjectile();
            }
        }

        private void OnEndAttack()
        {
            FinishAttack();
        }
        #endregion
    }
}
