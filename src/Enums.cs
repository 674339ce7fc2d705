/// <summary>
/// Index values for views, dialogs, modes, currencies, sounds, fighter states and hits. Several
/// members are aliases that share a value with an earlier one. The music and menu sound names
/// double as resource file names.
/// </summary>
public enum ViewIndex
{
    EmptyView,
    MenuView,
    /// <summary>
    /// Same value as MenuView (1); ToString on that value may give either name, so the text form of
    /// this view cannot be relied on.
    /// </summary>
    MainMenuView = MenuView,
    ArcadeView,
    VersusView,
    PrepareFightView,
    SettingView,
    CreditView,
    PauseView,
    HelpView,
    SelectModeView,
    ShopView,
    RewardView,
    IAPShopView,
    TutorialView,
    CasinoView,
    UnlockFighterView
}

public enum DialogIndex
{
    None,
    MessageDialog,
    ExitGameDialog,
    DailyLoginDialog,
    BuyZeniDialog,
    MessageWithOptionDialog,
    BuyDiamondDialog,
    BuyStarterPackDialog,
    BuyComboPack1Dialog,
    BuyComboPack2Dialog,
    YesNoDialog,
    BoosterDialog,
    AchievementDialog,
    BuyPoorComboPack1Dialog,
    BuyPoorComboPack2Dialog
}

/// <summary>
/// Four modes, 0..3: a game mode record's id is difficulty * 4 + mode, and the mode buttons are
/// indexed by it.
/// </summary>
public enum GameMode
{
    ARCADE,
    VERSUS,
    /// <summary>
    /// With the mode id rule, HARD (2) and SURVIVAL (2) give id 2 * 4 + 2 = 10.
    /// </summary>
    SURVIVAL,
    TRANING,
    /// <summary>
    /// Both aliases equal ARCADE (0), so any check for them is also a check for ARCADE.
    /// </summary>
    ADVENTURE = ARCADE,
    OFFLINE = ARCADE
}

public enum GameDifficult
{
    EASY,
    MEDIUM,
    HARD
}

public enum CurrencyType
{
    ZENI,
    DIAMOND,
    ADS,
    DIRECT_ADS,
    /// <summary>
    /// ZENIE and COIN are both 0, the same value as ZENI.
    /// </summary>
    ZENIE = ZENI,
    COIN = ZENI
}

/// <summary>
/// Indexes CasinoView.RewardImageSprites.
/// </summary>
public enum CasinoRewardType
{
    ZENIE,
    DIAMOND,
    FIGHTER
}

public enum MusicIndex
{
    /// <summary>
    /// Scenes.Build loads each clip from "Music/" plus the member name, so renaming a member
    /// changes which file is loaded.
    /// </summary>
    MAIN,
    ARCADE,
    PREPARE,
    VERUS
}

public enum MenuSoundIndex
{
    /// <summary>
    /// Loaded from "Sound/" plus the member name, as with MusicIndex.
    /// </summary>
    CLICK,
    CHOOSE,
    BACK
}

public enum SoundIndex
{
    HIT_3,
    JUMP,
    TELEPORT,
    COUNTER,
    TRANSFORM,
    GROUND_SMASH,
    KI_CHARGE_START,
    KI_CHARGE_LOOP,
    NORMAL_SKILL,
    FINAL_SKILL_CHARGE,
    FINAL_SKILL_LAUNCH,
    COUNTER_KO,
    GALICK_GUN,
    GALICK_GUN_SUPERPOWER_ANTICIPATE,
    HIT_GROUND,
    MAGIC_BEAM,
    MK_ENERGY,
    WOW,
    chargeUltimateMove,
    fireNormalProjectile,
    fireUltimateMove,
    hitDie
}

public enum StateID
{
    NullStateID,
    IdleStateID,
    MoveStateID,
    AtkComboStateID,
    DashStateID,
    BlockStateID,
    CounterStateID,
    ChargeEnergyStateID,
    NormalMoveStateID,
    SuperMoveStateID,
    UltimateMoveStateID,
    HitNormalStateID,
    HitHardStateID
}

public enum HitDataIndexName
{
    ATK_COMBO_1,
    ATK_COMBO_2,
    ATK_COMBO_3,
    ATK_COMBO_4,
    DASH_ATK,
    SUPER_ATK_1,
    SUPER_ATK_PUSH,
    COUNTER,
    COUNTER_ATK,
    NORMAL_MOVE,
    ULTIMATE_MOVE_0,
    ULTIMATE_MOVE_1,
    ULTIMATE_MOVE_LOSE,
    SkillUltimate_NoHackExploitHit,
    baseProject
}

public enum HitType
{
    Normal,
    Hard,
    Broken
}

public enum HitDirection
{
    None,
    Horizontal,
    Vertical
}

public enum TaskIndex
{
    None,
    WantToAtk,
    WantToStrongAtk,
    WantToCounter,
    WantToChargeEnergy,
    WantToTransform,
    WantToNormalMove,
    WantToUltimateMove
}

public enum FormCondition
{
    System
}
