/*
 * Drives a frame-by-frame material animation from the pausable update loop. Play resets the timer
 * and lets the subclass show its first frame. Each unpaused update then adds the frame time and
 * calls UpdateAnimation once the frame interval has passed. Stop only halts stepping and leaves
 * the current frame in place.
 */
using UnityEngine;
using peldador.Utils.Pause;

namespace peldador.Utils.MaterialImprovements
{
    public abstract class BaseMaterialAnimator : PausableBehaviour
    {
        [SerializeField]
        private float _framesPerSecond;
        private bool _mIsRunning;
        private Material _mTargetMaterial;
        private float mUpdateRate;
        private float mActualTime;

        public float FramesPerSecond
        {
            get { return _framesPerSecond; }
            set
            {
                _framesPerSecond = value;
                // At 10 fps the interval is 0.1 seconds. At 0 fps it is positive infinity, so
                // frames never advance.
                mUpdateRate = 1f / value;
            }
        }

        public bool IsAnimationRunning { get { return _mIsRunning; } }

        public Material TargetMaterial { get { return _mTargetMaterial; } set { _mTargetMaterial = value; } }

        private void Awake()
        {
            // Passes the serialized value through the setter so the interval is computed before
            // the first update.
            FramesPerSecond = _framesPerSecond;
        }

        public void Play()
        {
            _mIsRunning = true;
            mActualTime = 0;
            StartAnimation();
        }

        public void Stop()
        {
            _mIsRunning = false;
        }

        protected abstract void StartAnimation();

        protected abstract void UpdateAnimation();

        protected override void UpdateWhenNotPaused()
        {
            if (IsAnimationRunning)
            {
                mActualTime += Time.deltaTime;
                if (mActualTime >= mUpdateRate)
                {
                    UpdateAnimation();
                    // Resetting to zero discards the overshoot. At 10 fps with 0.03 s frames the
                    // step fires every fourth update (0.12 s), about 8.3 steps a second.
                    mActualTime = 0f;
                }
            }
        }

        protected virtual void OnDestroy()
        {
            GameTimeScheduler.RemoveAll(UpdateAnimation);
        }
    }
}
