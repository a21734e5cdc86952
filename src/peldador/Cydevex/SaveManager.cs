/*
 * Wraps PersistenceManager, reached through the static import of PersistenceBridge, with typed
 * getters and setters for saved progress and settings. Per-item flags use private helpers that
 * fill a key template with a level, skin, world or campaign value, while single settings use fixed
 * keys. Booleans are stored as the ints 1 and 0 and read back as true only when the stored value
 * equals 1, and each getter passes its own default. Levels are persisted as scene names through
 * LevelNameManager and mapped back on read, with unrecognised names dropped or replaced by the
 * initial level.
 */
using peldador.Cydevex.LevelManagement;
using static peldador.Cydevex.Persistence.PersistenceBridge;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace peldador.Cydevex
{
    public static class SaveManager
    {
        /// <summary>
        /// Templates for per-item keys; String.Format writes an enum argument by its member name,
        /// so HookSkins.Default in the hook template yields IsHookSkin_Default_Unlocked. Renaming
        /// an enum member or a template therefore produces a different key, and values saved under
        /// the old key are no longer read.
        /// </summary>
        private const string IS_LEVEL_UNLOCKED_KEY = "IsLevel_{0}_Unlocked";
        private const string IS_LEVEL_BEATEN_KEY = "IsLevel_{0}_Beaten";
        private const string IS_LEVEL_UNLOCK_ANIMATION_PENDING_KEY = "IsLevelUnlock_{0}_AnimationPending";
        private const string IS_LEVEL_BEAT_ANIMATION_PENDING_KEY = "IsLevelBeat_{0}_AnimationPending";
        private const string DISPLAYED_DIALOG_FOR_LEVEL_SELECT_KEY = "DisplayedDialogForLevelSelect_{0}";
        private const string IS_MAIN_CHARACTER_SKIN_UNLOCKED_KEY_FORMAT = "IsMainCharacterSkin_{0}_Unlocked";
        private const string IS_MAIN_CHARACTER_SKIN_VISUALIZED_KEY_FORMAT = "IsMainCharacterSkin_{0}_Visualized";
        private const string IS_HOOK_SKIN_UNLOCKED_KEY_FORMAT = "IsHookSkin_{0}_Unlocked";
        private const string IS_HOOK_SKIN_VISUALIZED_KEY_FORMAT = "IsHookSkin_{0}_Visualized";
        private const string IS_FISHING_ROD_SKIN_UNLOCKED_KEY_FORMAT = "IsFishingRodSkin_{0}_Unlocked";
        private const string IS_FISHING_ROD_SKIN_VISUALIZED_KEY_FORMAT = "IsFishingRodSkin_{0}_Visualized";
        /// <summary>
        /// Two placeholders: campaign 2 and enemy 5 give NumberOfKilledEnemies_Campaign2_Enemy5, so
        /// each campaign and enemy pair has its own counter.
        /// </summary>
        private const string NUMBER_OF_KILLED_ENEMIES_IN_CAMPAIGN_KEY_FORMAT = "NumberOfKilledEnemies_Campaign{0}_Enemy{1}";

        /// <summary>
        /// Fixed keys for values that exist once per save rather than per item; these strings are
        /// what is stored, so changing one loses access to data written under it.
        /// </summary>
        private const string LAST_PLAYED_LEVEL_KEY = "LastPlayedLevel";
        private const string SELECTED_MAIN_CHARACTER_SKIN_KEY = "SelectedMainCharacterSkin";
        private const string SELECTED_HOOK_SKIN_KEY = "SelectedHookSkin";
        private const string SELECTED_FISHING_ROD_SKIN_KEY = "SelectedFishingRodSkin";
        private const string SOUND_EFFECT_VOLUME_KEY = "SoundEffectVolume";
        private const string MUSIC_VOLUME_KEY = "MusicVolume";
        private const string ACHIEVEMENT_HOOK_PULL_CURRENT_QUANTITY_KEY = "NumberOfHookPulls";
        private const string ACHIEVEMENT_HATCH_TRAVEL_CURRENT_QUANTITY_KEY = "NumberOfHatchTravels";
        private const string ACHIEVEMENT_TRAP_KILL_QUANTITY_KEY = "NumberOfTrapKills";
        private const string ACHIEVEMENT_FINISHED_UNHARMED_KEY = "LevelsFinishedUnharmed";
        private const string TOUCH_MOVEMENT_CONTROL_TYPE_KEY = "CurrentTouchMovementControlType";
        private const string ALREADY_SEEN_INTRO_CINEMATIC_KEY = "AlreadySeenIntroCinematic";
        private const string LAST_VERSION_PLAYED_KEY = "LastVersionPlayed";

        /// <summary>
        /// The level key helpers format a LevelIdentification through its string conversion, so the
        /// key depends on how that type prints itself.
        /// </summary>
        private static string GetIsLevelUnlockedKey(LevelIdentification levelIdentification)
        {
            return String.Format(IS_LEVEL_UNLOCKED_KEY, levelIdentification);
        }

        private static string GetIsLevelBeatenKey(LevelIdentification levelIdentification)
        {
            return String.Format(IS_LEVEL_BEATEN_KEY, levelIdentification);
        }

        private static string GetIsLevelUnlockAnimationPending(LevelIdentification levelIdentification)
        {
            return String.Format(IS_LEVEL_UNLOCK_ANIMATION_PENDING_KEY, levelIdentification);
        }

        private static string GetIsLevelBeatAnimationPending(LevelIdentification levelIdentification)
        {
            return String.Format(IS_LEVEL_BEAT_ANIMATION_PENDING_KEY, levelIdentification);
        }

        private static string GetIsMainCharacterSkinUnlockedKey(MainCharacterSkins mainCharacterSkin)
        {
            return String.Format(IS_MAIN_CHARACTER_SKIN_UNLOCKED_KEY_FORMAT, mainCharacterSkin);
        }

        private static string GetIsMainCharacterSkinVisualizedKey(MainCharacterSkins mainCharacterSkin)
        {
            return String.Format(IS_MAIN_CHARACTER_SKIN_VISUALIZED_KEY_FORMAT, mainCharacterSkin);
        }

        private static string GetIsHookSkinUnlockedKey(HookSkins hookSkin)
        {
            return String.Format(IS_HOOK_SKIN_UNLOCKED_KEY_FORMAT, hookSkin);
        }

        private static string GetIsHookSkinVisualizedKey(HookSkins hookSin)
        {
            return String.Format(IS_HOOK_SKIN_VISUALIZED_KEY_FORMAT, hookSin);
        }

        private static string GetIsFishingRodSkinUnlockedKey(FishingRodSkins fishingRodSkin)
        {
            return String.Format(IS_FISHING_ROD_SKIN_UNLOCKED_KEY_FORMAT, fishingRodSkin);
        }

        private static string GetIsFishingRodSkinVisualizedKey(FishingRodSkins fishingRodSkin)
        {
            return String.Format(IS_FISHING_ROD_SKIN_VISUALIZED_KEY_FORMAT, fishingRodSkin);
        }

        /// <summary>
        /// Keyed by world number, for example world 3 gives DisplayedDialogForLevelSelect_3.
        /// </summary>
        private static string GetDisplayedDialogForLevelSelectKey(int worldNumber)
        {
            return String.Format(DISPLAYED_DIALOG_FOR_LEVEL_SELECT_KEY, worldNumber);
        }

        private static string GetNumberOfKilledEnemiesInCampaignKey(int campaignId, int enemyId)
        {
            return String.Format(NUMBER_OF_KILLED_ENEMIES_IN_CAMPAIGN_KEY_FORMAT, campaignId, enemyId);
        }

        // Level informations

        public static LevelIdentification GetLastPlayedLevel()
        {
            // The last level is stored as a scene name; the initial unlocked level's scene name is
            // passed as the default for a save with nothing stored yet.
            string sceneName = PersistenceManager.GetString(LAST_PLAYED_LEVEL_KEY, LevelNameManager.GetSceneName(Constants.INITIAL_UNLOCKED_LEVEL));

            // Converts the stored scene name back into a LevelIdentification through
            // LevelNameManager.
            LevelIdentification levelIdentification = LevelNameManager.GetLevelIdentificationFromSceneName(sceneName);

            // If the lookup returns the default LevelIdentification, the stored name is treated as
            // unrecognised and the initial unlocked level is returned instead.
            if (levelIdentification != default(LevelIdentification))
            {
                return levelIdentification;
            }

            return Constants.INITIAL_UNLOCKED_LEVEL;
        }

        public static void SetLastPlayedLevel(LevelIdentification lastPlayedLevel)
        {
            // Stored as the scene name, the same form GetLastPlayedLevel converts back.
            PersistenceManager.SetString(LAST_PLAYED_LEVEL_KEY, LevelNameManager.GetSceneName(lastPlayedLevel));
        }

        public static bool IsLevelUnlocked(LevelIdentification levelIdentification)
        {
            // The initial level counts as unlocked without any stored key, so a new save always
            // has one playable level.
            if (levelIdentification == Constants.INITIAL_UNLOCKED_LEVEL)
            {
                return true;
            }

            string key = GetIsLevelUnlockedKey(levelIdentification);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetIsLevelUnlocked(LevelIdentification levelIdentification, bool unlocked)
        {
            // Writes for the initial level are skipped, so it can never be saved as locked and no
            // key is ever written for it.
            if (levelIdentification != Constants.INITIAL_UNLOCKED_LEVEL)
            {
                string key = GetIsLevelUnlockedKey(levelIdentification);
                PersistenceManager.SetInt32(key, unlocked ? 1 : 0);
            }
        }


        public static bool IsLevelBeaten(LevelIdentification levelIdentification)
        {
            string key = GetIsLevelBeatenKey(levelIdentification);
            // Only a stored 1 counts as beaten; with 0 passed as the default, a level with no
            // stored value reads as not beaten.
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetIsLevelBeaten(LevelIdentification levelIdentification, bool beaten)
        {
            string key = GetIsLevelBeatenKey(levelIdentification);
            // Writing false stores 0, which IsLevelBeaten reads the same as a key never written.
            PersistenceManager.SetInt32(key, beaten ? 1 : 0);
        }

        public static bool IsLevelUnlockAnimationPending(LevelIdentification levelIdentification)
        {
            // Pending-animation flags are plain 1/0 ints like the others; setting one to false
            // writes 0 rather than removing the key.
            string key = GetIsLevelUnlockAnimationPending(levelIdentification);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetIsLevelUnlockAnimationPending(LevelIdentification levelIdentification, bool pending)
        {
            string key = GetIsLevelUnlockAnimationPending(levelIdentification);
            PersistenceManager.SetInt32(key, pending ? 1 : 0);
        }

        public static bool IsLevelBeatAnimationPending(LevelIdentification levelIdentification)
        {
            string key = GetIsLevelBeatAnimationPending(levelIdentification);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetIsLevelBeatAnimationPending(LevelIdentification levelIdentification, bool pending)
        {
            string key = GetIsLevelBeatAnimationPending(levelIdentification);
            PersistenceManager.SetInt32(key, pending ? 1 : 0);
        }


        // Character skins

        public static MainCharacterSkins GetSelectedMainCharacterSkin()
        {
            // The skin is stored as its enum's int value with 0 as the default; the cast does not
            // check the value, so a stored int matching no member still comes back as that enum
            // type.
            int mainCharacterSkinIndex = PersistenceManager.GetInt32(SELECTED_MAIN_CHARACTER_SKIN_KEY, 0);
            return (MainCharacterSkins)mainCharacterSkinIndex;
        }

        public static void SetSelectedMainCharacterSkin(MainCharacterSkins mainCharacterSkin)
        {
            PersistenceManager.SetInt32(SELECTED_MAIN_CHARACTER_SKIN_KEY, (int)mainCharacterSkin);
        }

        public static HookSkins GetSelectedHookSkin()
        {
            int hookSkinIndex = PersistenceManager.GetInt32(SELECTED_HOOK_SKIN_KEY, 0);
            return (HookSkins)hookSkinIndex;
        }

        public static void SetSelectedHookSkin(HookSkins hookSkin)
        {
            PersistenceManager.SetInt32(SELECTED_HOOK_SKIN_KEY, (int)hookSkin);
        }

        public static FishingRodSkins GetSelectedFishingRodSkin()
        {
            int fishingRodSkinIndex = PersistenceManager.GetInt32(SELECTED_FISHING_ROD_SKIN_KEY, 0);
            return (FishingRodSkins)fishingRodSkinIndex;
        }

        public static void SetSelectedFishingRodSkin(FishingRodSkins fishingRodSkin)
        {
            PersistenceManager.SetInt32(SELECTED_FISHING_ROD_SKIN_KEY, (int)fishingRodSkin);
        }

        /// <summary>
        /// Checks hook, main character and fishing rod skins in that order and returns at the first
        /// unlocked one; Default entries are skipped because their unlock checks always return
        /// true, which would make the result true for every save.
        /// </summary>
        public static bool IsAnyItemFromAnySlotUnlocked()
        {
            foreach (HookSkins hookSkin in Enum.GetValues(typeof(HookSkins)))
            {
                if (hookSkin != HookSkins.Default && IsHookSkinUnlocked(hookSkin))
                {
                    return true;
                }
            }

            foreach (MainCharacterSkins mainCharacterSkin in Enum.GetValues(typeof(MainCharacterSkins)))
            {
                if (mainCharacterSkin != MainCharacterSkins.Default && IsMainCharacterSkinUnlocked(mainCharacterSkin))
                {
                    return true;
                }
            }

            foreach (FishingRodSkins fishingRodSkins in Enum.GetValues(typeof(FishingRodSkins)))
            {
                if (fishingRodSkins != FishingRodSkins.Default && IsFishingRodSkinUnlocked(fishingRodSkins))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsMainCharacterSkinUnlocked(MainCharacterSkins skin)
        {
            // Default skins are always unlocked and need no stored flag.
            if (skin == MainCharacterSkins.Default)
            {
                return true;
            }

            string key = GetIsMainCharacterSkinUnlockedKey(skin);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetIsMainCharacterSkinUnlocked(MainCharacterSkins skin, bool unlocked)
        {
            // There is no Default guard here, so a Default key can be written, but
            // IsMainCharacterSkinUnlocked returns before reading it.
            string key = GetIsMainCharacterSkinUnlockedKey(skin);
            PersistenceManager.SetInt32(key, unlocked ? 1 : 0);
        }

        public static bool IsMainCharacterSkinVisualized(MainCharacterSkins skin)
        {
            if (skin == MainCharacterSkins.Default)
            {
                return true;
            }

            string key = GetIsMainCharacterSkinVisualizedKey(skin);
            // Unlike the unlocked flag, the default here is 1, so a skin with no stored value
            // reads as already seen; only a stored value other than 1, such as the 0 the setter
            // writes, makes it unseen.
            return PersistenceManager.GetInt32(key, 1) == 1;
        }

        public static void SetIsMainCharacterSkinVisualized(MainCharacterSkins skin, bool visualized)
        {
            string key = GetIsMainCharacterSkinVisualizedKey(skin);
            PersistenceManager.SetInt32(key, visualized ? 1 : 0);
        }


        public static bool IsHookSkinUnlocked(HookSkins skin)
        {
            if (skin == HookSkins.Default)
            {
                return true;
            }

            string key = GetIsHookSkinUnlockedKey(skin);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetIsHookSkinUnlocked(HookSkins skin, bool unlocked)
        {
            string key = GetIsHookSkinUnlockedKey(skin);
            PersistenceManager.SetInt32(key, unlocked ? 1 : 0);
        }

        public static bool IsHookSkinVisualized(HookSkins skin)
        {
            if (skin == HookSkins.Default)
            {
                return true;
            }

            string key = GetIsHookSkinVisualizedKey(skin);
            // Default value 1 again: a hook skin with no stored flag reads as visualized.
            return PersistenceManager.GetInt32(key, 1) == 1;
        }

        public static void SetIsHookSkinVisualized(HookSkins skin, bool visualized)
        {
            string key = GetIsHookSkinVisualizedKey(skin);
            PersistenceManager.SetInt32(key, visualized ? 1 : 0);
        }


        public static bool IsFishingRodSkinUnlocked(FishingRodSkins skin)
        {
            if (skin == FishingRodSkins.Default)
            {
                return true;
            }

            string key = GetIsFishingRodSkinUnlockedKey(skin);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetIsFishingRodSkinUnlocked(FishingRodSkins skin, bool unlocked)
        {
            string key = GetIsFishingRodSkinUnlockedKey(skin);
            PersistenceManager.SetInt32(key, unlocked ? 1 : 0);
        }

        public static bool IsFishingRodSkinVisualized(FishingRodSkins skin)
        {
            if (skin == FishingRodSkins.Default)
            {
                return true;
            }

            string key = GetIsFishingRodSkinVisualizedKey(skin);
            // As with the other slots, a fishing rod skin counts as not visualized only when a
            // value other than 1 was stored.
            return PersistenceManager.GetInt32(key, 1) == 1;
        }

        public static void SetIsFishingRodSkinVisualized(FishingRodSkins skin, bool visualized)
        {
            string key = GetIsFishingRodSkinVisualizedKey(skin);
            PersistenceManager.SetInt32(key, visualized ? 1 : 0);
        }

        // Volume

        public static float GetSoundEffectVolume()
        {
            // Volumes default to 1; the setters store the value as given, with no clamping here.
            return PersistenceManager.GetFloat(SOUND_EFFECT_VOLUME_KEY, 1);
        }

        public static void SetSoundEffectVolume(float volume)
        {
            PersistenceManager.SetFloat(SOUND_EFFECT_VOLUME_KEY, volume);
        }

        public static float GetMusicVolume()
        {
            return PersistenceManager.GetFloat(MUSIC_VOLUME_KEY, 1);
        }

        public static void SetMusicVolume(float volume)
        {
            PersistenceManager.SetFloat(MUSIC_VOLUME_KEY, volume);
        }

        // Dialog

        public static bool DisplayedDialogForLevelSelect(int worldNumber)
        {
            // Tracks per world whether the level select dialog was shown, defaulting to not shown.
            string key = GetDisplayedDialogForLevelSelectKey(worldNumber);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetDisplayedDialogForLevelSelect(int worldNumber, bool displayed)
        {
            string key = GetDisplayedDialogForLevelSelectKey(worldNumber);
            PersistenceManager.SetInt32(key, displayed ? 1 : 0);
        }

        // Achievements

        public static int GetNumberOfHookPulls()
        {
            // Achievement counters are raw ints with default 0; the setters overwrite rather than
            // add, so incrementing takes a get followed by a set.
            return PersistenceManager.GetInt32(ACHIEVEMENT_HOOK_PULL_CURRENT_QUANTITY_KEY, 0);
        }

        public static void SetNumberOfHookPulls(int number)
        {
            // Overwrites the stored total with whatever int is passed.
            PersistenceManager.SetInt32(ACHIEVEMENT_HOOK_PULL_CURRENT_QUANTITY_KEY, number);
        }

        public static int GetNumberOfHatchTravels()
        {
            return PersistenceManager.GetInt32(ACHIEVEMENT_HATCH_TRAVEL_CURRENT_QUANTITY_KEY, 0);
        }

        public static void SetNumberOfHatchTravels(int number)
        {
            PersistenceManager.SetInt32(ACHIEVEMENT_HATCH_TRAVEL_CURRENT_QUANTITY_KEY, number);
        }

        public static int GetNumberOfTrapKills()
        {
            return PersistenceManager.GetInt32(ACHIEVEMENT_TRAP_KILL_QUANTITY_KEY, 0);
        }

        public static void SetNumberOfTrapKills(int number)
        {
            PersistenceManager.SetInt32(ACHIEVEMENT_TRAP_KILL_QUANTITY_KEY, number);
        }

        public static int GetNumberOfKilledEnemiesInCampaign(int campaignId, int enemyId)
        {
            // One counter per campaign and enemy id pair, read with default 0.
            string key = GetNumberOfKilledEnemiesInCampaignKey(campaignId, enemyId);
            return PersistenceManager.GetInt32(key, 0);
        }

        public static void SetNumberOfKilledEnemiesInCampaign(int campaignId, int enemyId, int number)
        {
            string key = GetNumberOfKilledEnemiesInCampaignKey(campaignId, enemyId);
            PersistenceManager.SetInt32(key, number);
        }

        public static LevelIdentification[] GetLevelsFinishedUnharmed()
        {
            // The unharmed list is a single comma-separated string of scene names, empty when
            // nothing is saved.
            string value = PersistenceManager.GetString(ACHIEVEMENT_FINISHED_UNHARMED_KEY, string.Empty);
            // RemoveEmptyEntries turns the empty default into an empty array and drops empty
            // pieces such as those from a doubled comma.
            string[] sceneNames = value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            List<LevelIdentification> levelIdentifications = new List<LevelIdentification>();

            foreach (string sceneName in sceneNames)
            {
                LevelIdentification levelIdentification = LevelNameManager.GetLevelIdentificationFromSceneName(sceneName);

                // Names that map to the default LevelIdentification are skipped, so the result
                // holds only recognised levels.
                if (levelIdentification != default(LevelIdentification))
                {
                    levelIdentifications.Add(levelIdentification);
                }
            }

            return levelIdentifications.ToArray();
        }

        public static void SetLevelsFinishedUnharmed(LevelIdentification[] levelIdentifications)
        {
            StringBuilder valueBuilder = new StringBuilder();

            // Builds the format GetLevelsFinishedUnharmed parses: three levels become
            // name1,name2,name3 with a comma after every entry but the last, and an empty array
            // stores an empty string.
            for (int i = 0; i < levelIdentifications.Length; i++)
            {
                LevelIdentification levelIdentification = levelIdentifications[i];
                string levelIdString = LevelNameManager.GetSceneName(levelIdentification);

                if (i < levelIdentifications.Length - 1)
                {
                    levelIdString += ",";
                }

                valueBuilder.Append(levelIdString);
            }

            PersistenceManager.SetString(ACHIEVEMENT_FINISHED_UNHARMED_KEY, valueBuilder.ToString());
        }

        // Controls

        public static TouchMovementControllerTypes GetCurrentTouchMovementControllerType()
        {
            // Defaults to the Joystick type when nothing is stored; the value is kept as the
            // enum's int.
            int type = PersistenceManager.GetInt32(TOUCH_MOVEMENT_CONTROL_TYPE_KEY, (int)TouchMovementControllerTypes.Joystick);
            return (TouchMovementControllerTypes)type;
        }

        public static void SetCurrentTouchMovementControllerType(TouchMovementControllerTypes type)
        {
            PersistenceManager.SetInt32(TOUCH_MOVEMENT_CONTROL_TYPE_KEY, (int)type);
        }

        // Intro cinematic

        public static void SetHasAlreadySeenIntroCinematic()
        {
            // Only ever writes 1; nothing in this class clears the flag once it is set.
            PersistenceManager.SetInt32(ALREADY_SEEN_INTRO_CINEMATIC_KEY, 1);
        }

        public static bool GetHasAlreadySeenIntroCinematic()
        {
            // True only for a stored 1; with the default 0, a fresh save reports the cinematic as
            // unseen.
            return PersistenceManager.GetInt32(ALREADY_SEEN_INTRO_CINEMATIC_KEY, 0) == 1;
        }

        // Last version played

        public static string GetLastVersionPlayed()
        {
            // Passes an empty string as the default for a save where no version has been stored.
            return PersistenceManager.GetString(LAST_VERSION_PLAYED_KEY, string.Empty);
        }

        public static void SetLastVersionPlayed(string version)
        {
            // The version string is stored exactly as passed.
            PersistenceManager.SetString(LAST_VERSION_PLAYED_KEY, version);
        }
    }
}
