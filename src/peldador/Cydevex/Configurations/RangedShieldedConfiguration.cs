/*
 * Ranged enemy settings extended with a shield activation range and a shield deactivation range.
 * Each setter also stores the square of its range for the matching Squared getter. Both squares
 * stay 0 until their range is assigned, and they change only through the setters.
 */
using UnityEngine;

namespace peldador.Cydevex.Configurations
{
    public class RangedShieldedConfiguration : RangedEnemyConfiguration
    {
        private float _mShieldActivationRange;
        private float _mSquaredShieldActivationRange;
        private float _mShieldDeactivationRange;
        private float _mSquaredShieldDeactivationRange;

        public float ShieldActivationRange
        {
            get { return _mShieldActivationRange; }
            set
            {
                _mShieldActivationRange = value;
                // Example: a range of 250 stores 62500.
                _mSquaredShieldActivationRange = Mathf.Pow(_mShieldActivationRange, 2);
            }
        }

        public float SquaredShieldActivationRange
        {
            get { return _mSquaredShieldActivationRange; }
        }

        public float ShieldDeactivationRange
        {
            get { return _mShieldDeactivationRange; }
            set
            {
                _mShieldDeactivationRange = value;
                // Same rule as the activation range: assigning a value is the only way the square
                // is updated.
                _mSquaredShieldDeactivationRange = Mathf.Pow(_mShieldDeactivationRange, 2);
            }
        }
        public float SquaredShieldDeactivationRange
        {
            get { return _mSquaredShieldDeactivationRange; }
        }
    }
}
