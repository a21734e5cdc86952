/*
 * Drives a keyframed value over time for a set of objects, and leaves how a value is applied to
 * subclasses through Lerp and OnActivateAnimation. ActivateAnimation resets the clock to the first
 * segment, which runs from the initial value to the first key value. Each Update call then
 * interpolates the current segment, advances the clock by deltaTime times speed, and steps to the
 * next key once a segment's time is used up. Key times are cumulative, so each later segment lasts
 * the difference between neighbouring key times. After the last segment the animation either
 * restarts or raises AnimationEnded and reports that it has finished.
 */
using System;
using System.Linq;

namespace peldador.Utils
{

    public abstract class AbstractCodeAnimation
    {
        /// <summary>
        /// Raised with StoppedAbruptly false when a non-looping animation runs out of keys, and
        /// with true from OnAnimationStoppedEarly.
        /// </summary>
        public event EventHandler<AnimationEndedEventArgs> AnimationEnded;

        #region Private variables
        private ValueType[] mBaseKeyValues;
        private ValueType[] mKeyValues;
        private ValueType mInitialValue;
        private ValueType mCurrentFromValue;
        private ValueType mCurrentToValue;
        /// <summary>
        /// Cumulative end time of each segment. keyValues needs at least as many entries, and both
        /// arrays need at least one.
        /// </summary>
        private float[] mKeyTimes;
        /// <summary>
        /// Time spent in the current segment, already scaled by mSpeed.
        /// </summary>
        private float mElapsedTime;
        /// <summary>
        /// Length of the current segment; key times {1, 3} give segments of 1 and 2.
        /// </summary>
        private float mCurrentTargetTime;
        private int mCurrentIndex;
        private object[] mCurrentlyAnimatingObjs;
        private bool mLoop;
        private float mSpeed;
        #endregion

        #region Constructors

        public AbstractCodeAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop)
        {
            this.mKeyTimes = keyTimes;
            this.mKeyValues = keyValues;
            this.mBaseKeyValues = keyValues;
            this.mInitialValue = initialValue;
            this.mLoop = loop;
        }

        #endregion

        #region Public methods

        public void SetSpeed(float speed)
        {
            this.mSpeed = speed;
        }

        /// <summary>
        /// Must run before Update, because it sets the segment state and lets the subclass capture
        /// objs. It then applies the start value at once.
        /// </summary>
        public void ActivateAnimation(object[] objs, float speed = 1)
        {
            this.mSpeed = speed;
            this.mElapsedTime = 0;
            this.mCurrentIndex = 0;
            this.mCurrentTargetTime = this.mKeyTimes[0];
            this.mCurrentFromValue = this.mInitialValue;
            this.mCurrentToValue = this.mKeyValues[0];
            this.mCurrentlyAnimatingObjs = objs;
            this.OnActivateAnimation(objs);

            this.Lerp(this.mCurrentFromValue, this.mCurrentToValue, 0);
        }

        /// <summary>
        /// Returns true if the animation ended and doesn't want to be updated anymore.
        /// </summary>
        /// <param name="deltaTime"></param>
        /// <returns></returns>
        public bool Update(float deltaTime)
        {
            // Applies the progress reached so far, before this frame's delta is added. A segment
            // of zero length makes this 0 divided by 0, which passes NaN.
            this.Lerp(this.mCurrentFromValue, this.mCurrentToValue, this.mElapsedTime / this.mCurrentTargetTime);
            // A speed of 2 with deltaTime 0.1 advances the clock by 0.2.
            this.mElapsedTime += deltaTime * this.mSpeed;
            if (this.mElapsedTime >= this.mCurrentTargetTime)
            {
                this.mCurrentIndex++;
                if (this.mCurrentIndex >= this.mKeyTimes.Length)
                {
                    // Snaps to the exact final value, because the interpolation above used a
                    // fraction below 1.
                    this.Lerp(this.mCurrentFromValue, this.mCurrentToValue, 1);
                    if (this.mLoop)
                    {
                        // Restarts from the initial value with the same objects and speed, which
                        // also calls OnActivateAnimation again.
                        this.ActivateAnimation(this.mCurrentlyAnimatingObjs, this.mSpeed);
                        return false;
                    }
                    if (this.AnimationEnded != null)
                    {
                        this.AnimationEnded(this, new AnimationEndedEventArgs(this.mCurrentlyAnimatingObjs, this, false));
                    }
                    this.mCurrentlyAnimatingObjs = null;
                    return true; // animation has ended its process and we wish to remove it from the manager.
                }

                // Any time beyond the segment's end is dropped, not carried into the next segment.
                this.mElapsedTime = 0;
                // With key times {1, 3}, reaching index 1 gives a segment of 3 - 1 = 2.
                this.mCurrentTargetTime = this.mKeyTimes[this.mCurrentIndex] - this.mKeyTimes[this.mCurrentIndex - 1];
                this.mCurrentFromValue = this.mKeyValues[this.mCurrentIndex - 1];
                this.mCurrentToValue = this.mKeyValues[this.mCurrentIndex];
            }
            return false; // we want to keep it        
        }

