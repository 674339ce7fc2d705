/*
 * Holds one player's progress and settings in private fields: currencies, login data, ad-view
 * counters, unlocked characters, daily tasks, purchase counts, boosts and difficulty. Most fields
 * can be reached both through a property and through Read/Write methods that use the same backing
 * field, so a change made one way is seen the other way. InitData and ResetPlayerData set the same
 * defaults and seed the unlock list from the fighter config records. The unlock list starts null,
 * so one of these methods, or an assignment, must run before any character is added.
 */
using System;
using System.Collections.Generic;

public class PlayerProfile
{
    /// <summary>
    /// Only this field's own accessors read or write it within this class.
    /// </summary>
    int _codeVersion = 0;

    int _zeni = 0;

    int _dayLogin = 0;

    int _diamond = 0;
    int _totalAdsWatched = 0;
    int _blueVegetaAdsWatched = 0;
    int _friezaAdsWatched = 0;
    int _futureAdsWatched = 0;
    int _rewardVideoView = 0;
    int _lastHeroChoose = 0;
    /// <summary>
    /// Starts as DateTime.MinValue until one of the reset methods or a setter assigns it.
    /// </summary>
    DateTime _lastFreeCasino;
    /// <summary>
    /// Neither reset method sets this, so it stays DateTime.MinValue until it is assigned.
    /// </summary>
    DateTime _lastLogin;
    /// <summary>
    /// Holds unlocked fighter keys shaped id_formType_type. It is null until InitData,
    /// ResetPlayerData or a setter assigns it, and duplicate keys are not filtered out.
    /// </summary>
    List<string> _unlockCharacter;
    bool _isUnlockAds = false;
    bool _doubleDailyTaskReward = false;
    bool _refreshDailyTaskReward = false;
    bool _buffgold = false;
    int _boostKi = 0;
    int _boostPower = 0;
    int _boostHp = 0;

    int _dailyDiamondRemain = 0;

    /// <summary>
    /// Both dictionaries stay null unless they are assigned through a property or Write method,
    /// because neither reset method creates them.
    /// </summary>
    Dictionary<int, DailyTaskData> _dailyTask;
    Dictionary<string, int> _iapPurchased;

    /// <summary>
    /// Holds the enum's default value until it is assigned, and neither reset method touches it.
    /// </summary>
    GameDifficult _gameDifficult;
    DateTime _starterPackTime;       // thời gian kích hoạt start pack

    public int codeVersion
    {
        get { return _codeVersion; }
        set { _codeVersion = value; }
    }

    public int zeni
    {
        get { return _zeni; }
        set { _zeni = value; }
    }

    public int dayLogin
    {
        get { return _dayLogin; }
        set { _dayLogin = value; }
    }

    public int diamond
    {
        get { return _diamond; }
        set { _diamond = value; }
    }

    public int totalAdsWatched
    {
        get { return _totalAdsWatched; }
        set { _totalAdsWatched = value; }
    }

    public int blueVegetaAdsWatched
    {
        get { return _blueVegetaAdsWatched; }
        set { _blueVegetaAdsWatched = value; }
    }

    public int friezaAdsWatched
    {
        get { return _friezaAdsWatched; }
        set { _friezaAdsWatched = value; }
    }

    public int futureAdsWatched
    {
        get { return _futureAdsWatched; }
        set { _futureAdsWatched = value; }
    }

    public int rewardVideoView
    {
        get { return _rewardVideoView; }
        set { _rewardVideoView = value; }
    }

    public int lastHeroChoose
    {
        get { return _lastHeroChoose; }
        set { _lastHeroChoose = value; }
    }

    public DateTime lastFreeCasino
    {
        get { return _lastFreeCasino; }
        set { _lastFreeCasino = value; }
    }

    public DateTime lastLogin
    {
        get { return _lastLogin; }
        set { _lastLogin = value; }
    }

    /// <summary>
    /// Returns the list itself, not a copy, so a caller that adds to it changes the profile
    /// directly.
    /// </summary>
    public List<string> unlockCharacter
    {
        get { return _unlockCharacter; }
        set { _unlockCharacter = value; }
    }

    public bool isUnlockAds
    {
        get { return _isUnlockAds; }
        set { _isUnlockAds = value; }
    }

    public bool doubleDailyTaskReward
    {
        get { return _doubleDailyTaskReward; }
        set { _doubleDailyTaskReward = value; }
    }

    public bool refreshDailyTaskReward
    {
        get { return _refreshDailyTaskReward; }
        set { _refreshDailyTaskReward = value; }
    }

