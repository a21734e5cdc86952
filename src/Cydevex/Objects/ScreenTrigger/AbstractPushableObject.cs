/*
 * Tracks whether the main character is pushing a physics object, raising StartedPushing and
 * StoppedPushing and starting or stopping the statue-move sound to match. While the fishing rod's
 * hook exists or a slash is under way, the rigidbody is made kinematic so contacts cannot move it.
 * FixedUpdate compares the current position with the previous physics step's position. Contact
 * with the main character is tracked through the ColliderContainer owners seen in OnCollisionEnter
 * and OnCollisionExit. Start subscribes to the rod on MainCharacter.Instance and OnDestroy
 * unsubscribes, so the main character must exist at both times.
 */
using System;
using UnityEngine;
using peldador.Cydevex;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Utils;
using peldador.Utils.Animations;
using Random = UnityEngine.Random;
using peldador.Cydevex.Weapons;
using peldador.Cydevex.Characters.Bosses;
using peldador.Cydevex.Props;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Snapshots;

namespace peldador.Cydevex.PushableObject
{
    public class AbstractPushableObject : MonoBehaviour
    {
        public event EventHandler<EventArgs> StartedPushing;
        public event EventHandler<EventArgs> StoppedPushing;

        /// <summary>
        /// Position at the end of the last FixedUpdate. A slash hit also restores it.
        /// </summary>
        private Vector3 mPreviousPosition;
        private Rigidbody mMyRigidbody;
        /// <summary>
        /// Holds only a MainCharacter owner, and only one at a time.
        /// </summary>
        private Character mCurrentlyCollidingPlayer;
        private bool mIsBeingPushed;

        private void Start()
        {
            MainCharacter.Instance.FishingRod.HookCreated += HandleHookCreated;
            MainCharacter.Instance.FishingRod.OnFishingFinished += HandleFishingFinished;
            MainCharacter.Instance.FishingRod.Slasher.PreAttackBegan += HandleSwordSlashBegan;
            MainCharacter.Instance.FishingRod.Slasher.Finished += HandleSwordSlashFinished;
            mMyRigidbody = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// A kinematic rigidbody is not moved by forces or collisions, so the object stays put
        /// while the hook exists.
        /// </summary>
        private void HandleHookCreated(Hook hook)
        {
            mMyRigidbody.isKinematic = true;
        }

        private void HandleFishingFinished(FishingRod fishingRod, bool canceled, bool gotSomething)
        {
            // Restores physics whatever the canceled and gotSomething outcome was.
            mMyRigidbody.isKinematic = false;
        }

        private void HandleSwordSlashBegan(FishingRodSlasher slasher, float preAttackDuration)
        {
            mMyRigidbody.isKinematic = true;
        }

        private void HandleSwordSlashFinished(FishingRodPart slasher, bool canceled)
        {
            mMyRigidbody.isKinematic = false;
        }

        private void OnDestroy()
        {
            MainCharacter.Instance.FishingRod.HookCreated -= HandleHookCreated;
            MainCharacter.Instance.FishingRod.OnFishingFinished -= HandleFishingFinished;
            MainCharacter.Instance.FishingRod.Slasher.PreAttackBegan -= HandleSwordSlashBegan;
            MainCharacter.Instance.FishingRod.Slasher.Finished -= HandleSwordSlashFinished;
        }

        private bool IsDistanceBigEnoughToConsiderMovement(Vector3 a, Vector3 b)
        {
            // Movement on either axis is enough: x is compared against 0.5 and z against 0.7.
            // Example: a step of 0.6 on x and 0 on z counts, while 0.4 on x and 0.6 on z does not.
            if (Mathf.Abs(a.x - b.x).Compare(0.5f) >= 0 || Mathf.Abs(a.z - b.z).Compare(0.7f) >= 0)
            {
                return true;
            }

            return false;
        }

        protected virtual void FixedUpdate()
        {
            if (!mIsBeingPushed)
            {
                // Starting a push requires contact with the main character. Stopping does not; it
                // needs only the movement to drop below both thresholds.
                if (mCurrentlyCollidingPlayer != null && IsDistanceBigEnoughToConsiderMovement(mPreviousPosition, transform.position))
                {
                    mIsBeingPushed = true;
                    SoundManager.PlayStatueMove(transform.position);

                    if (StartedPushing != null)
                    {
                        StartedPushing(this, EventArgs.Empty);
                    }
                }
            }
            else
            {
                if (!IsDistanceBigEnoughToConsiderMovement(mPreviousPosition, transform.position))
                {
                    mIsBeingPushed = false;
                    SoundManager.StopStatueMove();

                    if (StoppedPushing != null)
                    {
                        StoppedPushing(this, EventArgs.Empty);
                    }
                }
            }

            // Updated on every step, so the thresholds apply to distance moved per physics step.
            mPreviousPosition = transform.position;
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Records the first main-character contact and keeps it until the exit handler clears
            // it.
            if (mCurrentlyCollidingPlayer == null)
            {
                ColliderContainer colliderContainer = collision.collider.GetComponent<ColliderContainer>();

                if (colliderContainer != null && colliderContainer.Owner is MainCharacter)
                {
                    mCurrentlyCollidingPlayer = colliderContainer.Owner;
                }
            }

            if (collision.gameObject.GetComponent<PropParticleEmitter>() != null)
            {
                ContactPoint contactPoint = collision.contacts.First();
                PropParticleEffectMaker.Emit(PropEffectType.Stone, contactPoint.point, contactPoint.normal);
                if (collision.collider.gameObject.layer == (int)Layers.Wall ||
                    collision.collider.gameObject.layer == (int)Layers.MainCharacter ||
                    collision.collider.gameObject.layer == (int)Layers.Rock ||
                    collision.collider.gameObject.layer == (int)Layers.Slash)
                {
                    SoundManager.PlayStoneHit(transform.position);
                }
            }

            if (collision.collider.gameObject.layer == (int)Layers.Slash)
            {
                // A hit from the Slash layer puts the object back at its position from the last
                // physics step, undoing the knock.
                transform.position = mPreviousPosition;
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            if (mCurrentlyCollidingPlayer != null)
            {
                ColliderContainer colliderContainer = collision.collider.GetComponent<ColliderContainer>();

                // Clears contact only when the collider that left belongs to the recorded owner.
                if (colliderContainer != null && colliderContainer.Owner == mCurrentlyCollidingPlayer)
                {
                    mCurrentlyCollidingPlayer = null;
                }
            }
        }
    }
}
