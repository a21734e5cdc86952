/*
 * Supplies a constant speed toward a fixed destination. The constructor derives the trip time from
 * the straight-line distance and the speed. Update does nothing, so the speed, time and
 * destination never change after construction.
 */
using UnityEngine;

namespace peldador.Cydevex.VelocityProviders {
    public class FixedFollowerVelocityProvider : IMoveToProvider, ITimeStoppableVelocityProvider, IVelocityProvider {
        private float mVelocity;
        private float _mTime;
        private Vector3 _mDestinationPosition;

        public float AbsoluteVelocity { get { return mVelocity; } }
        public Vector3 DestinationPosition { get { return _mDestinationPosition; } }
        public float Time { get { return _mTime; } }

        public FixedFollowerVelocityProvider(float velocity, Vector3 initialPosition, Vector3 destinationPosition) {
            mVelocity = velocity;

            float distance = (destinationPosition - initialPosition).magnitude;
            _mTime = SimulatedPhysicsHelper.CalculateUniformTime(distance, velocity);
            _mDestinationPosition = destinationPosition;
        }

        public void Update(float time) {

        }
    }
}
