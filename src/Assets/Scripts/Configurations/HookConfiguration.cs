/*
 * Holds hook tuning values; the distance and travel time are scaled by StatChanger multipliers
 * each time they are read.
 */
using peldador.Cydevex.Configurations.FishingRod;
using UnityEngine;

namespace peldador.Cydevex.Configurations
{
    public class HookConfiguration : MonoBehaviour
    {
        private float _mHookDistance;
        private float _mHookTravelTime;

        public float HookDistance
        {
            get { return _mHookDistance * StatChanger.Instance.HookDistanceMultiplier; }
            set { _mHookDistance = value; }
        }

        public float HookTravelTime
        {
            get { return _mHookTravelTime * StatChanger.Instance.HookTravelTimeMultiplier; }
            set { _mHookTravelTime = value; }
        }

        public float StunningTime { get; set; }

        /// <summary>
        /// The stored distance is divided by the scaled travel time: a distance of 10, a time of 2
        /// and a time multiplier of 0.5 give 10 / 1 = 10.
        /// </summary>
        public float HookVelocity { get { return _mHookDistance / HookTravelTime; } }
    }
}
