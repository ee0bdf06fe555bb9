/*
 * Collects the dialog identifier strings under one static class as compile-time constants, so
 * other code can name a dialog through a field instead of repeating a literal. The class holds no
 * state and no methods. Each identifier exists in exactly one place here, so a dialog's key only
 * needs to change on its own line.
 */
namespace ns
{
    /// <summary>
    /// Holds references to scene dialog string IDs
    /// </summary>
    public static class Dialogs
    {
        /// <summary>
        /// Each value spells its constant's name in PascalCase. Because these are const, the
        /// strings are inlined into every calling assembly at compile time, so a changed value only
        /// reaches assemblies rebuilt against this class.
        /// </summary>
        public const string DIALOG_CONSOLE_SELECT_TECHNICIANS = "DialogConsoleSelectTechnicians";
        public const string DIALOG_CONSOLE_BESTIARY = "DialogConsoleBestiary";
        public const string DIALOG_TUTORIAL_HANGAR_FIRST_ENTER = "DialogTutorialHangarFirstEnter";
        public const string DIALOG_CONSOLE_CLOUD_PROGRESS = "DialogConsoleCloudProgress";
        public const string DIALOG_CONSOLE_OPTIONS = "DialogConsoleOptions";
        public const string DIALOG_CONSOLE_LEADERBOARDS = "DialogConsoleLeaderboards";
        public const string DIALOG_CONSOLE_GAME_PANEL = "DialogConsoleGamePanel";
        public const string DIALOG_CONSOLE_STAGE_FRIENDS_TO_BEAT = "DialogConsoleStageFriendsToBeat";
        public const string DIALOG_CONSOLE_MAIN_MENU = "DialogConsoleMainMenu";
        public const string DIALOG_CONSOLE_SELECT_STAGE = "DialogConsoleSelectStage";
        public const string DIALOG_CONSOLE_COMPARE = "DialogConsoleCompare";
        public const string DIALOG_CONSOLE_PRESTIGE_ACHIEVEMENTS = "DialogConsolePrestigeAchievements";
        /// <summary>
        /// Keep this value exactly as written, including the SFAward casing. A string comparison
        /// against it is case-sensitive, so changing the case would stop it matching.
        /// </summary>
        public const string DIALOG_CONSOLE_SFAWARD = "DialogConsoleSFAward";
        public const string DIALOG_CONSOLE_SELECT_DIFFICULTY = "DialogConsoleSelectDifficulty";
        public const string DIALOG_CONSOLE_GAME_OVER = "DialogConsoleGameOver";
        public const string DIALOG_CONSOLE_TOURNAMENT_FRIENDS_TO_BEAT = "DialogConsoleTournamentFriendsToBeat";
        public const string DIALOG_CONSOLE_UPGRADE_SHOP = "DialogConsoleUpgradeShop";
        public const string DIALOG_CONSOLE_SELECT_SHIP = "DialogConsoleSelectShip";
        public const string DIALOG_CONSOLE_EQUIP_SHIP = "DialogConsoleEquipShip";
        public const string DIALOG_CONSOLE_TROPHIES = "DialogConsoleTrophies";
        /// <summary>
        /// This name and value have no CONSOLE part, unlike most of their neighbours.
        /// </summary>
        public const string DIALOG_SLOMO_POWER_UPS = "DialogSlomoPowerUps";
        public const string DIALOG_CONSOLE_BOSS_TROPHY = "DialogConsoleBossTrophy";
        public const string DIALOG_CONSOLE_PAUSE_MENU = "DialogConsolePauseMenu";
        public const string DIALOG_CONSOLE_STAGE_SUMMARY = "DialogConsoleStageSummary";
        public const string DIALOG_CONSOLE_CONTROLS = "DialogConsoleControls";
        /// <summary>
        /// This value joins two PascalCase parts with an underscore, so it does not follow the
        /// plain pattern of the other values.
        /// </summary>
        public const string DIALOG_CONSOLE_SELECT_STAGE_CAMERA_SCROLLED = "DialogConsoleSelectStage_CameraScrolled";
        public const string DIALOG_CONSOLE_UNLOCKING_TECHNICIANS = "DialogConsoleUnlockingTechnicians";
    }
}
