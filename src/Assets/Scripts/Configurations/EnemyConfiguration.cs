/*
 * Holds enemy tuning. The range setters cache the square of each value so that distance checks can
 * compare squared magnitudes without a square root. The activation and deactivation ranges are
 * scaled by StatChanger's EnemyRangeMultiplier every time they are read, and their squared forms
 * are scaled by that multiplier squared. For example, a stored range of 4 with a multiplier of 1.5
 * reads as 6 and as 36 squared. The attack range and its square are returned unscaled. Any range
 * left null stays null in both forms.
 */
using UnityEngine;

namespace peldador.Cydevex.Configurations
{
    public class EnemyConfiguration : CharacterConfiguration
    {
        public float NormalSpeedMovement { get; set; }
        public float AggressiveSpeedMovement { get; set; }
        public float? AggressiveActivationRange
        {
            // The multiplier is read on every access, so a change to it applies immediately
            // without setting the range again.
            get { return _mAggressiveActivationRange.HasValue ? _mAggressiveActivationRange * StatChanger.Instance.EnemyRangeMultiplier : (float?) null; }
            set
            {
                _mAggressiveActivationRange = value;
                // The unscaled square is cached here; scaling is done later, in the getter.
                _mSquaredAggressiveActivationRange = _mAggressiveActivationRange.HasValue ? Mathf.Pow(_mAggressiveActivationRange.Value, 2) : (float?) null;
            }
        }

        public float? SquaredAggressiveActivationRange{
            // Multiplying by the multiplier squared keeps this value equal to the square of
            // AggressiveActivationRange.
            get { return _mSquaredAggressiveActivationRange.HasValue ? _mSquaredAggressiveActivationRange * Mathf.Pow(StatChanger.Instance.EnemyRangeMultiplier, 2) : (float?) null; }
        }

        public float? AggressiveDeactivationRange
        {
            get { return _mAgressiveDeactivationRange.HasValue ? _mAgressiveDeactivationRange * StatChanger.Instance.EnemyRangeMultiplier : (float?) null; }
            set
            {
                _mAgressiveDeactivationRange = value;
                _mSquaredAggressiveDeactivationRange = _mAgressiveDeactivationRange.HasValue ? Mathf.Pow(_mAgressiveDeactivationRange.Value, 2) : (float?)null;
            }
        }

        public float? SquaredAggressiveDeactivationRange
        {
            // Matches the square of AggressiveDeactivationRange after scaling.
            get { return _mSquaredAggressiveDeactivationRange.HasValue ? _mSquaredAggressiveDeactivationRange * Mathf.Pow(StatChanger.Instance.EnemyRangeMultiplier, 2) : (float?) null; }
        }

        public float AttackDuration { get; set; }
        public float PreAttackDelay { get; set; }
        public float PosAttackDelay { get; set; }
        public float? AttackRange { 
            get { return _mAttackRange; }
            set
            {
                _mAttackRange = value;
                // Unlike the aggressive ranges, this square is stored and returned with no
                // multiplier.
                _mSquaredAttackRange = _mAttackRange.HasValue ? Mathf.Pow(_mAttackRange.Value, 2) : (float?) null;
            }
        }
        public float? SquaredAttackRange { get { return _mSquaredAttackRange; } }
        public int Life { get; set; }
        public int Damage { get; set; }

        private float? _mAggressiveActivationRange;
        private float? _mSquaredAggressiveActivationRange;
        private float? _mAgressiveDeactivationRange;
        private float? _mSquaredAggressiveDeactivationRange;
        private float? _mAttackRange;
        private float? _mSquaredAttackRange;
    }
}