        /// <summary>
        /// Raises AnimationEnded with StoppedAbruptly true and releases the objects. Values stay
        /// wherever the last Lerp left them.
        /// </summary>
        public void OnAnimationStoppedEarly()
        {
            if (this.AnimationEnded != null)
            {
                this.AnimationEnded(this, new AnimationEndedEventArgs(this.mCurrentlyAnimatingObjs, this, true));
            }
            this.mCurrentlyAnimatingObjs = null;
        }

        /// <summary>
        /// Seeks to a fraction of the total length, which is the last key time, by walking segments
        /// from the start. It sets state only, and the value shows on the next Update. With key
        /// times {1, 3}, percent 0.5 gives 1.5, which passes the first segment and leaves 0.5 into
        /// the second, of length 2.
        /// </summary>
        public void SetAnimProgress(float percent)
        {
            float total = this.mKeyTimes[this.mKeyTimes.Length - 1]; 
            this.mElapsedTime = percent * total;
            this.mCurrentIndex = 0;
            this.mCurrentTargetTime = this.mKeyTimes[0];
            this.mCurrentFromValue = this.mInitialValue;
            this.mCurrentToValue = this.mKeyValues[0];

            // The index bound keeps the last segment current even for percent 1 or more, so the
            // remainder can reach or exceed its length.
            while (this.mElapsedTime >= this.mCurrentTargetTime && this.mCurrentIndex < this.mKeyTimes.Length - 1)
            {
                this.mElapsedTime -= this.mCurrentTargetTime;
                this.mCurrentIndex++;

                this.mCurrentTargetTime = this.mKeyTimes[this.mCurrentIndex] - this.mKeyTimes[this.mCurrentIndex - 1];
                this.mCurrentFromValue = this.mKeyValues[this.mCurrentIndex - 1];
                this.mCurrentToValue = this.mKeyValues[this.mCurrentIndex];
            }
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the key arrays and the objects array with
        /// the original, and starts with the same AnimationEnded subscribers.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion

        #region Abstract methods

        /// <summary>
        /// This method must do whatever the animation does, for example: if the animation is a position animation, then you should, for each object being animated (being positions in this case), call Vector3.Lerp(this data type, target data type ,normalized time).
        /// </summary>
        /// <param name="normalizedTime"></param>
        protected abstract void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime);

        /// <summary>
        /// Called by ActivateAnimation before the first Lerp, so subclasses store here the objects
        /// they will drive.
        /// </summary>
        protected abstract void OnActivateAnimation(object[] objs);

        #endregion



        #region Inner types

        /// <summary>
        /// Passed to AnimationEnded. Objects is the array that was being animated when the
        /// animation ended.
        /// </summary>
        public class AnimationEndedEventArgs : EventArgs
        {
            public AnimationEndedEventArgs(object[] objs, AbstractCodeAnimation anim, bool stoppedAbruptly)
            {
                this.Objects = objs;
                this.Animation = anim;
                this.StoppedAbruptly = stoppedAbruptly;
            }

            public object[] Objects
            {
                get;
                private set;
            }

            public AbstractCodeAnimation Animation
            {
                get;
                private set;
            }

            public bool StoppedAbruptly
            {
                get;
                private set;
            }
        }

        #endregion

    }
}
