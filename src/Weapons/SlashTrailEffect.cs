/*
 * Shows a pooled slash trail sprite at a position and angle, then fades it out over
 * FADE_OUT_ANIMATION_TIME seconds. When the fade animation ends, the pool element is told the
 * action is finished. The component's pause state pauses and resumes the running fade.
 */
namespace peldador.Cydevex.Weapons {

    using peldador.Utils;
    using peldador.Utils.Pause;
    using peldador.Utils.Animations;

    using System;

    using UnityEngine;

    [RequireComponent(typeof(PausableBehaviour))]
    public class SlashTrailEffect : MonoBehaviour {

        private const float FADE_OUT_ANIMATION_TIME = 0.15f;

        [SerializeField] private Transform _rotatableEmpty;

        private SpriteRenderer mSpriteRenderer;
        private SpriteColorAnimation mFadeOutAnimation;
        private PoolElement mPoolElement;

        private void Awake() {
            var pausableBehaviour = GetComponent<PausableBehaviour>();
            pausableBehaviour.PauseStateChanged += OnPauseStateChanged;
            mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
            mPoolElement = GetComponent<PoolElement>();
        }

        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour) {
            // No fade exists before the first Show, so pause changes are ignored until then.
            if(mFadeOutAnimation != null) {
                if (pausableBehaviour.IsPaused) {
                    CodeAnimationManager.Instance.PauseAnimation(mFadeOutAnimation);
                }
                else {
                    CodeAnimationManager.Instance.ResumeAnimation(mFadeOutAnimation);
                }
            }
        }

        private void Show(Vector3 position, float angleInRadians, bool flipX) {

            transform.position = position;            

            // Sets z rotation to the compensated angle in degrees minus 90. The x and y rotations
            // are kept.
            _rotatableEmpty.localEulerAngles = new Vector3(_rotatableEmpty.localEulerAngles.x, _rotatableEmpty.localEulerAngles.y, -90f + angleInRadians.CompensateOrtographicAngle() * Mathf.Rad2Deg);

            // A new single-step animation is built on each Show. It goes from the sprite's current
            // RGB at full alpha to the same RGB at zero alpha.
            mFadeOutAnimation = new SpriteColorAnimation(
                new float[] {FADE_OUT_ANIMATION_TIME}, new ValueType[] {new Color(
                mSpriteRenderer.color.r, mSpriteRenderer.color.g, mSpriteRenderer.color.b, 0)},
                new Color(mSpriteRenderer.color.r, mSpriteRenderer.color.g, mSpriteRenderer.color.b, 1), false
            );

            // The handler is attached to the fresh animation, so repeated Shows do not stack
            // subscriptions on one object.
            mFadeOutAnimation.AnimationEnded += OnAnimationEnded;

            mSpriteRenderer.flipX = flipX;

            CodeAnimationManager.Instance.ActivateAnimation(mFadeOutAnimation, new SpriteRenderer[] {mSpriteRenderer}, false, 1f);

        }

        private void OnAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e) {
            mPoolElement.OnPoolElementActionFinished();
        }

        /// <summary>
        /// Takes an instance from the pool and starts its fade at once.
        /// </summary>
        public static SlashTrailEffect Create(Vector3 position, float angleInRadians, bool flipX) {
            SlashTrailEffect slashTrailEffect = PoolManager.Instance.PopWithoutPoolElement<SlashTrailEffect>();
            slashTrailEffect.Show(position, angleInRadians, flipX);
            return slashTrailEffect;
        }

    }
}
