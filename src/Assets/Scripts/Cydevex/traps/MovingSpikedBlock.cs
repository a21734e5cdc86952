/*
 * A moving spiked block that hurts any character whose collider it touches. Collision events reach
 * it through ColliderBroadcaster children. Stone particles and a stone-hit sound play only for the
 * first collision in each one-second window, but damage is applied on every collision enter. The
 * block also remembers whether the main character is still touching it, and hurts them again when
 * their invulnerability state changes.
 */
using System.Collections.Generic;
using peldador.Cydevex.Characters;
using static peldador.Cydevex.Objects.Switch;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Snapshots;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    public class MovingSpikedBlock : AbstractMovingElement
    {
        /// <summary>
        /// Length in seconds of the window after a collision enter during which further enters skip
        /// the effects.
        /// </summary>
        private const float RECENT_TIME = 1f;

        /// <summary>
        /// True from a collision enter until the scheduled reset. It gates only the particles and
        /// the sound.
        /// </summary>
        private bool mIsLastCollisionEnterRecent;
        private bool mIsCollidingWithMainChar;
        /// <summary>
        /// The collider passed to HurtCharacter when a hit comes from an invulnerability change
        /// rather than from an actual collision.
        /// </summary>
        private Collider mOneOfMyColliders;
        /// <summary>
        /// The pending reset job, kept so OnDestroy can stop it.
        /// </summary>
        private SchedulePayload mCurrentPayload;

        protected override void OnDidAwake()
        {
            GetComponentsInChildren<ColliderBroadcaster>().ForEach(colliderBroadcaster =>
            {
                colliderBroadcaster.CollisionEnter += HandleCollisionEnter;
                colliderBroadcaster.CollisionExit += HandleCollisionExit;
            });

            // Includes inactive children and needs at least two colliders. The first two are set
            // to ignore each other, so the block's own parts do not collide.
            var colliders = new List<Collider>(GetComponentsInChildren<Collider>(true));
            Physics.IgnoreCollision(colliders[0], colliders[1]);

            mOneOfMyColliders = GetComponentInChildren<Collider>();
        }

        private void Start()
        {
            // Subscribed in Start and removed in OnDestroy.
            MainCharacter.Instance.MainCharInvulnerabilityStateChanged += HandleMainCharInvulnerabilityStateChanged;
        }

        private void HandleCollisionEnter(Collision collision)
        {
            if(!mIsLastCollisionEnterRecent)
            {
                // Particles play only for objects carrying a PropParticleEmitter. The sound also
                // requires the hit collider to be on one of four specific layers.
                if(collision.gameObject.GetComponent<Particles.PropParticleEmitter>() != null)
                {
                    var firstContact = collision.contacts.First();

                    PropParticleEffectMaker.Emit(
                        Particles.PropEffectType.Stone,
                        firstContact.point, firstContact.normal);

                    var collisionContac = collision.collider;

                    if( collisionContac.gameObject.layer == 10 ||
                        collisionContac.gameObject.layer == 13 ||
                        collisionContac.gameObject.layer == 20 ||
                        collisionContac.gameObject.layer == 24 )
                    {
                        SoundManager.PlayStoneHit(transform.position);
                    }
                }

                mIsLastCollisionEnterRecent = true;

                // After RECENT_TIME the callback clears the flag and the payload reference, which
                // reopens the effects for the next collision.
                mCurrentPayload = GameTimeScheduler.Schedule(
                    GameTimeScheduler.ScheduleType.Normal,
                    () =>
                    {
                        mIsLastCollisionEnterRecent = false;
                        mCurrentPayload = null;
                    }, 1, RECENT_TIME);
            }

            // Damage sits outside the recent-window check, so every collision enter with a
            // character collider hurts.
            var colliderContainer = collision.collider.GetComponent<ColliderContainer>();
            if(colliderContainer != null)
            {
                HurtCharacter(colliderContainer.Owner, collision.collider);
                
                if(colliderContainer.Owner is MainCharacter)
                {
                    mIsCollidingWithMainChar = true;
                }
            }
        }

        /// <summary>
        /// Only the main character's contact is tracked; other characters leaving has no effect.
        /// </summary>
        private void HandleCollisionExit(Collision collision)
        {
            var colliderContainer = collision.collider.GetComponent<ColliderContainer>();
            if(colliderContainer != null)
            {
                if(colliderContainer.Owner is MainCharacter)
                {
                    mIsCollidingWithMainChar = false;
                }
            }
        }

        private void HandleMainCharInvulnerabilityStateChanged(object sender,
                                                               MainCharacter.MainCharInvulnerabilityStatedChangedEventArgs e)
        {
            // Uses the contact flag, so a character still pressed against the spikes is hurt again
            // when that state changes, with no new collision needed.
            if(mIsCollidingWithMainChar)
            {
                HurtCharacter(MainCharacter.Instance, mOneOfMyColliders);
            }
        }

        private void OnDestroy()
        {
            MainCharacter.Instance.MainCharInvulnerabilityStateChanged -= HandleMainCharInvulnerabilityStateChanged;

            // Stops a pending reset so its callback does not run after the block is gone.
            if(mCurrentPayload != null)
            {
                mCurrentPayload.Stop();
                mCurrentPayload = null;
            }
        }

        protected override eSwitchActivationTargets GetSwitchActivationTarget()
        {
            return eSwitchActivationTargets.Trap;
        }
        
        /// <summary>
        /// These sound hooks forward the id and position to the spiked block sounds.
        /// </summary>
        protected override void PlayMovingSound(int id, Vector3 position) { SoundManager.PlaySpikedBlock(id, position);}
        protected override void StopMovingSound(int id, Vector3 position) { SoundManager.StopSpikedBlock(id, position);}
        protected override void UpdateMovingSound(int id, Vector3 position) { SoundManager.UpdateSpikedBlockPosition(id, position); }
    }
}
