/*
 * Uniform-motion formulas: time = distance / velocity, velocity = distance / time, and
 * acceleration = (final − initial velocity) / time. A zero divisor gives float infinity or NaN,
 * not an exception.
 */
namespace peldador
{
    public static class SimulatedPhysicsHelper
    {
        public static float CalculateUniformTime(float distance, float velocity)
        {
            return distance / velocity;
        }

        public static float CalculateUniformVelocity(float distance, float time)
        {
            return distance / time;
        }

        public static float CalculateUniformVariatedAcceleration(float initialVelocity, float finalVelocity, float time)
        {
            return (finalVelocity - initialVelocity) / time;
        }
    }
}
