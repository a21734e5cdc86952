/*
 * Animator helpers that look up a controller clip by its exact name and set a float speed
 * parameter so that clip lasts a chosen time.
 */
using UnityEngine;
using System.Linq;

namespace peldador.Utils
{
    public static class AnimatorExtensions
    {
        public static AnimationClip GetClip (this Animator animator, string clipName)
        {
            var animationClip = animator.runtimeAnimatorController.animationClips.First (otherClip => otherClip.name.Equals (clipName));
            return animationClip;
        }

        public static void SetTime (this Animator animator, string clipName, string speedParameterName, float desiredLength)
        {
            var clip = animator.GetClip (clipName);
            // Speed is clip length over desired length: a 2 s clip wanted in 0.5 s gives speed 4.
            float newSpeed = clip.length / desiredLength;
            animator.SetFloat (speedParameterName, newSpeed);
        }
    }
}
