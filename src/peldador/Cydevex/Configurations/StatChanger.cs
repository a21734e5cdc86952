/*
 * Process-wide holder of stat modifiers, reached through Instance, which stays null until Reset
 * first runs. Reset swaps in a new object with every multiplier at 1 and the life increment at 0,
 * which discards all earlier changes. MainCharacterConfiguration reads these values on every
 * property access, so changes take effect without rebuilding the configurations.
 */
using UnityEngine;

namespace peldador.Cydevex.Configurations
{
    public class StatChanger
    {
        private static StatChanger _sInstance;
        private float _mMainCharVelocityMultiplier = 1.0f;
        private float _mEnemyRangeMultiplier = 1.0f;
        private float _mHookDistanceMultiplier = 1.0f;
        private float _mHookTravelTimeMultiplier = 1.0f;
        /// <summary>
        /// Vector2.one scales both collider axes by 1, which leaves the collider size unchanged.
        /// </summary>
        private Vector2 _mHookColliderSizeMultiplier = Vector2.one;

        public static StatChanger Instance
        {
            get { return _sInstance; }
        }

        /// <summary>
        /// An int property that defaults to 0, so life stays unchanged until something sets it.
        /// </summary>
        public int MainCharLifeIncrement { get; set; }

        public float MainCharVelocityMultiplier
        {
            get { return _mMainCharVelocityMultiplier; }
            set { _mMainCharVelocityMultiplier = value; }
        }

        public float EnemyRangeMultiplier
        {
            get { return _mEnemyRangeMultiplier; }
            set { _mEnemyRangeMultiplier = value; }
        }

        public float HookDistanceMultiplier
        {
            get { return _mHookDistanceMultiplier; }
            set { _mHookDistanceMultiplier = value; }
        }

        public float HookTravelTimeMultiplier
        {
            get { return _mHookTravelTimeMultiplier; }
            set { _mHookTravelTimeMultiplier = value; }
        }

        public Vector2 HookColliderSizeMultiplier
        {
            get { return _mHookColliderSizeMultiplier; }
            set { _mHookColliderSizeMultiplier = value; }
        }

        public static void Reset()
        {
            // Code still holding the old Instance keeps that old object. Only later reads of
            // Instance see the new one.
            _sInstance = new StatChanger();
        }
    }
}