    public int dailyDiamondRemain
    {
        get { return _dailyDiamondRemain; }
        set { _dailyDiamondRemain = value; }
    }

    /// <summary>
    /// Gives out the live dictionary reference, so callers' edits change the profile directly.
    /// </summary>
    public Dictionary<int, DailyTaskData> dailyTask
    {
        get { return _dailyTask; }
        set { _dailyTask = value; }
    }

    public Dictionary<string, int> iapPurchased
    {
        get { return _iapPurchased; }
        set { _iapPurchased = value; }
    }

    public bool buffgold
    {
        get { return _buffgold; }
        set { _buffgold = value; }
    }

    public int boostKi
    {
        get { return _boostKi; }
        set { _boostKi = value; }
    }

    public int boostPower
    {
        get { return _boostPower; }
        set { _boostPower = value; }
    }

    public int boostHp
    {
        get { return _boostHp; }
        set { _boostHp = value; }
    }

    public DateTime starterPackTime
    {
        get { return _starterPackTime; }
        set { _starterPackTime = value; }
    }

    public GameDifficult gameDifficult
    {
        get { return _gameDifficult; }
        set { _gameDifficult = value; }
    }

    /// <summary>
    /// Sets currencies, login count, reward views and hero choice to zero and rebuilds the unlock
    /// list. Ad counters, flags, boosts, daily tasks, purchases, last login and difficulty keep
    /// their current values.
    /// </summary>
    public void InitData()
    {
        // init user data
        _dayLogin = 0;
        _diamond = 0;
        _zeni = 0;
        _rewardVideoView = 0;
        _lastHeroChoose = 0;
        // Set to one year before now, not to DateTime.MinValue.
        _lastFreeCasino = DateTime.Now.AddYears(-1);
        _starterPackTime = DateTime.Now;
        // A new list replaces the old one, so earlier unlocks are dropped rather than merged.
        _unlockCharacter = new List<string>();
        // ConfigDataManager.configFighter must already hold loaded records when this runs.
        foreach (var item in ConfigDataManager.configFighter.records)
        {
            // Only fighters whose unlock condition is FormCondition.System start out unlocked.
            if (item.unlockCondition.conditionType == FormCondition.System)
            {
                // For example, a record with id 3 gives a key that starts "3_", followed by the
                // formType text, an underscore and the type text.
                string unlockKey = item.id.ToString() + "_" + item.formType.ToString() + "_" + item.type.ToString();
                _unlockCharacter.Add(unlockKey);
            }
        }
    }

    /// <summary>
    /// Appends without checking for an existing entry, so the same key can appear twice. If the
    /// list was never set, this throws NullReferenceException.
    /// </summary>
    public void UnlockNewCharacter(string name)
    {
        _unlockCharacter.Add(name);
    }

    /// <summary>
    /// Runs the same steps as InitData, field for field.
    /// </summary>
    public void ResetPlayerData()
    {
        // init user data
        _dayLogin = 0;
        _diamond = 0;
        _zeni = 0;
        _rewardVideoView = 0;
        _lastHeroChoose = 0;
        _lastFreeCasino = DateTime.Now.AddYears(-1);
        _starterPackTime = DateTime.Now;
        _unlockCharacter = new List<string>();
        foreach (var item in ConfigDataManager.configFighter.records)
        {
            if (item.unlockCondition.conditionType == FormCondition.System)
            {
                string unlockKey = item.id.ToString() + "_" + item.formType.ToString() + "_" + item.type.ToString();
                _unlockCharacter.Add(unlockKey);
            }
        }
    }

    /// <summary>
    /// Behaves the same as UnlockNewCharacter.
    /// </summary>
    public void AddUnlockedCharacter(string name)
    {
        _unlockCharacter.Add(name);
    }

    /// <summary>
    /// The method pairs below read or write the same fields as the properties above. Several fields
    /// have more than one alias; for example, ReadZeni and ReadZeniCount both return _zeni.
    /// </summary>
    public int ReadCodeVersion() { return _codeVersion; }
    public void WriteCodeVersion(int value) { _codeVersion = value; }

    public int ReadZeni() { return _zeni; }
    public int ReadZeniCount() { return _zeni; }
    public void WriteZeni(int value) { _zeni = value; }

    public int ReadDayLoginValue() { return _dayLogin; }
    public void WriteDayLogin(int value) { _dayLogin = value; }
    public void WriteDayLoginCount(int value) { _dayLogin = value; }

    public int ReadDiamond() { return _diamond; }
    public void WriteDiamond(int value) { _diamond = value; }

