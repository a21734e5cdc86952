/*
 * Abstract spike trap. Assigning IsSpiked drives the animator and sounds, and raising the spikes
 * hurts every character whose ColliderContainer overlaps the trap's box. Characters entering the
 * trigger while the spikes are up are hurt as well. Sleeping snaps the animator back to its
 * initial state instead of playing a retract. Subclasses decide timing and pause handling, and
 * InternalAwake does the component wiring during TrapWithLifetime's Awake.
 */
#region Usings

using System.Collections.Generic;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Snapshots;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

#endregion

namespace peldador.Cydevex.Traps
{
    [RequireComponent(typeof(PausableBehaviour))]
    public abstract class SpikedTrap : TrapWithLifetime
    {
        #region Fields

        /// <summary>
        /// Animator state per spike state: true plays Pop (raised), false plays Push (lowered).
        /// </summary>
        private readonly Dictionary<bool, string> ANIM_NAMES = new Dictionary<bool, string>()
        {
            { true, "Pop" },
            { false, "Push" }
        };

        private BoxCollider mBoxCollider;
        private Animator mSpikeAnimator;

        /// <summary>
        /// Always assign through IsSpiked, so the animator, sound and damage stay in step with this
        /// value.
        /// </summary>
        private bool _mIsSpiked;
        /// <summary>
        /// One-shot flag set by OnSleep. The next IsSpiked assignment resets the animator silently
        /// and clears the flag.
        /// </summary>
        private bool mGoingToSleep;

        #endregion

        #region Abstract Methods

        protected abstract void OnPauseStateChanged(PausableBehaviour pausableBehaviour);

        #endregion

        #region Properties

        /// <summary>
        /// Centre of the box collider's world bounds, which is only available after InternalAwake
        /// has stored mBoxCollider.
        /// </summary>
        public override Vector3 AnchorPoint
        {
            get
            {
                return mBoxCollider.bounds.center;
            }
        }

        protected PausableBehaviour PausableBehaviour { get; private set; }

        protected bool IsSpiked
        {
            get { return _mIsSpiked; }

            set
            {
                _mIsSpiked = value;

                if (!mGoingToSleep)
                {
                    SetSpikesActivation(_mIsSpiked);
                }
                else
                {
                    mGoingToSleep = false;

                    mSpikeAnimator.Play("GroundSpikeInitialStateAnim");
                }

                // Damage is dealt only when the spikes go up, hitting anyone already standing in
                // the box. Later arrivals are handled by OnTriggerEnter.
                if (value)
                {
                    TestCollisionAndHurt();
                }
            }
        }

        #endregion

        /// <summary>
        /// Replays the state from normalized time 0 on layer 0. The sound position has y set to 0.
        /// </summary>
        protected virtual void SetSpikesActivation(bool value)
        {
            // Reset it in case there's a play in the middle of the SpikeDownAnim
            mSpikeAnimator.Play(ANIM_NAMES[value], 0, 0.0f);

            if (value)
            {
                SoundManager.PlaySpikesUp(transform.position.RemoveY());
            }
            else
            {
                SoundManager.PlaySpikesDown(transform.position.RemoveY());
            }
        }

        #region Protected Stuff

        /// <summary>
        /// Runs at the start of TrapWithLifetime.Awake, before the lifetime events are connected.
        /// The Animator may be on this object or on any child.
        /// </summary>
        protected override Snapshot InternalAwake()
        {
            PausableBehaviour = GetComponent<PausableBehaviour>();
            PausableBehaviour.PauseStateChanged += OnPauseStateChanged;

            mBoxCollider = GetComponent<BoxCollider>();
            mSpikeAnimator = GetComponentInChildren<Animator>();

            var snapshot = base.InternalAwake();

            return snapshot;
        }

        /// <summary>
        /// The flag must be set before IsSpiked so the setter takes the reset branch and skips the
        /// retract animation and sound.
        /// </summary>
        protected override void OnSleep()
        {
            mGoingToSleep = true;
            IsSpiked = false;
        }

        /// <summary>
        /// Hurts the Owner of any entering ColliderContainer, but only while the spikes are up.
        /// </summary>
        protected virtual void OnTriggerEnter(Collider other)
        {
            if (IsSpiked)
            {
                var container = other.GetComponent<ColliderContainer>();
                if (container != null)
                {
                    HurtCharacterAndPlayParticle(container.Owner);
                }
            }
        }

        #endregion

        #region Spiked Trap Specific Stuff
        
        /// <summary>
        /// Lazy sequence over colliders in the box's world bounds, which are axis-aligned, so a
        /// rotated trap is tested against its enclosing box. Layer pairs that ignore collisions are
        /// skipped. An owner is yielded once per overlapping container, so it can appear more than
        /// once.
        /// </summary>
        protected IEnumerable<Character> TestCollisionWithCharacters ()
        {
            var colliderBounds = mBoxCollider.bounds;
            Collider[] hitColliders = Physics.OverlapBox (colliderBounds.center, colliderBounds.extents);

            foreach (Collider hitCollider in hitColliders)
            {
                var colliderContainer = hitCollider.GetComponent<ColliderContainer> ();

                if (colliderContainer != null && !Physics.GetIgnoreLayerCollision(gameObject.layer, hitCollider.gameObject.layer))
                {
                    yield return colliderContainer.Owner;
                }
            }
        }

        private void HurtCharacterAndPlayParticle (Character character)
        {
            HurtCharacter(character, mBoxCollider);
        }

        /// <summary>
        /// ForEach enumerates the lazy query and hurts each yielded character, using the box
        /// collider as the reference.
        /// </summary>
        private void TestCollisionAndHurt ()
        {
            // Finds all the colliders connected to this component (the one behind the spikes)
				TestCollisionWithCharacters().ForEach(HurtCharacterAndPlayParticle);
        }

        #endregion
    }
}
