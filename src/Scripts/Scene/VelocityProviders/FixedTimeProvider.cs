/*
 * Gives the constant speed that covers the straight distance from the current position to the
 * destination in exactly the given time. The speed is computed once in the constructor; Update
 * does nothing.
 */
using UnityEngine;

namespace peldador.Cydevex.VelocityProviders {
    public class FixedTimeProvider : IMoveToProvider, ITimeStoppableVelocityProvider, IVelocityProvider {
        private Vector3 mDestinationPosition;
        private float mTime;
        private float mVelocity;

        public float AbsoluteVelocity { get { return mVelocity; } }
        public Vector3 DestinationPosition { get { return mDestinationPosition; } }
        public float Time { get { return mTime; } }

        public FixedTimeProvider(float time, Vector3 currentPosition, Vector3 destinationPosition) {
            mTime = time;
            mDestinationPosition = destinationPosition;
            mVelocity = SimulatedPhysicsHelper.CalculateUniformVelocity((destinationPosition - currentPosition).magnitude, mTime);
        }

        public void Update(float time) {

        }
    }
}
