/*
 * Holds the player character's settings. The life getter and every velocity getter apply the
 * current StatChanger singleton each time they are read: life adds MainCharLifeIncrement, and each
 * velocity multiplies by MainCharVelocityMultiplier. Setters store the base value untouched, so a
 * later change in StatChanger shows up on the next read. StatChanger.Reset must have run before
 * these getters are used, because Instance is null until then.
 */
using System.Collections.Generic;
using peldador.Cydevex.Inventory;
using UnityEngine;

namespace peldador.Cydevex.Configurations
{
    public class MainCharacterConfiguration : CharacterConfiguration, IFishingRodOwnerConfiguration
    {
        private int _mStartingLife;
        private float _mStartingWalkVelocity;
        private float _mMaximumVelocity;
        private float _mMaximumVelocityWhenFishing;
        private float _mPoisonedMaximumVelocity;
        private float _mPoisonedVelocityWhenFishing;

        public int StartingLife
        {
            // Example: a base of 3 with an increment of 2 reads as 5.
            get { return _mStartingLife + StatChanger.Instance.MainCharLifeIncrement; }
            set { _mStartingLife = value; }
        }
        public float StartingWalkVelocity
        {
            // Example: a base of 200 with a multiplier of 1.5 reads as 300, while the backing
            // field keeps 200.
            get { return _mStartingWalkVelocity * StatChanger.Instance.MainCharVelocityMultiplier; }
            set { _mStartingWalkVelocity = value; }
        }
        public float MaximumVelocity
        {
            get { return _mMaximumVelocity * StatChanger.Instance.MainCharVelocityMultiplier; }
            set { _mMaximumVelocity = value; }
        }
        public float MaximumVelocityWhenFishing
        {
            get { return _mMaximumVelocityWhenFishing * StatChanger.Instance.MainCharVelocityMultiplier; }
            set { _mMaximumVelocityWhenFishing = value; }
        }
        public float PoisonedMaximumVelocity
        {
            get { return _mPoisonedMaximumVelocity * StatChanger.Instance.MainCharVelocityMultiplier; }
            set { _mPoisonedMaximumVelocity = value; }
        }
        public float PoisonedVelocityWhenFishing
        {
            get { return _mPoisonedVelocityWhenFishing * StatChanger.Instance.MainCharVelocityMultiplier; }
            set { _mPoisonedVelocityWhenFishing = value; }
        }
        /// <summary>
        /// These timing values are returned as stored, without any StatChanger scaling.
        /// </summary>
        public float AccelerationTime { get; set; }
        public float DeccelerationTime { get; set; }
        public float InvulnerabilityTime { get; set; }
        public float LevelFinishedAnimationTime { get; set; }
        public Dictionary<FishingRodSkins, FishingRodConfiguration> FishingRodConfigurations { get; set; }
        public FishingRodConfiguration FishingRodConfiguration
        {
            // Looks up the rod for the skin currently selected in the inventory. A null dictionary
            // throws a NullReferenceException, and a skin with no entry throws a
            // KeyNotFoundException.
            get { return FishingRodConfigurations[InventoryManager.Datasource.SelectedFishingRodSkin]; }
        }
        public HookConfiguration HookConfiguration { get; set; }
    }
}
