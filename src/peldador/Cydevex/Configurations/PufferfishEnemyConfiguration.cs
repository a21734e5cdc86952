/*
 * Enemy settings in which each range setter also stores the square of the range, and the matching
 * Squared getter returns that stored value. The square is refreshed only through the setter, so it
 * stays 0 until a range is assigned.
 */
using UnityEngine;

namespace peldador.Cydevex.Configurations
{
    public class PufferfishEnemyConfiguration : EnemyConfiguration
    {
        private float _mInflatingRange;
        private float _mSquaredInflatingRange;
        private float _mEmptyingRange;
        private float _mSquaredEmptyingRange;
       
        public float InflatingRange
        {
            get { return _mInflatingRange; }
            set
            {
                _mInflatingRange = value; 
                // Example: a range of 3 stores 9. EnemyRangeMultiplier is not applied here.
                _mSquaredInflatingRange = Mathf.Pow(_mInflatingRange, 2);
            }
        }

        public float SquaredInflatingRange
        {
            get { return _mSquaredInflatingRange; }
        }

        public float EmptyingRange
        {
            get { return _mEmptyingRange; }
            set
            {
                _mEmptyingRange = value;
                _mSquaredEmptyingRange = Mathf.Pow(_mEmptyingRange, 2);
            }
        }
        public float SquaredEmptyingRange
        {
            get { return _mSquaredEmptyingRange; }
        }
        /// <summary>
        /// A plain property with no stored square.
        /// </summary>
        public float InflatedSpeedMovement { get; set; }
    }
}
