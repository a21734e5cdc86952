/*
 * Fixed integer ids for named input actions, numbered 0 through 16 with no gaps.
 */
namespace RewiredConsts
{
    public static class Action
    {
        public const int HORIZONTAL = 0;
        public const int VERTICAL = 1;
        /// <summary>
        /// The fishing pair has its own ids, separate from the plain horizontal and vertical axes.
        /// </summary>
        public const int HORIZONTAL_FISHING = 2;
        public const int VERTICAL_FISHING = 3;
        public const int ATTACK_BUTTON = 4;
        public const int AIM_BUTTON = 5;
        public const int PAUSE = 6;
        public const int BACK = 7;
        public const int COMMIT = 8;
        public const int UP = 9;
        public const int DOWN = 10;
        public const int RIGHT = 11;
        public const int LEFT = 12;
        public const int TAB_BACK = 13;
        public const int TAB_NEXT = 14;
        public const int SETTINGS = 15;
        public const int X_TO_PLAY = 16;
    }
}
