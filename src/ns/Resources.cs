namespace ns
{
    /// <summary>
    /// Auto-generated code based on directory structure in folder Resources.
    /// </summary>
    public static class Resources
    {
        /// <remarks>From errorpage</remarks>
        public const string ERRORPAGE = "errorpage";

        /// <remarks>From Avatars/Bad_0</remarks>
        public const string BAD_0 = "Avatars/Bad_0";

        /// <remarks>From Avatars/Bad_1</remarks>
        public const string BAD_1 = "Avatars/Bad_1";

        /// <remarks>From Avatars/Bad_11</remarks>
        public const string BAD_11 = "Avatars/Bad_11";

        /// <remarks>From Avatars/Bad_12</remarks>
        public const string BAD_12 = "Avatars/Bad_12";

        /// <remarks>From Avatars/Bad_13</remarks>
        public const string BAD_13 = "Avatars/Bad_13";

        /// <remarks>From Avatars/Bad_2</remarks>
        public const string BAD_2 = "Avatars/Bad_2";

        /// <remarks>From Avatars/Bad_21</remarks>
        public const string BAD_21 = "Avatars/Bad_21";

        /// <remarks>From Avatars/Bad_3</remarks>
        public const string BAD_3 = "Avatars/Bad_3";

        /// <remarks>From Avatars/Bad_31</remarks>
        public const string BAD_31 = "Avatars/Bad_31";

        /// <remarks>From Avatars/Bad_5</remarks>
        public const string BAD_5 = "Avatars/Bad_5";

        /// <remarks>From Avatars/Bad_51</remarks>
        public const string BAD_51 = "Avatars/Bad_51";

        /// <remarks>From Avatars/Girl</remarks>
        public const string GIRL = "Avatars/Girl";

        /// <remarks>From Avatars/IDService_Avatar_00</remarks>
        public const string IDSERVICE_AVATAR_00 = "Avatars/IDService_Avatar_00";

        /// <remarks>From Bestiary/CardFrame_diffuse</remarks>
        public const string CARD_FRAME_DIFFUSE = "Bestiary/CardFrame_diffuse";

        /// <remarks>From Bestiary/CardFrame_diffuse2</remarks>
        public const string CARD_FRAME_DIFFUSE2 = "Bestiary/CardFrame_diffuse2";

        /// <remarks>From Bestiary/CardFrame_diffuse3</remarks>
        public const string CARD_FRAME_DIFFUSE3 = "Bestiary/CardFrame_diffuse3";

        /// <remarks>From Bestiary/CardFrame_gloss</remarks>
        public const string CARD_FRAME_GLOSS = "Bestiary/CardFrame_gloss";

        /// <remarks>From Bestiary/CardFrame_normal</remarks>
        public const string CARD_FRAME_NORMAL = "Bestiary/CardFrame_normal";

        /// <remarks>From Bestiary/CardSelector_bar</remarks>
        public const string CARD_SELECTOR_BAR = "Bestiary/CardSelector_bar";

        /// <remarks>From Bestiary/CardSelector_glow</remarks>
        public const string CARD_SELECTOR_GLOW = "Bestiary/CardSelector_glow";

        /// <remarks>From Bestiary/cards_set_01-02</remarks>
        public const string CARDS_SET_01_02 = "Bestiary/cards_set_01-02";

        /// <remarks>From Bestiary/cards_set_03-04</remarks>
        public const string CARDS_SET_03_04 = "Bestiary/cards_set_03-04";

        /// <remarks>From Bestiary/cards_set_05-06</remarks>
        public const string CARDS_SET_05_06 = "Bestiary/cards_set_05-06";

        /// <remarks>From Bestiary/cards_set_07-08</remarks>
        public const string CARDS_SET_07_08 = "Bestiary/cards_set_07-08";

        /// <remarks>From Bestiary/cards_set_09-10</remarks>
        public const string CARDS_SET_09_10 = "Bestiary/cards_set_09-10";

        /// <remarks>From Bestiary/cards_set_11-12</remarks>
        public const string CARDS_SET_11_12 = "Bestiary/cards_set_11-12";

        /// <remarks>From Bestiary/cards_set_13-14</remarks>
        public const string CARDS_SET_13_14 = "Bestiary/cards_set_13-14";

        /// <remarks>From Bestiary/cards_set_15-16</remarks>
        public const string CARDS_SET_15_16 = "Bestiary/cards_set_15-16";

        /// <remarks>From Bestiary/cards_set_17-18</remarks>
        public const string CARDS_SET_17_18 = "Bestiary/cards_set_17-18";

        /// <remarks>From Bestiary/cards_set_19-20</remarks>
        public const string CARDS_SET_19_20 = "Bestiary/cards_set_19-20";

        /// <remarks>From Bestiary/cards_set_21-22</remarks>
        public const string CARDS_SET_21_22 = "Bestiary/cards_set_21-22";

        /// <remarks>From Bestiary/cards_set_23-24</remarks>
        public const string CARDS_SET_23_24 = "Bestiary/cards_set_23-24";

        /// <remarks>From Bestiary/cards_set_25-26</remarks>
        public const string CARDS_SET_25_26 = "Bestiary/cards_set_25-26";

        /// <remarks>From Bestiary/cards_set_27-28</remarks>
        public const string CARDS_SET_27_28 = "Bestiary/cards_set_27-28";

        /// <remarks>From Bestiary/cards_set_29-30</remarks>
        public const string CARDS_SET_29_30 = "Bestiary/cards_set_29-30";

        /// <remarks>From Bestiary/Materials/Card Front_fade</remarks>
        public const string CARD_FRONT_FADE = "Bestiary/Materials/Card Front_fade";

        /// <remarks>From Bestiary/Materials/Card Front_showing</remarks>
        public const string CARD_FRONT_SHOWING = "Bestiary/Materials/Card Front_showing";

        /// <remarks>From Bestiary/Materials/CardFrame_gold</remarks>
        public const string CARD_FRAME_GOLD = "Bestiary/Materials/CardFrame_gold";

        /// <remarks>From Bestiary/Materials/CardFrame_normal_fade</remarks>
        public const string CARD_FRAME_NORMAL_FADE = "Bestiary/Materials/CardFrame_normal_fade";

        /// <remarks>From Bestiary/Materials/CardFrame_normal_showing</remarks>
        public const string CARD_FRAME_NORMAL_SHOWING = "Bestiary/Materials/CardFrame_normal_showing";

        /// <remarks>From Bestiary/Materials/CardFrame_time_fade</remarks>
        public const string CARD_FRAME_TIME_FADE = "Bestiary/Materials/CardFrame_time_fade";

        /// <remarks>From Bestiary/Materials/CardFrame_time_showing</remarks>
        public const string CARD_FRAME_TIME_SHOWING = "Bestiary/Materials/CardFrame_time_showing";

        /// <remarks>From Bestiary/Materials/Card_Time_bkg</remarks>
        public const string CARD_TIME_BKG = "Bestiary/Materials/Card_Time_bkg";

        /// <remarks>From Bestiary/Materials/Card_Time_mask</remarks>
        public const string CARD_TIME_MASK = "Bestiary/Materials/Card_Time_mask";

        /// <remarks>From Bestiary/Materials/Card_Time_progress</remarks>
        public const string CARD_TIME_PROGRESS = "Bestiary/Materials/Card_Time_progress";

        /// <remarks>From Bestiary/Materials/Card_Time_progress_gradient</remarks>
        public const string CARD_TIME_PROGRESS_GRADIENT = "Bestiary/Materials/Card_Time_progress_gradient";

        /// <remarks>From PlayerShips/CollectedSkinMaterial</remarks>
        public const string COLLECTED_SKIN_MATERIAL = "PlayerShips/CollectedSkinMaterial";

        /// <remarks>From PlayerShips/PlayerNormal2_Damage0</remarks>
        public const string PLAYER_NORMAL2_DAMAGE0 = "PlayerShips/PlayerNormal2_Damage0";

        /// <remarks>From PlayerShips/PlayerNormal2_Damage0_locked</remarks>
        public const string PLAYER_NORMAL2_DAMAGE0_LOCKED = "PlayerShips/PlayerNormal2_Damage0_locked";

        /// <remarks>From PlayerShips/PlayerNormal2_Damage1</remarks>
        public const string PLAYER_NORMAL2_DAMAGE1 = "PlayerShips/PlayerNormal2_Damage1";

        /// <remarks>From PlayerShips/PlayerNormal2_Damage2</remarks>
        public const string PLAYER_NORMAL2_DAMAGE2 = "PlayerShips/PlayerNormal2_Damage2";

        /// <remarks>From PlayerShips/PlayerNormal2_Damage3</remarks>
        public const string PLAYER_NORMAL2_DAMAGE3 = "PlayerShips/PlayerNormal2_Damage3";

        /// <remarks>From PlayerShips/PlayerNormal3_Damage0</remarks>
        public const string PLAYER_NORMAL3_DAMAGE0 = "PlayerShips/PlayerNormal3_Damage0";

        /// <remarks>From PlayerShips/PlayerNormal3_Damage0_locked</remarks>
        public const string PLAYER_NORMAL3_DAMAGE0_LOCKED = "PlayerShips/PlayerNormal3_Damage0_locked";

        /// <remarks>From PlayerShips/PlayerNormal3_Damage1</remarks>
        public const string PLAYER_NORMAL3_DAMAGE1 = "PlayerShips/PlayerNormal3_Damage1";

        /// <remarks>From PlayerShips/PlayerNormal3_Damage2</remarks>
        public const string PLAYER_NORMAL3_DAMAGE2 = "PlayerShips/PlayerNormal3_Damage2";

        /// <remarks>From PlayerShips/PlayerNormal3_Damage3</remarks>
        public const string PLAYER_NORMAL3_DAMAGE3 = "PlayerShips/PlayerNormal3_Damage3";

        /// <remarks>From PlayerShips/PlayerNormal4_Damage0</remarks>
        public const string PLAYER_NORMAL4_DAMAGE0 = "PlayerShips/PlayerNormal4_Damage0";

        /// <remarks>From PlayerShips/PlayerNormal4_Damage0_locked</remarks>
        public const string PLAYER_NORMAL4_DAMAGE0_LOCKED = "PlayerShips/PlayerNormal4_Damage0_locked";

        /// <remarks>From PlayerShips/PlayerNormal5_Damage0</remarks>
        public const string PLAYER_NORMAL5_DAMAGE0 = "PlayerShips/PlayerNormal5_Damage0";

        /// <remarks>From PlayerShips/PlayerNormal6_Damage0</remarks>
        public const string PLAYER_NORMAL6_DAMAGE0 = "PlayerShips/PlayerNormal6_Damage0";

        /// <remarks>From PlayerShips/PlayerNormal6_Damage0_locked</remarks>
        public const string PLAYER_NORMAL6_DAMAGE0_LOCKED = "PlayerShips/PlayerNormal6_Damage0_locked";

        /// <remarks>From PlayerShips/PlayerNormal7_Damage0</remarks>
        public const string PLAYER_NORMAL7_DAMAGE0 = "PlayerShips/PlayerNormal7_Damage0";

        /// <remarks>From PlayerShips/PlayerNormal7_Damage0_locked</remarks>
        public const string PLAYER_NORMAL7_DAMAGE0_LOCKED = "PlayerShips/PlayerNormal7_Damage0_locked";

        /// <remarks>From PlayerShips/PlayerNormal9_Damage0</remarks>
        public const string PLAYER_NORMAL9_DAMAGE0 = "PlayerShips/PlayerNormal9_Damage0";

        /// <remarks>From PlayerShips/PlayerNormal9_Damage0_locked</remarks>
        public const string PLAYER_NORMAL9_DAMAGE0_LOCKED = "PlayerShips/PlayerNormal9_Damage0_locked";

        /// <remarks>From PlayerShips/PlayerNormalBLACK_Damage0</remarks>
        public const string PLAYER_NORMAL_BLACK_DAMAGE0 = "PlayerShips/PlayerNormalBLACK_Damage0";

        /// <remarks>From PlayerShips/PlayerNormalBLACK_Damage0_locked</remarks>
        public const string PLAYER_NORMAL_BLACK_DAMAGE0_LOCKED = "PlayerShips/PlayerNormalBLACK_Damage0_locked";

        /// <remarks>From PlayerShips/PlayerNormalBLACK_Damage1</remarks>
        public const string PLAYER_NORMAL_BLACK_DAMAGE1 = "PlayerShips/PlayerNormalBLACK_Damage1";

        /// <remarks>From PlayerShips/PlayerNormalBLACK_Damage2</remarks>
        public const string PLAYER_NORMAL_BLACK_DAMAGE2 = "PlayerShips/PlayerNormalBLACK_Damage2";

        /// <remarks>From PlayerShips/PlayerNormalBLACK_Damage3</remarks>
        public const string PLAYER_NORMAL_BLACK_DAMAGE3 = "PlayerShips/PlayerNormalBLACK_Damage3";

        /// <remarks>From PlayerShips/PlayerNormal_Damage0</remarks>
        public const string PLAYER_NORMAL_DAMAGE0 = "PlayerShips/PlayerNormal_Damage0";

        /// <remarks>From PlayerShips/PlayerNormal_Damage0_locked</remarks>
        public const string PLAYER_NORMAL_DAMAGE0_LOCKED = "PlayerShips/PlayerNormal_Damage0_locked";

        /// <remarks>From PlayerShips/PlayerNormal_Damage1</remarks>
        public const string PLAYER_NORMAL_DAMAGE1 = "PlayerShips/PlayerNormal_Damage1";

        /// <remarks>From PlayerShips/PlayerNormal_Damage2</remarks>
        public const string PLAYER_NORMAL_DAMAGE2 = "PlayerShips/PlayerNormal_Damage2";

        /// <remarks>From PlayerShips/PlayerNormal_Damage3</remarks>
        public const string PLAYER_NORMAL_DAMAGE3 = "PlayerShips/PlayerNormal_Damage3";

        /// <remarks>From PlayerShips/PlayerNormal_Damage3_LM</remarks>
        public const string PLAYER_NORMAL_DAMAGE3_LM = "PlayerShips/PlayerNormal_Damage3_LM";

        /// <remarks>From PlayerShips/PlayerNormal_Damage4Teaser</remarks>
        public const string PLAYER_NORMAL_DAMAGE4TEASER = "PlayerShips/PlayerNormal_Damage4Teaser";

        /// <remarks>From PlayerShips/PlayerShip1</remarks>
        public const string PLAYER_SHIP1 = "PlayerShips/PlayerShip1";

        /// <remarks>From PlayerShips/PlayerShip4</remarks>
        public const string PLAYER_SHIP4 = "PlayerShips/PlayerShip4";

        /// <remarks>From PlayerShips/PlayerShipCoop</remarks>
        public const string PLAYER_SHIP_COOP = "PlayerShips/PlayerShipCoop";

        /// <remarks>From PlayerShips/PlayerShipCoopOld</remarks>
        public const string PLAYER_SHIP_COOP_OLD = "PlayerShips/PlayerShipCoopOld";

        /// <remarks>From PlayerShips/PlayerShipFriend</remarks>
        public const string PLAYER_SHIP_FRIEND = "PlayerShips/PlayerShipFriend";

        /// <remarks>From PlayerShips/PlayerShipGhost</remarks>
        public const string PLAYER_SHIP_GHOST = "PlayerShips/PlayerShipGhost";

        /// <remarks>From PlayerShips/PlayerSkin2_Damage0</remarks>
        public const string PLAYER_SKIN2_DAMAGE0 = "PlayerShips/PlayerSkin2_Damage0";

        /// <remarks>From PlayerShips/PlayerSkin2_Damage0_locked</remarks>
        public const string PLAYER_SKIN2_DAMAGE0_LOCKED = "PlayerShips/PlayerSkin2_Damage0_locked";

        /// <remarks>From PlayerShips/PlayerSkin2_Damage1</remarks>
        public const string PLAYER_SKIN2_DAMAGE1 = "PlayerShips/PlayerSkin2_Damage1";

        /// <remarks>From PlayerShips/PlayerSkin2_Damage2</remarks>
        public const string PLAYER_SKIN2_DAMAGE2 = "PlayerShips/PlayerSkin2_Damage2";

        /// <remarks>From PlayerShips/PlayerSkin2_Damage3</remarks>
        public const string PLAYER_SKIN2_DAMAGE3 = "PlayerShips/PlayerSkin2_Damage3";

        /// <remarks>From PlayerShips/PlayerWingman_L</remarks>
        public const string PLAYER_WINGMAN_L = "PlayerShips/PlayerWingman_L";

        /// <remarks>From PlayerShips/PlayerWingman_R</remarks>
        public const string PLAYER_WINGMAN_R = "PlayerShips/PlayerWingman_R";

        /// <remarks>From PlayerShips/PowerupSkinMaterial</remarks>
        public const string POWERUP_SKIN_MATERIAL = "PlayerShips/PowerupSkinMaterial";

        /// <remarks>From PlayerShips/Collect/PlayerSkin_locked</remarks>
        public const string PLAYER_SKIN_LOCKED = "PlayerShips/Collect/PlayerSkin_locked";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/01ClassicL</remarks>
        public const string ns01CLASSIC_L = "PlayerShips/Reloaded/Wingmen/01ClassicL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/01ClassicR</remarks>
        public const string ns01CLASSIC_R = "PlayerShips/Reloaded/Wingmen/01ClassicR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/01LaserL</remarks>
        public const string ns01LASER_L = "PlayerShips/Reloaded/Wingmen/01LaserL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/01LaserR</remarks>
        public const string ns01LASER_R = "PlayerShips/Reloaded/Wingmen/01LaserR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/02AmbulanceL</remarks>
        public const string ns02AMBULANCE_L = "PlayerShips/Reloaded/Wingmen/02AmbulanceL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/02AmbulanceR</remarks>
        public const string ns02AMBULANCE_R = "PlayerShips/Reloaded/Wingmen/02AmbulanceR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/03GladiusL</remarks>
        public const string ns03GLADIUS_L = "PlayerShips/Reloaded/Wingmen/03GladiusL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/03GladiusR</remarks>
        public const string ns03GLADIUS_R = "PlayerShips/Reloaded/Wingmen/03GladiusR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/04EnforcerL</remarks>
        public const string ns04ENFORCER_L = "PlayerShips/Reloaded/Wingmen/04EnforcerL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/04EnforcerR</remarks>
        public const string ns04ENFORCER_R = "PlayerShips/Reloaded/Wingmen/04EnforcerR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/05IronCladL</remarks>
        public const string ns05IRON_CLAD_L = "PlayerShips/Reloaded/Wingmen/05IronCladL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/05IronCladR</remarks>
        public const string ns05IRON_CLAD_R = "PlayerShips/Reloaded/Wingmen/05IronCladR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/06SwiftJusticeL</remarks>
        public const string ns06SWIFT_JUSTICE_L = "PlayerShips/Reloaded/Wingmen/06SwiftJusticeL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/06SwiftJusticeR</remarks>
        public const string ns06SWIFT_JUSTICE_R = "PlayerShips/Reloaded/Wingmen/06SwiftJusticeR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/07LimpBerserkerL</remarks>
        public const string ns07LIMP_BERSERKER_L = "PlayerShips/Reloaded/Wingmen/07LimpBerserkerL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/07LimpBerserkerR</remarks>
        public const string ns07LIMP_BERSERKER_R = "PlayerShips/Reloaded/Wingmen/07LimpBerserkerR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/08AceOfSpadesL</remarks>
        public const string ns08ACE_OF_SPADES_L = "PlayerShips/Reloaded/Wingmen/08AceOfSpadesL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/08AceOfSpadesR</remarks>
        public const string ns08ACE_OF_SPADES_R = "PlayerShips/Reloaded/Wingmen/08AceOfSpadesR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/09OctopusL</remarks>
        public const string ns09OCTOPUS_L = "PlayerShips/Reloaded/Wingmen/09OctopusL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/09OctopusR</remarks>
        public const string ns09OCTOPUS_R = "PlayerShips/Reloaded/Wingmen/09OctopusR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/10KapcieL</remarks>
        public const string ns10KAPCIE_L = "PlayerShips/Reloaded/Wingmen/10KapcieL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/10KapcieR</remarks>
        public const string ns10KAPCIE_R = "PlayerShips/Reloaded/Wingmen/10KapcieR";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/10LaseroweKapcieL</remarks>
        public const string ns10LASEROWE_KAPCIE_L = "PlayerShips/Reloaded/Wingmen/10LaseroweKapcieL";

        /// <remarks>From PlayerShips/Reloaded/Wingmen/10LaseroweKapcieR</remarks>
        public const string ns10LASEROWE_KAPCIE_R = "PlayerShips/Reloaded/Wingmen/10LaseroweKapcieR";

        /// <remarks>From Prefabs/ShowingCollectedCard</remarks>
        public const string SHOWING_COLLECTED_CARD = "Prefabs/ShowingCollectedCard";

        /// <remarks>From Prefabs/ShowingCollectedCardTime</remarks>
        public const string SHOWING_COLLECTED_CARD_TIME = "Prefabs/ShowingCollectedCardTime";

        /// <remarks>From Prefabs/ShowingCollectedSkin</remarks>
        public const string SHOWING_COLLECTED_SKIN = "Prefabs/ShowingCollectedSkin";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleBestiary</remarks>
        public const string DIALOG_CONSOLE_BESTIARY = "Prefabs/GUI/Console/DialogConsoleBestiary";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleBossTrophy</remarks>
        public const string DIALOG_CONSOLE_BOSS_TROPHY = "Prefabs/GUI/Console/DialogConsoleBossTrophy";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleCloudProgress</remarks>
        public const string DIALOG_CONSOLE_CLOUD_PROGRESS = "Prefabs/GUI/Console/DialogConsoleCloudProgress";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleCompare</remarks>
        public const string DIALOG_CONSOLE_COMPARE = "Prefabs/GUI/Console/DialogConsoleCompare";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleControls</remarks>
        public const string DIALOG_CONSOLE_CONTROLS = "Prefabs/GUI/Console/DialogConsoleControls";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleLeaderboards</remarks>
        public const string DIALOG_CONSOLE_LEADERBOARDS = "Prefabs/GUI/Console/DialogConsoleLeaderboards";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleOptions</remarks>
        public const string DIALOG_CONSOLE_OPTIONS = "Prefabs/GUI/Console/DialogConsoleOptions";

        /// <remarks>From Prefabs/GUI/Console/DialogConsolePrestigeAchievements</remarks>
        public const string DIALOG_CONSOLE_PRESTIGE_ACHIEVEMENTS = "Prefabs/GUI/Console/DialogConsolePrestigeAchievements";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleSelectDifficulty</remarks>
        public const string DIALOG_CONSOLE_SELECT_DIFFICULTY = "Prefabs/GUI/Console/DialogConsoleSelectDifficulty";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleSelectShip</remarks>
        public const string DIALOG_CONSOLE_SELECT_SHIP = "Prefabs/GUI/Console/DialogConsoleSelectShip";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleSelectTechnicians</remarks>
        public const string DIALOG_CONSOLE_SELECT_TECHNICIANS = "Prefabs/GUI/Console/DialogConsoleSelectTechnicians";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleStageFriendsToBeat</remarks>
        public const string DIALOG_CONSOLE_STAGE_FRIENDS_TO_BEAT = "Prefabs/GUI/Console/DialogConsoleStageFriendsToBeat";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleStageSummary</remarks>
        public const string DIALOG_CONSOLE_STAGE_SUMMARY = "Prefabs/GUI/Console/DialogConsoleStageSummary";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleTournamentFriendsToBeat</remarks>
        public const string DIALOG_CONSOLE_TOURNAMENT_FRIENDS_TO_BEAT = "Prefabs/GUI/Console/DialogConsoleTournamentFriendsToBeat";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleTrophies</remarks>
        public const string DIALOG_CONSOLE_TROPHIES = "Prefabs/GUI/Console/DialogConsoleTrophies";

        /// <remarks>From Prefabs/GUI/Console/DialogConsoleUnlockingTechnicians</remarks>
        public const string DIALOG_CONSOLE_UNLOCKING_TECHNICIANS = "Prefabs/GUI/Console/DialogConsoleUnlockingTechnicians";

        /// <remarks>From Prefabs/GUI/Console/DialogTutorialHangarFirstEnter</remarks>
        public const string DIALOG_TUTORIAL_HANGAR_FIRST_ENTER = "Prefabs/GUI/Console/DialogTutorialHangarFirstEnter";

        /// <remarks>From Prefabs/GUI/Tutorials/GamePanelGamepadTutorial</remarks>
        public const string GAME_PANEL_GAMEPAD_TUTORIAL = "Prefabs/GUI/Tutorials/GamePanelGamepadTutorial";

        /// <remarks>From Prefabs/GUI/Tutorials/GamePanelGamepadTutorial_android</remarks>
        public const string GAME_PANEL_GAMEPAD_TUTORIAL_ANDROID = "Prefabs/GUI/Tutorials/GamePanelGamepadTutorial_android";

        /// <remarks>From Prefabs/GUI/Tutorials/GamePanelGamepadTutorial_Intro</remarks>
        public const string GAME_PANEL_GAMEPAD_TUTORIAL_INTRO = "Prefabs/GUI/Tutorials/GamePanelGamepadTutorial_Intro";

        /// <remarks>From Prefabs/GUI/Tutorials/GamePanelTutorialPowerups</remarks>
        public const string GAME_PANEL_TUTORIAL_POWERUPS = "Prefabs/GUI/Tutorials/GamePanelTutorialPowerups";

        /// <remarks>From Prefabs/Trophies/Stage1/Boss_Stage1_Insane</remarks>
        public const string BOSS_STAGE1_INSANE = "Prefabs/Trophies/Stage1/Boss_Stage1_Insane";

        /// <remarks>From Prefabs/Trophies/Stage10/Boss_Stage10_Insane</remarks>
        public const string BOSS_STAGE10_INSANE = "Prefabs/Trophies/Stage10/Boss_Stage10_Insane";

        /// <remarks>From Prefabs/Trophies/Stage11/Boss_Stage11_Insane</remarks>
        public const string BOSS_STAGE11_INSANE = "Prefabs/Trophies/Stage11/Boss_Stage11_Insane";

        /// <remarks>From Prefabs/Trophies/Stage13/Boss_Stage13_Insane</remarks>
        public const string BOSS_STAGE13_INSANE = "Prefabs/Trophies/Stage13/Boss_Stage13_Insane";

        /// <remarks>From Prefabs/Trophies/Stage2/Boss_Stage2_Insane</remarks>
        public const string BOSS_STAGE2_INSANE = "Prefabs/Trophies/Stage2/Boss_Stage2_Insane";

        /// <remarks>From Prefabs/Trophies/Stage3/Boss_Stage3_Insane</remarks>
        public const string BOSS_STAGE3_INSANE = "Prefabs/Trophies/Stage3/Boss_Stage3_Insane";

        /// <remarks>From Prefabs/Trophies/Stage6/Boss_Stage6_Insane</remarks>
        public const string BOSS_STAGE6_INSANE = "Prefabs/Trophies/Stage6/Boss_Stage6_Insane";

        /// <remarks>From Prefabs/Trophies/Stage8/Boss_Stage8_Insane</remarks>
        public const string BOSS_STAGE8_INSANE = "Prefabs/Trophies/Stage8/Boss_Stage8_Insane";

        /// <remarks>From Singletons/DynamicBatchManager</remarks>
        public const string DYNAMIC_BATCH_MANAGER = "Singletons/DynamicBatchManager";

        /// <remarks>From Singletons/FadeScreen</remarks>
        public const string FADE_SCREEN = "Singletons/FadeScreen";

        /// <remarks>From Singletons/GlobalGameData</remarks>
        public const string GLOBAL_GAME_DATA = "Singletons/GlobalGameData";

        /// <remarks>From Singletons/Level Loading</remarks>
        public const string LEVEL_LOADING = "Singletons/Level Loading";

        /// <remarks>From Singletons/LocalizationManager</remarks>
        public const string LOCALIZATION_MANAGER = "Singletons/LocalizationManager";

        /// <remarks>From Singletons/LogcatManager</remarks>
        public const string LOGCAT_MANAGER = "Singletons/LogcatManager";

        /// <remarks>From Singletons/MainMenuMusicManager</remarks>
        public const string MAIN_MENU_MUSIC_MANAGER = "Singletons/MainMenuMusicManager";

        /// <remarks>From Singletons/QualityManager</remarks>
        public const string QUALITY_MANAGER = "Singletons/QualityManager";

        /// <remarks>From Singletons/SimpleConfigManager</remarks>
        public const string SIMPLE_CONFIG_MANAGER = "Singletons/SimpleConfigManager";

        /// <remarks>From Singletons/SoundManager</remarks>
        public const string SOUND_MANAGER = "Singletons/SoundManager";

        /// <remarks>From Singletons/StageParams</remarks>
        public const string STAGE_PARAMS = "Singletons/StageParams";

        /// <remarks>From Singletons/System</remarks>
        public const string SYSTEM = "Singletons/System";

        /// <remarks>From Singletons/TournamentManager</remarks>
        public const string TOURNAMENT_MANAGER = "Singletons/TournamentManager";

        /// <remarks>From Skins/guiSkinBg01</remarks>
        public const string GUI_SKIN_BG01 = "Skins/guiSkinBg01";

        /// <remarks>From Skins/GUISkinLoader</remarks>
        public const string GUISKIN_LOADER = "Skins/GUISkinLoader";

        /// <remarks>From Speech/D_01</remarks>
        public const string D_01 = "Speech/D_01";

        /// <remarks>From Speech/K_01</remarks>
        public const string K_01 = "Speech/K_01";

        /// <remarks>From Speech/K_02</remarks>
        public const string K_02 = "Speech/K_02";

        /// <remarks>From Speech/K_03</remarks>
        public const string K_03 = "Speech/K_03";

        /// <remarks>From Speech/K_04</remarks>
        public const string K_04 = "Speech/K_04";

        /// <remarks>From Speech/K_11</remarks>
        public const string K_11 = "Speech/K_11";

        /// <remarks>From Speech/K_21</remarks>
        public const string K_21 = "Speech/K_21";

        /// <remarks>From Speech/K_31</remarks>
        public const string K_31 = "Speech/K_31";

        /// <remarks>From Speech/K_32</remarks>
        public const string K_32 = "Speech/K_32";

        /// <remarks>From Speech/K_41</remarks>
        public const string K_41 = "Speech/K_41";

        /// <remarks>From Speech/K_42</remarks>
        public const string K_42 = "Speech/K_42";

        /// <remarks>From Speech/K_43</remarks>
        public const string K_43 = "Speech/K_43";

        /// <remarks>From Speech/K_44</remarks>
        public const string K_44 = "Speech/K_44";

        /// <remarks>From Speech/K_45</remarks>
        public const string K_45 = "Speech/K_45";

        /// <remarks>From Speech/K_51</remarks>
        public const string K_51 = "Speech/K_51";

        /// <remarks>From Speech/K_52</remarks>
        public const string K_52 = "Speech/K_52";

        /// <remarks>From Speech/K_53</remarks>
        public const string K_53 = "Speech/K_53";

        /// <remarks>From Speech/K_54</remarks>
        public const string K_54 = "Speech/K_54";

        /// <remarks>From Speech/K_71</remarks>
        public const string K_71 = "Speech/K_71";

        /// <remarks>From Speech/K_81</remarks>
        public const string K_81 = "Speech/K_81";

        /// <remarks>From Speech/K_92</remarks>
        public const string K_92 = "Speech/K_92";

        /// <remarks>From Speech/K_93</remarks>
        public const string K_93 = "Speech/K_93";

        /// <remarks>From Speech/K_N01</remarks>
        public const string K_N01 = "Speech/K_N01";

        /// <remarks>From Speech/K_N04</remarks>
        public const string K_N04 = "Speech/K_N04";

        /// <remarks>From Speech/K_N07</remarks>
        public const string K_N07 = "Speech/K_N07";

        /// <remarks>From Speech/K_N11</remarks>
        public const string K_N11 = "Speech/K_N11";

        /// <remarks>From Speech/K_N14</remarks>
        public const string K_N14 = "Speech/K_N14";

        /// <remarks>From Speech/K_N18</remarks>
        public const string K_N18 = "Speech/K_N18";

        /// <remarks>From Speech/K_N22</remarks>
        public const string K_N22 = "Speech/K_N22";

        /// <remarks>From Speech/Omega_CantStopTheMachine</remarks>
        public const string OMEGA_CANT_STOP_THE_MACHINE = "Speech/Omega_CantStopTheMachine";

        /// <remarks>From Speech/Omega_KnowMyName</remarks>
        public const string OMEGA_KNOW_MY_NAME = "Speech/Omega_KnowMyName";

        /// <remarks>From Speech/O_01</remarks>
        public const string O_01 = "Speech/O_01";

        /// <remarks>From Speech/S_01</remarks>
        public const string S_01 = "Speech/S_01";

        /// <remarks>From Speech/S_02</remarks>
        public const string S_02 = "Speech/S_02";

        /// <remarks>From Speech/S_11</remarks>
        public const string S_11 = "Speech/S_11";

        /// <remarks>From Speech/S_12</remarks>
        public const string S_12 = "Speech/S_12";

        /// <remarks>From Speech/S_13</remarks>
        public const string S_13 = "Speech/S_13";

        /// <remarks>From Speech/S_14</remarks>
        public const string S_14 = "Speech/S_14";

        /// <remarks>From Speech/S_15</remarks>
        public const string S_15 = "Speech/S_15";

        /// <remarks>From Speech/S_16</remarks>
        public const string S_16 = "Speech/S_16";

        /// <remarks>From Speech/S_21</remarks>
        public const string S_21 = "Speech/S_21";

        /// <remarks>From Speech/S_22</remarks>
        public const string S_22 = "Speech/S_22";

        /// <remarks>From Speech/S_23</remarks>
        public const string S_23 = "Speech/S_23";

        /// <remarks>From Speech/S_24</remarks>
        public const string S_24 = "Speech/S_24";

        /// <remarks>From Speech/S_25</remarks>
        public const string S_25 = "Speech/S_25";

        /// <remarks>From Speech/S_26</remarks>
        public const string S_26 = "Speech/S_26";

        /// <remarks>From Speech/S_31</remarks>
        public const string S_31 = "Speech/S_31";

        /// <remarks>From Speech/S_32</remarks>
        public const string S_32 = "Speech/S_32";

        /// <remarks>From Speech/S_33</remarks>
        public const string S_33 = "Speech/S_33";

        /// <remarks>From Speech/S_34</remarks>
        public const string S_34 = "Speech/S_34";

        /// <remarks>From Speech/S_35</remarks>
        public const string S_35 = "Speech/S_35";

        /// <remarks>From Speech/S_36</remarks>
        public const string S_36 = "Speech/S_36";

        /// <remarks>From Speech/S_37</remarks>
        public const string S_37 = "Speech/S_37";

        /// <remarks>From Speech/S_51</remarks>
        public const string S_51 = "Speech/S_51";

        /// <remarks>From Speech/S_61</remarks>
        public const string S_61 = "Speech/S_61";

        /// <remarks>From Speech/S_62</remarks>
        public const string S_62 = "Speech/S_62";

        /// <remarks>From Speech/S_63</remarks>
        public const string S_63 = "Speech/S_63";

        /// <remarks>From Speech/S_64</remarks>
        public const string S_64 = "Speech/S_64";

        /// <remarks>From Speech/S_65</remarks>
        public const string S_65 = "Speech/S_65";

        /// <remarks>From Speech/S_66</remarks>
        public const string S_66 = "Speech/S_66";

        /// <remarks>From Speech/S_71</remarks>
        public const string S_71 = "Speech/S_71";

        /// <remarks>From Speech/S_72</remarks>
        public const string S_72 = "Speech/S_72";

        /// <remarks>From Speech/S_73</remarks>
        public const string S_73 = "Speech/S_73";

        /// <remarks>From Speech/S_74</remarks>
        public const string S_74 = "Speech/S_74";

        /// <remarks>From Speech/S_75</remarks>
        public const string S_75 = "Speech/S_75";

        /// <remarks>From Speech/S_76</remarks>
        public const string S_76 = "Speech/S_76";

        /// <remarks>From Speech/S_81</remarks>
        public const string S_81 = "Speech/S_81";

        /// <remarks>From Speech/S_82</remarks>
        public const string S_82 = "Speech/S_82";

        /// <remarks>From Speech/S_83</remarks>
        public const string S_83 = "Speech/S_83";

        /// <remarks>From Speech/S_84</remarks>
        public const string S_84 = "Speech/S_84";

        /// <remarks>From Speech/S_85</remarks>
        public const string S_85 = "Speech/S_85";

        /// <remarks>From Speech/S_86</remarks>
        public const string S_86 = "Speech/S_86";

        /// <remarks>From Speech/S_B06</remarks>
        public const string S_B06 = "Speech/S_B06";

        /// <remarks>From Speech/S_N01</remarks>
        public const string S_N01 = "Speech/S_N01";

        /// <remarks>From Textures/Bayer_matrix</remarks>
        public const string BAYER_MATRIX = "Textures/Bayer_matrix";

        /// <remarks>From Textures/BtnDoubleShot</remarks>
        public const string BTN_DOUBLE_SHOT = "Textures/BtnDoubleShot";

        /// <remarks>From Textures/BtnMagnet</remarks>
        public const string BTN_MAGNET = "Textures/BtnMagnet";

        /// <remarks>From Textures/BtnMainCannon</remarks>
        public const string BTN_MAIN_CANNON = "Textures/BtnMainCannon";

        /// <remarks>From Textures/BtnMissile</remarks>
        public const string BTN_MISSILE = "Textures/BtnMissile";

        /// <remarks>From Textures/BtnShield</remarks>
        public const string BTN_SHIELD = "Textures/BtnShield";

        /// <remarks>From Textures/cards_revers_gloss</remarks>
        public const string CARDS_REVERS_GLOSS = "Textures/cards_revers_gloss";

        /// <remarks>From Textures/cards_revers_time</remarks>
        public const string CARDS_REVERS_TIME = "Textures/cards_revers_time";

        /// <remarks>From Textures/Card_normal</remarks>
        public const string CARD_NORMAL = "Textures/Card_normal";

        /// <remarks>From Textures/GUI_button_frame</remarks>
        public const string GUI_BUTTON_FRAME = "Textures/GUI_button_frame";

        /// <remarks>From Textures/HexaCoin</remarks>
        public const string HEXA_COIN = "Textures/HexaCoin";

        /// <remarks>From Textures/menu_button_M_copilots</remarks>
        public const string MENU_BUTTON_M_COPILOTS = "Textures/menu_button_M_copilots";

        /// <remarks>From Textures/menu_copilots_avatar_01</remarks>
        public const string MENU_COPILOTS_AVATAR_01 = "Textures/menu_copilots_avatar_01";

        /// <remarks>From Textures/menu_copilots_avatar_02</remarks>
        public const string MENU_COPILOTS_AVATAR_02 = "Textures/menu_copilots_avatar_02";

        /// <remarks>From Textures/menu_copilots_avatar_03</remarks>
        public const string MENU_COPILOTS_AVATAR_03 = "Textures/menu_copilots_avatar_03";

        /// <remarks>From Textures/menu_copilots_avatar_04</remarks>
        public const string MENU_COPILOTS_AVATAR_04 = "Textures/menu_copilots_avatar_04";

        /// <remarks>From Textures/menu_copilots_avatar_05</remarks>
        public const string MENU_COPILOTS_AVATAR_05 = "Textures/menu_copilots_avatar_05";

        /// <remarks>From Textures/menu_copilots_avatar_06</remarks>
        public const string MENU_COPILOTS_AVATAR_06 = "Textures/menu_copilots_avatar_06";

        /// <remarks>From Textures/menu_copilots_avatar_07</remarks>
        public const string MENU_COPILOTS_AVATAR_07 = "Textures/menu_copilots_avatar_07";

        /// <remarks>From Textures/menu_copilots_avatar_08</remarks>
        public const string MENU_COPILOTS_AVATAR_08 = "Textures/menu_copilots_avatar_08";

        /// <remarks>From Textures/menu_copilots_avatar_09</remarks>
        public const string MENU_COPILOTS_AVATAR_09 = "Textures/menu_copilots_avatar_09";

        /// <remarks>From Textures/menu_info_dshot_missile</remarks>
        public const string MENU_INFO_DSHOT_MISSILE = "Textures/menu_info_dshot_missile";

        /// <remarks>From Textures/menu_info_energy_shield</remarks>
        public const string MENU_INFO_ENERGY_SHIELD = "Textures/menu_info_energy_shield";

        /// <remarks>From Textures/menu_info_laser</remarks>
        public const string MENU_INFO_LASER = "Textures/menu_info_laser";

        /// <remarks>From Textures/menu_info_magnet</remarks>
        public const string MENU_INFO_MAGNET = "Textures/menu_info_magnet";

        /// <remarks>From Textures/menu_info_megabomb</remarks>
        public const string MENU_INFO_MEGABOMB = "Textures/menu_info_megabomb";

        /// <remarks>From Textures/shop_ship_main</remarks>
        public const string SHOP_SHIP_MAIN = "Textures/shop_ship_main";

        /// <remarks>From Textures/shop_ship_upgrades_01</remarks>
        public const string SHOP_SHIP_UPGRADES_01 = "Textures/shop_ship_upgrades_01";

        /// <remarks>From Textures/shop_ship_upgrades_02</remarks>
        public const string SHOP_SHIP_UPGRADES_02 = "Textures/shop_ship_upgrades_02";

        /// <remarks>From Textures/shop_ship_upgrades_03</remarks>
        public const string SHOP_SHIP_UPGRADES_03 = "Textures/shop_ship_upgrades_03";

        /// <remarks>From unity_builtin_extra/Normal-VertexLit</remarks>
        public const string NORMAL_VERTEX_LIT = "unity_builtin_extra/Normal-VertexLit";

        /// <remarks>From Base</remarks>
        public const string BASE = "Base";

        /// <remarks>From Base3d</remarks>
        public const string BASE3D = "Base3d";

        /// <remarks>From BaseLinear</remarks>
        public const string BASE_LINEAR = "BaseLinear";

        /// <remarks>From BaseLinear3d</remarks>
        public const string BASE_LINEAR3D = "BaseLinear3d";

        /// <remarks>From Blend</remarks>
        public const string BLEND = "Blend";

        /// <remarks>From Blend3d</remarks>
        public const string BLEND3D = "Blend3d";

        /// <remarks>From BlendCache</remarks>
        public const string BLEND_CACHE = "BlendCache";

        /// <remarks>From BlendLinear</remarks>
        public const string BLEND_LINEAR = "BlendLinear";

        /// <remarks>From BlendLinear3d</remarks>
        public const string BLEND_LINEAR3D = "BlendLinear3d";

        /// <remarks>From BlendMask</remarks>
        public const string BLEND_MASK = "BlendMask";

        /// <remarks>From BlendMask3d</remarks>
        public const string BLEND_MASK3D = "BlendMask3d";

        /// <remarks>From BlendMaskLinear</remarks>
        public const string BLEND_MASK_LINEAR = "BlendMaskLinear";

        /// <remarks>From BlendMaskLinear3d</remarks>
        public const string BLEND_MASK_LINEAR3D = "BlendMaskLinear3d";

        /// <remarks>From Common</remarks>
        public const string COMMON = "Common";

        /// <remarks>From Common3d</remarks>
        public const string COMMON3D = "Common3d";

        /// <remarks>From Mask</remarks>
        public const string MASK = "Mask";

        /// <remarks>From Mask3d</remarks>
        public const string MASK3D = "Mask3d";

        /// <remarks>From MaskLinear</remarks>
        public const string MASK_LINEAR = "MaskLinear";

        /// <remarks>From MaskLinear3d</remarks>
        public const string MASK_LINEAR3D = "MaskLinear3d";

        /// <remarks>From volume-icon</remarks>
        public const string VOLUME_ICON = "volume-icon";

        /// <remarks>From keys</remarks>
        public const string KEYS = "keys";

        /// <remarks>From Google2u/ComponentBase</remarks>
        public const string COMPONENT_BASE = "Google2u/ComponentBase";
    }
}
