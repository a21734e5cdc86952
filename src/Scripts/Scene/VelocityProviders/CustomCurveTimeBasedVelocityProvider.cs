/*
 * Moves a point along a straight horizontal path from a start position toward a final position.
 * Progress comes from a custom curve evaluated at the elapsed fraction of a total time. Update
 * advances the time and raises KeyTimeArrived once for each requested normalized time that has
 * been reached; that key is then dropped.
 */
namespace peldador.Cydevex.VelocityProviders {
    using peldador.Utils;
    using System.Collections.Generic;
    using UnityEngine;

    public class CustomCurveTimeBasedVelocityProvider : ICurrentPositionProvider, IMoveToProvider, ITimeStoppableVelocityProvider {
        private CustomCurve mCustomCurve;
        private float mTotalTime;
        private float mCurrentTime;
        private float mDistance;
        private Vector3 mInitialPosition;
        private Vector3 mNormalizedDirection;
        private Vector3 _mDestinationPosition;
        /// <summary>
        /// Holds the key times still waiting to fire; entries are removed as they fire.
        /// </summary>
        private List<float> mNormalizedKeyTimes = new List<float>();

        public delegate void CustomCurveTimeBasedVelocityProviderKeyTimeHandler(CustomCurveTimeBasedVelocityProvider provider, float normalizedKeyTime);

        public event CustomCurveTimeBasedVelocityProviderKeyTimeHandler KeyTimeArrived;

        /// <summary>
        /// Clamped so that time past the total keeps the position at the curve's final value.
        /// </summary>
        private float NormalizedCurrentTime { get { return Mathf.Clamp01(mCurrentTime / mTotalTime); } }

        public Vector3 DestinationPosition { get { return _mDestinationPosition; } }

        public CustomCurveTimeBasedVelocityProvider(CustomCurve customCurve, float time, Vector3 initialPosition, Vector3 finalPosition, params float[] normalizedKeyTimes) {
            mCustomCurve = customCurve;
            // The curve is initialized here, before any position is requested.
            mCustomCurve.Initialize();
            mInitialPosition = initialPosition;
            _mDestinationPosition = finalPosition;

            Vector3 direction = _mDestinationPosition - initialPosition;

            // The distance uses only X and Z, so any height difference between the two positions
            // does not count toward path length.
            mDistance = new Vector3(direction.x, 0f, direction.z).magnitude;
            mNormalizedDirection = direction.NormalizedIgnoringY();
            mCurrentTime = 0;
            mTotalTime = time;

            if (normalizedKeyTimes != null) {
                // The keys are copied in ascending order so that keys crossed in the same Update
                // fire in time order.
                mNormalizedKeyTimes.AddRange(normalizedKeyTimes.NewOrderBy(lTime => lTime));
            }
        }

        /// <summary>
        /// Returns the total duration given to the constructor, not the elapsed time.
        /// </summary>
        public float Time { get { return mTotalTime; } }

        public Vector3 CurrentPosition {
            get {
                float normalizedTime = NormalizedCurrentTime;

                // El custom curve debe estar normalizado en Y también para que siempre cubra de 0 a 1.
                float normalizedSpace = Mathf.Clamp01(mCustomCurve.GetSpace(normalizedTime));

                // Es importante normalizar el vector anterior para que se respete el valor del motor de movimientos.
                return mInitialPosition + mNormalizedDirection* normalizedSpace * mDistance; // Esto podria optimizarse con matrices pero no debería reducir mucho el tiempo de computo.
            }
        }

        public void Update(float time) {
            mCurrentTime += time;

            float normalizedCurrentTime = NormalizedCurrentTime;
            // Reached keys are gathered first because removing them from mNormalizedKeyTimes
            // during its own foreach would throw.
            List<float> arrivedKeys = new List<float>();

            foreach (float normalizedKeyTime in mNormalizedKeyTimes) {
                if (normalizedCurrentTime >= normalizedKeyTime) {
                    arrivedKeys.Add(normalizedKeyTime);
                }
            }

            // For example, keys 0.25 and 0.5 with a total of 2 seconds and Update(1.2) give 0.6,
            // so both fire in this call, 0.25 first. Duplicate keys fire once per copy.
            foreach (float arrivedKey in arrivedKeys) {
                if (KeyTimeArrived != null) {
                    KeyTimeArrived(this, arrivedKey);
                }

                // A key is removed even when no handler is subscribed, so it never fires later.
                mNormalizedKeyTimes.Remove(arrivedKey);
            }
        }
    }
}
