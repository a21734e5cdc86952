/*
 * Base for bosses built on Character. Life and attack settings come from a BossConfiguration
 * looked up by the concrete type, and the intro runs through animator states. Freeze resets the
 * boss to the first presentation frame at speed 0. PlayFirstPresentation only restores the speed,
 * so it relies on Freeze having set the state. The finished events and PlaySecondPresentation
 * follow, then StartFight hands over to the subclass. Death reports achievements.
 */
using UnityEngine;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Inventory;

namespace peldador.Cydevex.Characters.Bosses {
    public abstract class BaseBoss : Character {
        #region Types and Constants
        public delegate void BaseBossHandler(BaseBoss boss);

        /// <summary>
        /// These must match Animator state names on layer 0.
        /// </summary>
        private const string FIRST_PRESENTATION_STATE = "FirstPresentation";
        private const string SECOND_PRESENTATION_STATE = "SecondPresentation";
        #endregion

        #region Events
        public event BaseBossHandler FinishedFirstPresentation;
        public event BaseBossHandler FinishedSecondPresentation;
        public event BaseBossHandler FinishedDyingAnimation;
        #endregion

        #region Private Fields
        private BossConfiguration mConfiguration;
        #endregion

        #region Properties
        /// <summary>
        /// Loaded on first use and cached. GetType() gives the concrete subclass, so each boss type
        /// reads its own configuration.
        /// </summary>
        private BossConfiguration Configuration {
            get {
                if(mConfiguration == null) {
                    mConfiguration = CharactersConfigurations.GetBossConfiguration<BossConfiguration>(GetType());
                }
                return mConfiguration;
            }
        }
        public Vector3 CameraFocusOffset {
            get {
                return Configuration.CameraFocusOffset;
            }
        }
        public int MaxLife {
            get {
                return Configuration.Life;
            }
        }
        protected abstract Achievements BeatAchievement { get; }
        protected abstract Achievements BeatPrimaryEquipmentAchievement { get; }
        #endregion

        #region Unity Calls
        protected override void Awake() {
            base.Awake();
            // Life is filled after base.Awake, from the configuration's Life.
            CurrentLife = MaxLife;
        }
        /// <summary>
        /// BeatAchievement is reported on every death. The primary-equipment achievement is also
        /// reported, but only when the character, fishing rod and hook skins are all Default.
        /// </summary>
        protected override void OnDeath() {
            base.OnDeath();
            SocialNetwork.ReportAchievement(BeatAchievement);
            var inventory = InventoryManager.Datasource;
            if(inventory.SelectedMainCharacterSkin == MainCharacterSkins.Default && inventory.SelectedFishingRodSkin == FishingRodSkins.Default && inventory.SelectedHookSkin == HookSkins.Default) {
                SocialNetwork.ReportAchievement(BeatPrimaryEquipmentAchievement);
            }
        }
        #endregion

        #region Fight Flow
        public void Freeze() {
            SetInitialState();
            SetAnimatorsSpeed(0f);
        }
        public virtual void PlayFirstPresentation() {
            SetAnimatorsSpeed(1f);
        }
        public void PlaySecondPresentation() {
            // Restarts the state on layer 0 from normalized time 0.
            Animator.Play(SECOND_PRESENTATION_STATE, 0, 0f);
        }
        public void StartFight() {
            StartFightInternally();
        }
        protected virtual void SetInitialState() {
            Animator.Play(FIRST_PRESENTATION_STATE, 0, 0f);
        }
        protected abstract void StartFightInternally();
        #endregion

        #region Animator Callbacks
        /// <summary>
        /// Raises FinishedFirstPresentation with this boss when it has subscribers; the
        /// second-presentation and dying callbacks follow the same pattern.
        /// </summary>
        private void OnFinishedFirstPresentation() {
            if(FinishedFirstPresentation != null) {
                FinishedFirstPresentation(this);
            }
        }
        private void OnFinishedSecondPresentation() {
            if(FinishedSecondPresentation != null) {
                FinishedSecondPresentation(this);
            }
        }
        /// <summary>
        /// Virtual, so subclasses can extend the end of dying. An override that skips the base call
        /// raises no FinishedDyingAnimation.
        /// </summary>
        protected virtual void OnEndDying() {
            if(FinishedDyingAnimation != null) {
                FinishedDyingAnimation(this);
            }
        }
        #endregion

        #region Support Methods
        public void SetCollisions(bool enabled) {
            // One flag drives both the scene collider and the combat collider.
            SceneColliderContainer.Collider.enabled = CombatColliderContainer.Collider.enabled = enabled;
        }
        protected AttackConfiguration GetAttackConfiguration(object attackType) {
            return Configuration.GetAttackConfiguration<AttackConfiguration>(attackType);
        }
        protected T GetAttackConfiguration<T>(object attackType) where T : AttackConfiguration {
            return Configuration.GetAttackConfiguration<T>(attackType);
        }
        /// <summary>
        /// Zeroes y so this vector, and the distance below, are measured on the horizontal plane.
        /// </summary>
        protected Vector3 GetDifferenceVectorToMainCharacter() {
            var differenceVector = MainCharacter.Instance.Position - Position;
            differenceVector.y = 0f;
            return differenceVector;
        }
        protected float GetDistanceFromMainCharacter() {
            return GetDifferenceVectorToMainCharacter().magnitude;
        }
        private void SetAnimatorsSpeed(float speed) {
            // Includes the boss's own Animator and, by default, skips animators on inactive
            // objects.
            foreach(var animator in GetComponentsInChildren<Animator>()) {
                animator.speed = speed;
            }
        }
        #endregion
    }
}
