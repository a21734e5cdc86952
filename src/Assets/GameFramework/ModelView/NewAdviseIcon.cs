/*
 * Pulses a tk2d sprite's scale in a loop to draw attention to it. Awake builds a single scale
 * animation from two keyframes. StartAnimating resets the scale and plays that animation, and each
 * time it ends normally a timer waits half a second and plays it again. StopAnimating, which also
 * runs on destroy, removes the animation and stops any pending timer; an end flagged as abrupt
 * schedules nothing, which breaks the loop.
 */
using peldador.tk2d;
using peldador.tk2d.Animations;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{
    public class NewAdviseIcon : MonoBehaviour
    {
        private const float TIME_TO_WAIT_TO_ANIMATE = 0.5f;
        
        /// <summary>
        /// Grows the sprite to 1.3 on x and y, then brings it back to its normal scale. The first
        /// keyframe reuses the 0.5 wait constant as its time.
        /// </summary>
        private static readonly TimeAndVector3[] KEYFRAMES = new TimeAndVector3[]
        {
            new TimeAndVector3(TIME_TO_WAIT_TO_ANIMATE, new Vector3(1.3f, 1.3f, 1f)),
            new TimeAndVector3(0.7f, Vector3.one)
        };

        private tk2dBaseSprite mSprite;
        private SchedulePayload mAnimateSchedulePayload;
        private Tk2dSpriteScaleAnimation mScaleAnimation;

        private void Awake()
        {
            mSprite = GetComponent<tk2dBaseSprite>();

            mScaleAnimation = new Tk2dSpriteScaleAnimation(KEYFRAMES.GetTimes(), KEYFRAMES.GetValues(), Vector3.one, false);
            mScaleAnimation.AnimationEnded += OnScaleAnimationEnded;
        }

        private void OnScaleAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
        {
            // Only a natural end replays the pulse, so stopping the animation abruptly breaks the
            // loop.
            if (!e.StoppedAbruptly)
            {
                ScheduleAnimation();
            }
        }

        private void AnimateIcon()
        {
            CodeAnimationManager.Instance.ActivateAnimation(mScaleAnimation, new object[] { mSprite }, false, 1f);
        }
        
        private void OnDestroy()
        {
            StopAnimating();
        }

        private void ScheduleAnimation()
        {
            // The payload is kept so StopAnimating can cancel the pending replay.
            mAnimateSchedulePayload = GameTimeScheduler.Schedule(
                GameTimeScheduler.ScheduleType.Normal, AnimateIcon, 1, TIME_TO_WAIT_TO_ANIMATE);
        }

        public void StartAnimating()
        {
            // Resetting the scale first means a restart in the middle of a pulse does not begin
            // from an enlarged sprite.
            mSprite.scale = Vector3.one;
            AnimateIcon();
        }

        public void StopAnimating()
        {
            // The null checks cover OnDestroy running when Awake never built the animation or
            // nothing was ever scheduled.
            if (mScaleAnimation != null)
            {
                CodeAnimationManager.Instance.StopAndRemoveAnimation(mScaleAnimation);
            }
            if (mAnimateSchedulePayload != null)
            {
                mAnimateSchedulePayload.Stop();
            }
        }
    }
}