    public int ReadTotalAdsWatched() { return _totalAdsWatched; }
    public int ReadTotalAds() { return _totalAdsWatched; }
    public void WriteTotalAdsWatched(int value) { _totalAdsWatched = value; }

    public int ReadBlueVegetaAdsWatched() { return _blueVegetaAdsWatched; }
    public void WriteBlueVegetaAdsWatched(int value) { _blueVegetaAdsWatched = value; }

    public int ReadFriezaAdsWatched() { return _friezaAdsWatched; }
    public void WriteFriezaAdsWatched(int value) { _friezaAdsWatched = value; }

    public int ReadFutureAdsWatched() { return _futureAdsWatched; }
    public void WriteFutureAdsWatched(int value) { _futureAdsWatched = value; }
    public void WriteBoostPowerValue(int value) { _futureAdsWatched = value; }

    public int ReadRewardVideoView() { return _rewardVideoView; }
    public int ReadRewardVideoViews() { return _rewardVideoView; }
    public void WriteRewardVideoView(int value) { _rewardVideoView = value; }

    public int ReadLastHeroChoose() { return _lastHeroChoose; }
    public void WriteLastHeroChoose(int value) { _lastHeroChoose = value; }

    public DateTime ReadLastFreeCasino() { return _lastFreeCasino; }
    public void WriteLastFreeCasino(DateTime value) { _lastFreeCasino = value; }

    public DateTime ReadLastLogin() { return _lastLogin; }
    public DateTime ReadLastLoginTime() { return _lastLogin; }
    public void WriteLastLogin(DateTime value) { _lastLogin = value; }
    public void WriteLastLoginTime(DateTime value) { _lastLogin = value; }

    /// <summary>
    /// Hands out and stores the list reference directly, with no copying.
    /// </summary>
    public List<string> ReadUnlockedCharacters() { return _unlockCharacter; }
    public void WriteUnlockedCharacters(List<string> value) { _unlockCharacter = value; }

    public bool ReadUnlockAds() { return _isUnlockAds; }
    public bool ReadUnlockAdsFlag() { return _isUnlockAds; }
    public void WriteUnlockAds(bool value) { _isUnlockAds = value; }

    public bool ReadDoubleDailyTaskReward() { return _doubleDailyTaskReward; }
    public void WriteDoubleDailyTaskReward(bool value) { _doubleDailyTaskReward = value; }

    public bool ReadRefreshDailyTaskReward() { return _refreshDailyTaskReward; }
    public void WriteRefreshDailyTaskReward(bool value) { _refreshDailyTaskReward = value; }

    public int ReadDailyDiamondRemain() { return _dailyDiamondRemain; }
    public int ReadDailyDiamondLeft() { return _dailyDiamondRemain; }
    public int ReadDailyDiamondCount() { return _dailyDiamondRemain; }
    public void WriteDailyDiamondRemain(int value) { _dailyDiamondRemain = value; }

    public Dictionary<int, DailyTaskData> ReadDailyTask() { return _dailyTask; }
    public void WriteDailyTask(Dictionary<int, DailyTaskData> value) { _dailyTask = value; }

    public Dictionary<string, int> ReadIapPurchased() { return _iapPurchased; }
    public void WriteIapPurchased(Dictionary<string, int> value) { _iapPurchased = value; }

    public bool ReadBuffgold() { return _buffgold; }
    public void WriteBuffgoldFlag(bool value) { _buffgold = value; }

    public int ReadBoostKi() { return _boostKi; }
    public void WriteBoostKi(int value) { _boostKi = value; }

    public int ReadBoostPower() { return _boostPower; }
    public void WriteBoostPower(int value) { _boostPower = value; }
    public void ReadFutureAds(int value) { _boostPower = value; }

    /// <summary>
    /// This is the only setter method for _boostHp; reading it goes through the boostHp property.
    /// </summary>
    public void WriteBoostHpValue(int value) { _boostHp = value; }

    public DateTime ReadStarterPackTime() { return _starterPackTime; }
    public DateTime ReadStarterPackDate() { return _starterPackTime; }
    public void WriteStarterPackTime(DateTime value) { _starterPackTime = value; }

    public GameDifficult ReadGameDifficulty() { return _gameDifficult; }
    public void WriteGameDifficulty(GameDifficult value) { _gameDifficult = value; }
    /// <summary>
    /// Does the same as WriteGameDifficulty.
    /// </summary>
    public void ApplyGameDifficulty(GameDifficult value) { _gameDifficult = value; }
}
