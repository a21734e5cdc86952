/*
 * Collects shared game-wide values: physics layer indices, scene names, a tag, screen and camera
 * sizes, shake ranges, timings, achievement thresholds and per-campaign lookup tables. Most
 * members are compile-time constants. The dictionaries and the initial level are static readonly
 * objects, so their contents can still be changed at runtime even though the references cannot be
 * reassigned. The per-campaign tables are keyed by campaign ids 1 to 3.
 */
using System.Collections.Generic;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.LevelManagement;

namespace peldador.Cydevex
{
    public static class Constants
    {
        /// <summary>
        /// Unity layer indices, which must fall in 0–31 and match the project's layer setup.
        /// </summary>
        public static class LayerNumbers
        {
            public const int WATER = 4;
            public const int ALLIED_WEAPON = 10;
            public const int HOOK = 12;
            public const int ALLIED_WEAPON_SCENE = 13;
            public const int TILEMAP = 17;
            public const int MAIN_CHAR_SCENE = 18;
            public const int TRAP_PROJECTILE = 20;
            public const int PROJECTILE_SCENE = 24;
            public const int SCENE = 31;
        }

        /// <summary>
        /// Scenes are referred to by these strings, so renaming a scene means changing the string
        /// here as well.
        /// </summary>
        public static class SceneNames
        {
            public const string START = "StartScene";
            public const string CINEMATICS = "Cinematics";
            public const string MAIN_MENU = "MainMenu";
            public const string CREDITS = "Credits";
        }

        public static class Tags
        {
            /*
             * This tag gives a free pass for any projectile passing through the gameobject.  
             */
            public const string ProjectileImmune = "ProjectileImmune";
        }

        /// <summary>
        /// Stored already squared: 0.0225 is 0.15 squared, so it pairs with squared magnitudes
        /// rather than plain lengths.
        /// </summary>
        public const float SQUARED_DEADZONE_VALUE = 0.0225f;
        public const int GAME_WIDTH = 1920;
        public const int GAME_HEIGHT = 1080;
        /// <summary>
        /// 540 is half of GAME_HEIGHT (1080), which fits Unity's orthographic size being half the
        /// view height.
        /// </summary>
        public const float GAME_ORTOGRAPHIC_SIZE = 540f;
        public const float BASE_WIDTH = 1280; // For ortographic view
        public const float BASE_HEIGHT = 720; // For ortographic view
        public const float DEFAULT_COLLIDER_Z_DIMENSION = 50;

        public const float CAMERA_Y_DISTORTION = 1.414f;

        /// <summary>
        /// Minimum and maximum pairs of shake offsets. The boss pair (5 to 30) spans the widest
        /// range.
        /// </summary>
        public const float MINIMUM_SHAKE_MOVE = 4;
        public const float MAXIMUM_SHAKE_MOVE = 6;
        public const float MINIMUM_SHAKE_MOVE_TAKING_DMG = 5;
        public const float MAXIMUM_SHAKE_MOVE_TAKING_DMG = 10;
        public const float MININUM_SHAKE_MOVE_BOSS = 5;
        public const float MAXIMUM_SHAKE_MOVE_BOSS = 30;

        /// <summary>
        /// A duration shared by both shake counts below: 10 moves normally, 30 for bosses.
        /// </summary>
        public const float SHAKE_DURATION = 0.3f;
        public const int SHAKE_MOVES = 10;
        public const int SHAKE_MOVES_BOSS = 30;

        public const float ENEMY_POISON_DURATION = 4.0f;
        public const float GROUND_POISON_DURATION = 1.0f;

        public const float LOADING_FORCED_TIME = 2f;

        /// <summary>
        /// A larger orthographic size shows more of the scene, so the boss cameras (500 and 550)
        /// see wider than the normal 400.
        /// </summary>
        public const float NORMAL_CAMERA_ORTOGRAPHIC_SIZE = 400f;
        public const float GENERIC_BOSS_FIGHT_CAMERA_ORTOGRAPHIC_SIZE = 500f;
        public const float SHAMAN_BOSS_FIGHT_CAMERA_ORTOGRAPHIC_SIZE = 550f;

        /// <summary>
        /// Matches the three campaign keys used in the dictionaries below.
        /// </summary>
        public const int LAST_CAMPAIGN_INDEX = 3;

        public const string LORRITEC_MORE_GAMES_URL = "http://publisher.example/other-titles";

        public const int ACHIEVEMENT_HOOK_PULL_QUANTITY = 100;
        public const int ACHIEVEMENT_HATCH_TRAVEL_QUANTITY = 100;
        public const int ACHIEVEMENT_TRAP_KILLS_QUANTITY = 30;
        public const int ACHIEVEMENT_CAMPAIGN_KILLS_NUMBER_OF_ENEMIES = 3;
        public const int ACHIEVEMENT_UNHARMED_LEVEL_FINISH_QUANTITY = 15;

        /// <summary>
        /// Campaign 1, level 1.
        /// </summary>
        public static readonly LevelIdentification INITIAL_UNLOCKED_LEVEL = new LevelIdentification(campaignId: 1, levelId: 1);

        /// <summary>
        /// Keyed by world number, with an array of text keys per world. World 2 has two entries,
        /// while worlds 1 and 3 have three.
        /// </summary>
        public static readonly Dictionary<int, string[]> WHALE_DIALOGS_FOR_WORLDS = new Dictionary<int, string[]>
        {
            {1, new[] {"DIALOG_CHAPTER_1_1", "DIALOG_CHAPTER_1_2", "DIALOG_CHAPTER_1_3"}},
            {2, new[] {"DIALOG_CHAPTER_2_1", "DIALOG_CHAPTER_2_2"}},
            {3, new[] {"DIALOG_CHAPTER_3_1", "DIALOG_CHAPTER_3_2", "DIALOG_CHAPTER_3_3"}},
        };

        /// <summary>
        /// Maps a campaign id to the kill count for its achievement. Campaign 1 reuses the value of
        /// ACHIEVEMENT_UNHARMED_LEVEL_FINISH_QUANTITY.
        /// </summary>
        public static readonly Dictionary<int, int> ACHIEVEMENT_CAMPAIGN_KILLS = new Dictionary<int, int>
        {
            { 1, Constants.ACHIEVEMENT_UNHARMED_LEVEL_FINISH_QUANTITY }, // 15
            { 2, 20 },
            { 3, 25 }
        };

        /// <summary>
        /// Uses the same campaign keys as ACHIEVEMENT_CAMPAIGN_KILLS, so looking up one campaign id
        /// in both gives the matching threshold and achievement.
        /// </summary>
        public static readonly Dictionary<int, Achievements> ACHIEVEMENT_CAMPAIGN_KILLS_IDS = new Dictionary<int, Achievements>
        {
            { 1, Achievements.Achievement17 },
            { 2, Achievements.Achievement18 },
            { 3, Achievements.Achievement19 }
        };
    }
}
