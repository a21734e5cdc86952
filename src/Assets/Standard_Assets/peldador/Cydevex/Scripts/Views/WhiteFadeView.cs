/*
 * Runs a one-second alpha fade on a background renderer seen through its own camera, then removes
 * itself. CreateAndShow plays the sound for the mode, clones the prefab and configures it.
 * Configure raises the camera one depth above the current top layer and starts the alpha
 * animation. When the animation ends, the view destroys itself and raises FadeEnded.
 */
using System;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Cydevex.Views
{
    public class WhiteFadeView : MonoBehaviour
    {
        private const float TIME_FADE_IN = 1.0f;
        private const float TIME_FADE_OUT = 1.0f;

        private const string PATH = "Prefabs/Views/WhiteFadeView";

        [SerializeField] 
        private Renderer _fadeBackground;
        
        public event Action FadeEnded;

        private Camera mCamera;
        private GameobjectAlphaAnimation mAnimation;
        /// <summary>
        /// Guards Close so a repeated AnimationEnded cannot destroy twice or raise FadeEnded twice.
        /// </summary>
        private bool mFinished;

        private void Awake()
        {
            mCamera = GetComponent<Camera>();
        }

        /// <summary>
        /// Stops the animation so the manager no longer drives a destroyed background.
        /// </summary>
        private void OnDestroy()
        {
            if (mAnimation != null)
            {
                CodeAnimationManager.Instance.StopAndRemoveAnimation(
                    (mAnimation));
            }
        }

        private void Configure(Mode mode)
        {
            // One above the deepest current layer, e.g. a max depth of 3 gives camera depth 4, so
            // this camera renders after the lower-depth cameras.
            float depth = LayerManager.Instance.GetCurrentMaxDepth() + 1;
            
            mCamera.depth = depth;

            transform.position = LayerManager.Instance.GetLayerPosition(depth);

            float[] timePositions;
            ValueType[] values;
            float initialAlpha;

            // FadeIn animates alpha from 0 to 1 over TIME_FADE_IN; any other mode, meaning
            // FadeOut, goes from 1 to 0 over TIME_FADE_OUT.
            switch (mode)
            {
                case Mode.FadeIn:
                    timePositions = new[] {TIME_FADE_IN};
                    values = new ValueType[] { 1f };
                    initialAlpha = 0;
                    break;
                default:
                    timePositions = new[] { TIME_FADE_OUT };
                    values = new ValueType[] { 0f };
                    initialAlpha = 1;
                    break;
            }

            mAnimation = new GameobjectAlphaAnimation(timePositions, values, initialAlpha);
            mAnimation.AnimationEnded += OnAnimationEnded;

            CodeAnimationManager.Instance.ActivateAnimation(mAnimation, new object[] { _fadeBackground.gameObject });
        }

        private void OnAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
        {
            if (!mFinished)
            {
                mFinished = true;
                Close();
            }
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so FadeEnded listeners still run while the
        /// view exists.
        /// </summary>
        private void Close()
        {
            Destroy(gameObject);

            FadeEnded();
        }

        /// <summary>
        /// The sound plays before the view exists; Configure runs right after Instantiate, by which
        /// point Awake has cached the camera.
        /// </summary>
        public static WhiteFadeView CreateAndShow(Mode mode)
        {
            switch (mode)
            {
                case Mode.FadeIn:
                    SoundManager.PlayLevelEndWhiteFadeIn();
                    break;
                case Mode.FadeOut:
                    SoundManager.PlayLevelEndWhiteFadeOut();
                    break;
            }

            WhiteFadeView result = Instantiate(
               Resources.Load<WhiteFadeView>(PATH));

            result.Configure(mode);

            return result;
        }


        public enum Mode
        {
            FadeIn,
            FadeOut
        }
	}
}
