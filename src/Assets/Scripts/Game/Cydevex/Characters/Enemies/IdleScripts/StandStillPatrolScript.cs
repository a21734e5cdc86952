/*
 * Keeps an enemy idle at its spawn point: starting just idles in place, and a restart walks it
 * back to the stored point and idles there again with its starting facing restored. No timers are
 * used, so pausing needs no handling and stopping only cancels a move.
 */
using peldador.Cydevex.Characters.Enemies.IdleScripts;
using peldador.Cydevex.VelocityProviders;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies.IdleScripts
{
    /// <summary>
    /// Inimigo parado no ponto original sempre
    /// </summary>
    public class StandStillPatrolScript : BasePatrolScript
    {
        #region Runtime Variables
        private Vector3 mPosition;
        #endregion

        #region Methods

        #region BasePatrolScript
        /// <summary>
        /// The home point is the start position plus whatever GetOffset returns for it; only
        /// restarts walk to it.
        /// </summary>
        protected override void SetupPatrol()
        {
            mPosition = OriginalPosition + GetOffset(OriginalPosition);
        }
        #region Play Behaviours

        protected override void InternalStartPatrol()
        {
            StayStill();
        }
        #endregion

        #region States
        /// <summary>
        /// Also the arrival callback of the walk home, so the facing is reset once the enemy
        /// reaches the point.
        /// </summary>
        private void StayStill()
        {
            Enemy.StateMachine.SetState("Idle");
            Enemy.Stop();
            Enemy.ResetToStartingDirection();
        }
        #endregion

        #region Run Behaviours

        protected override void InternalStopPatrol()
        {
            Enemy.CancelMoveToPosition();
        }
        #endregion

        #region Restart Behaviours
        protected override void InternalRestartPatrol()
        {
            Enemy.MoveToPosition(new FixedFollowerVelocityProvider(MovementSpeed, Enemy.Position, mPosition), StayStill, true);
            Enemy.StateMachine.SetState("Patrolling");
        }
        #endregion

        #region Pause Behaviours

        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            
        }
        #endregion

        #region Clone Behaviours

        /// <summary>
        /// There is nothing to copy, since this script has no configured fields.
        /// </summary>
        protected override BasePatrolScript Clone(GameObject owner)
        {
            var patrol = owner.AddComponent<StandStillPatrolScript>();

            return patrol;
        }
        #endregion
        #endregion

        #endregion
    }
}
