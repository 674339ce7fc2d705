/*
 * Gathers static scene indices and fixed game-wide constants: effect sizes and scales, counts,
 * resource path templates and time limits.
 */
using UnityEngine;
using DG.Tweening;
public class SceneIndex
{
    /// <summary>
    /// Without an initializer this is 0.
    /// </summary>
    public static int BootScene;
    public static int EmptyScene = 1;
    public static int MainScene = 2;
    public static int Battle = 3;
}
public class GameConfig
{
    public const float BASE_EFFECT_SIZE = 35f;
    public const float RESKIN_CONFIG_BODY_SCALE = 1;
    public const float RESKIN_CONFIG_SPRITE_SCALE = 15f;
    public const int MAX_VIEW_ADS_REWARD = 20;
    public const int SHOW_ADS_MATCH = 1;
    public const int BOOST_BONUS_TIME = 3;
    public const int UNLOCK_NEW_CHAR_NUM = 3;
    public const int MAX_ATK_COMBO = 4;

    public const string EFFECT_POOL_NAME = "InGameEffect";

    /// <summary>
    /// Each path template takes one argument through a {0} placeholder, as used by string.Format;
    /// MENU_AVATAR_PATH and INGAME_AVATAR_PATH hold the same template.
    /// </summary>
    public const string MAP_PATH = "Map/{0}";
    public const string NPC_PREFAB_PATH = "Characters/AI";
    public const string PLAYER_PREFAB_PATH = "Characters/PLAYER";

    public const string FIGHTER_CONFIG_PATH = "CharacterInfo/{0}";
    public const string INTRO_PATH = "UI/Intro/{0}";
    public const string MENU_AVATAR_PATH = "UI/MenuAvatar/{0}";
    public const string INGAME_AVATAR_PATH = "UI/MenuAvatar/{0}";

    public const int CASINO_TIME_COOLDOWN = 10800;
    public const int STARTER_PACK_LIMIT_TIME = 359996400;
    public const int COMBO_PACK_1_LIMIT_TIME = 86400;
    public const int COMBO_PACK_2_LIMIT_TIME = 86400;
}
