/*
 * Gives a speed read from an animation curve at the fraction of the straight-line distance covered
 * so far. The distance runs from the start position to a destination that is either fixed or taken
 * from a moving transform. The speed is recomputed in the constructor and on each Update, and the
 * multiplier is applied when the speed is read.
 */
using UnityEngine;

namespace peldador.Cydevex.VelocityProviders {
    public class AnimationCurveDistanceBasedFollowerVelocityProvider : IMoveToProvider, IVelocityProvider {
        /// <summary>
        /// FixedDestination uses the stored vector; DynamicDestination reads the destination
        /// transform's position each time, so the total distance changes as the target moves.
        /// </summary>
        private enum Mode {
            FixedDestination, DynamicDestination
        }

        private Vector3 mInitialPosition;
        private Vector3 mDestinationPosition;
        private Transform mTravellingTransform;
        private Transform mDestinationTransform;
        private AnimationCurve mAnimationCurve;
        private float mVelocityMultiplier;
        private Mode mMode;

        private float _mAbsoluteVelocity;

        public float AbsoluteVelocity {
            // For example, a curve value of 4 with a multiplier of 2 gives a speed of 8.
            get { return _mAbsoluteVelocity * mVelocityMultiplier; }
        }

        public Vector3 DestinationPosition {
            get { return mMode == Mode.FixedDestination ? mDestinationPosition : mDestinationTransform.position; }
        }

        public AnimationCurveDistanceBasedFollowerVelocityProvider(AnimationCurve animationCurve, Transform travellingTransform, Vector3 destinationPosition, float velocityMultiplier) {
            mAnimationCurve = animationCurve;
            // The start point is fixed at construction; progress is always measured from here.
            mInitialPosition = travellingTransform.position;
            mTravellingTransform = travellingTransform;
            mDestinationPosition = destinationPosition;
            mVelocityMultiplier = velocityMultiplier;
            mMode = Mode.FixedDestination;

            CalculateVelocity();
        }

        public AnimationCurveDistanceBasedFollowerVelocityProvider(AnimationCurve animationCurve, Transform travellingTransform, Transform destinationTransform, float velocityMultiplier) {
            mAnimationCurve = animationCurve;
            mInitialPosition = travellingTransform.position;
            mTravellingTransform = travellingTransform;
            mDestinationTransform = destinationTransform;
            mVelocityMultiplier = velocityMultiplier;
            mMode = Mode.DynamicDestination;

            CalculateVelocity();
        }

        private void CalculateVelocity() {
            // Both constructors call this method only after setting the mode and destination,
            // because it reads both.
            Vector3 destinationPosition = mMode == Mode.FixedDestination ? mDestinationPosition : mDestinationTransform.position;
            float totalDistance = (destinationPosition - mInitialPosition).magnitude;
            float distanceTravelled = (mTravellingTransform.position - mInitialPosition).magnitude;
            // For example, a start at (0,0,0), a destination at (10,0,0) and the traveller at
            // (4,0,0) give 0.4, and the curve is sampled at 0.4. The distance is straight-line
            // from the start, so moving sideways also counts as progress, and a value past the
            // destination is clamped to 1.
            float normalizedDistanceTravelled = Mathf.Clamp01(distanceTravelled / totalDistance);
            _mAbsoluteVelocity = mAnimationCurve.Evaluate(normalizedDistanceTravelled);
        }

        public void Update(float time) {
            // The elapsed time is ignored; only the traveller's current position matters.
            CalculateVelocity();
        }
    }
}
