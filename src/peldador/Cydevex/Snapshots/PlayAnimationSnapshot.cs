/*
 * Replays a named Animator state when recovered. The constructor stores the animator, the state
 * name and a normalized start time that defaults to 0, and Recover plays that state from that
 * point.
 */
using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    /// <summary>
    /// This class represents an scenario module snapshot restoring an animation with normalize time.
    /// </summary>
    public class PlayAnimationSnapshot : ISnapshotModule
    {
        private Animator mAnimator;
        private string mAnimationToPlay;
        private float mNormalizedTime;

        public PlayAnimationSnapshot(Animator animator, string animationToPlay) : this(animator, animationToPlay, 0)
        {

        }

        public PlayAnimationSnapshot(Animator animator, string animationToPlay, float normalizedTime)
        {
            mAnimator = animator;
            mAnimationToPlay = animationToPlay;
            mNormalizedTime = normalizedTime;
        }

        public void Recover()
        {
            // Layer 0 is the base layer, and a normalized time of 0.5 starts the state halfway
            // through.
            mAnimator.Play(mAnimationToPlay, 0, mNormalizedTime);
        }
    }
}
