/*
 * Records level unlocks and level completions in SaveManager and marks the matching animation as
 * pending. Each flag is set only once, so both methods return true only on the call that changed
 * the save and false on every later call.
 */
namespace peldador.Cydevex.LevelManagement {
    public static class LevelUnlockManager {
        /// <summary>
        /// Level 1 is unlocked without a pending animation; any later level also gets an unlock
        /// animation queued.
        /// </summary>
        public static bool UnlockLevel(LevelIdentification levelIdentification) {
            bool wasUnlocked = false;

            if (!SaveManager.IsLevelUnlocked(levelIdentification)) {
                SaveManager.SetIsLevelUnlocked(levelIdentification, true);

                if (levelIdentification.LevelId > 1) {
                    SaveManager.SetIsLevelUnlockAnimationPending(levelIdentification, true); // Not needed for first level to show animation
                }

                wasUnlocked = true;
            }

            return wasUnlocked;
        }

        public static bool BeatLevel(LevelIdentification levelIdentification) {
            bool wasBeaten = false;

            if (!SaveManager.IsLevelBeaten(levelIdentification)) {
                SaveManager.SetIsLevelBeaten(levelIdentification, true);
                // The beat animation is queued for every level, unlike the unlock animation.
                SaveManager.SetIsLevelBeatAnimationPending(levelIdentification, true);

                wasBeaten = true;
            }

            return wasBeaten;
        }
    }
}
