/*
 * Shared settings read by the other classes: colours, storage key names, run speeds, timings and
 * tuning values. Most members are static fields rather than constants, so code can change them at
 * runtime, and every reader then sees the new value. GameResetter reads the run speeds and the
 * diamond and stage keys. MenuMain reads the tutorial and games-played keys and the in-game music
 * volume.
 */
using UnityEngine;

public class Defs
{
    public const string kGameConfigurationPrefab        = "";
    public const string kGameEngineAnalyticsPrefab      = "";
    public const string kGameEngineInAppPurchasePrefab  = "";
    public const float kGameEngineFocusDefaultFlashMin = 0.3f;
    public const float kGameEngineFocusDefaultFlashSpeed = 6.0f;
    public const float kGameEngineFocusDefaultFlashMultiplier = 0.3f;
    
    public static Color colorGreen = new Color(0.67f, 0.74f, 0.38f);
    public static Color colorYellow = new Color(0.98f, 0.57f, 0.21f);
    public static Color colorGray = new Color(0.42f, 0.42f, 0.42f);
    public static Color colorRed = new Color(1.0f, 0.0f, 0.0f);
    public static Color colorRedLight = new Color(0.50f, 0.16f, 0.16f);
    public static Color colorBlue = new Color(0.12f, 0.16f, 0.18f, 0.84f); 
    public static Color kGameEngineFocusDefaultColorNormal = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public static Color kGameEngineFocusDefaultColorFocus = Color.red;

    public static string leaderboard = "LEADERBOARD_ID";
    public static string achievementCompleted = "ACHIEVEMENT_ID";

    /// <summary>
    /// GameResetter.Reset sets gameSpeed to this value, and IncreaseScore then adds to it for each
    /// point. After 10 points the speed is 4.25 + 10 × 0.15 = 5.75. From point 100 on it stays at
    /// 8.975.
    /// </summary>
    public static float START_RUN_SPEED = 4.25f;
    /// <summary>
    /// ResetForTutorial applies this after Reset, so it replaces START_RUN_SPEED for tutorial runs.
    /// </summary>
    public static float TUTORIAL_RUN_SPEED = 3.15f;
   
    public static float TITLE_SCROLL_SPEED = 10.5f;
    public static float RESIZE_FACTOR = 1.67f;

    public static int NO_INDEX = -1;
    public static float UNDEFINED_POS_X = -10000;
    public static float TIME_BEFORE_SUMMARY = 0.5f;
    public static float TIME_BEFORE_SUMMARY_FINISH = 1.5f;

    /// <summary>
    /// These names are the keys for values kept in storage. If a name changes, values already saved
    /// under the old name are no longer read, and the game falls back to the getter's default.
    /// </summary>
    public static string keyNeedTutorial = "NeedTutorial";
    public static string keyGamesPlayed = "GamesPlayed";
    public static string keyBestScore = "BestScore";
    public static string keyCharacterIndex = "CharacterIndex";
    public static string keyCharacterUnlocked = "Unlocked";
    public static string keyDiamonds = "Diamonds";
    public static string keyStage = "Stage";
    public static string keyColor = "ColorIndex";
    public static string keyVideosWatched = "Vid";


    public static bool ALTERNATE_MODE = true;
    public static float SCORE_DIVIDER = 0.35f;
    public static int SCORE_TO_DISABLE_TUTORIAL = 50;
    public static int STAGE_TO_DISABLE_TUTORIAL = 3;
    public static float GOAL_DISTANCE_TO_LAST_BOX = 4.0f;
    public static float DIFFICULTY_INCREASE_FACTOR = 0.575f;
    public static float SCALE_DIAMOND = 5.0f;
    public static float TIME_SHOW_STAGE_INFO = 1.5f;
    public static float BODY_MASS_WALL = 2.0f;
    public static int STAGE_COLOR_CHANGE_EACH = 5;
    /// <summary>
    /// MenuMain sets this volume when a game starts. MenuMain.OnMenuShow puts the volume back to
    /// 1.0.
    /// </summary>
    public static float BACKGROUND_MUSIC_VOLUME = 0.1f;

    public static int START_STRAIGTH_LEN = 8;
    public static int MAX_TURNS = 100;
}
