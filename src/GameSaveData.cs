/*
 * Holds the player's save state as auto-properties that Newtonsoft.Json serializes. Most
 * properties are stored under their own names; codeVersion, dailyTask and iapPurchased are stored
 * under the short keys "cv", "dt" and "iap". The constructor sets defaults. Newtonsoft runs that
 * constructor and then sets only the keys present in the JSON, so missing keys keep those
 * defaults. InitData builds a fresh profile, using ConfigDataManager.configFighter to choose the
 * starting characters. The Get and Set methods read and write the same properties.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameSaveData
{
    /// <summary>
    /// The JSON key is "cv", not the property name. Renaming the key means older saves no longer
    /// fill this property.
    /// </summary>
    [JsonProperty("cv")]
    public int codeVersion
    {
        get;
        set;
    }

    public bool isUnlockAds
    {
        get;
        set;
    }

    /// <summary>
    /// Not created by the constructor. It is null until InitData runs or the JSON provides it, and
    /// until then the unlock methods throw.
    /// </summary>
    public List<string> unlockCharacter
    {
        get;
        set;
    }

    public int zeni
    {
        get;
        set;
    }

    public int diamond
    {
        get;
        set;
    }

    public DateTime starterPackTime
    {
        get;
        set;
    }

    public bool buffgold
    {
        get;
        set;
    }

    public int dayLogin
    {
        get;
        set;
    }

    public int rewardVideoView
    {
        get;
        set;
    }

    public bool doubleDailyTaskReward
    {
        get;
        set;
    }

    public bool refreshDailyTaskReward
    {
        get;
        set;
    }

    public int dailyDiamondRemain
    {
        get;
        set;
    }

    public int futureAdsWatched
    {
        get;
        set;
    }

    public int friezaAdsWatched
    {
        get;
        set;
    }

    public int blueVegetaAdsWatched
    {
        get;
        set;
    }

    public int totalAdsWatched
    {
        get;
        set;
    }

    public int boostPower
    {
        get;
        set;
    }

    [JsonProperty("dt")]
    public Dictionary<int, DailyTaskData> dailyTask
    {
        get;
        set;
    }

    public int boostHp
    {
        get;
        set;
    }

    public int boostKi
    {
        get;
        set;
    }

    [JsonProperty("iap")]
    public Dictionary<string, int> iapPurchased
    {
        get;
        set;
    }

    public GameDifficult gameDifficult
    {
        get;
        set;
    }

    public int lastHeroChoose
    {
        get;
        set;
    }

    public DateTime lastLogin
    {
        get;
        set;
    }

    public DateTime lastFreeCasino
    {
        get;
        set;
    }

    /// <summary>
    /// Neither unlockCharacter nor the boost and ad counters are set here, so they keep the
    /// language defaults of null and 0.
    /// </summary>
    public GameSaveData()
    {
        dayLogin = 0;
        zeni = 0;
        rewardVideoView = 0;
        // Set to one year before the current local time, so the value lies in the past instead of
        // at DateTime.MinValue.
        lastFreeCasino = DateTime.Now.AddYears(-1);
        gameDifficult = GameDifficult.EASY;
        dailyTask = new Dictionary<int, DailyTaskData>();
        iapPurchased = new Dictionary<string, int>();
        // During construction the property still holds default(DateTime), year 1, so this branch
        // runs and stamps the current local time.
        if (starterPackTime.Year < 2000)
        {
            starterPackTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Resets currency, login counters, the chosen hero, timestamps and the unlocked list. Ad
    /// counters, boosts, flags, difficulty, lastLogin, codeVersion and both dictionaries keep their
    /// values, and ResetData inherits this.
    /// </summary>
    public void InitData()
    {
        dayLogin = 0;
        zeni = 0;
        diamond = 0;
        rewardVideoView = 0;
        lastHeroChoose = 0;
        lastFreeCasino = DateTime.Now.AddYears(-1);
        starterPackTime = DateTime.Now;

        unlockCharacter = new List<string>();
        var records = ConfigDataManager.configFighter.records;
        for (int i = 0; i < records.Count; i++)
        {
            // The two checks are independent rather than else-if. A record with unlock_price 0 and
            // price_type DIAMOND is added twice; a record matching neither is not added.
            if (records[i].unlock_price == 0)
            {
                unlockCharacter.Add(ConfigDataManager.configFighter.records[i].name);
            }
            if (records[i].price_type == CurrencyType.DIAMOND)
            {
                unlockCharacter.Add(ConfigDataManager.configFighter.records[i].name);
            }
        }
    }

    /// <summary>
    /// No duplicate check is made, and AddUnlockedCharacter does the same thing.
    /// </summary>
    public void UnlockNewCharacter(string name)
    {
        unlockCharacter.Add(name);
    }

    public void ResetData()
    {
        InitData();
    }

    public void AddUnlockedCharacter(string name)
    {
        unlockCharacter.Add(name);
    }

    public int GetCodeVersion()
    {
        return codeVersion;
    }

    public void SetCodeVersion(int value)
    {
        codeVersion = value;
    }

    public bool GetIsUnlockAds()
    {
        return isUnlockAds;
    }

    public void SetIsUnlockAds(bool value)
    {
        isUnlockAds = value;
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by the caller change the save data directly.
    /// The dictionary getters behave the same way.
    /// </summary>
    public List<string> GetUnlockCharacterList()
    {
        return unlockCharacter;
    }

    /// <summary>
    /// Stores the given reference as it is. A null value makes the unlock methods throw later.
    /// </summary>
    public void SetUnlockCharacterList(List<string> value)
    {
        unlockCharacter = value;
    }

    public int GetZeni()
    {
        return zeni;
    }

    public void SetZeni(int value)
    {
        zeni = value;
    }

    public int GetDiamond()
    {
        return diamond;
    }

    public void SetDiamond(int value)
    {
        diamond = value;
    }

    public DateTime GetStarterPackTime()
    {
        return starterPackTime;
    }

    public void SetStarterPackTime(DateTime value)
    {
        starterPackTime = value;
    }

    public bool GetBuffgold()
    {
        return buffgold;
    }

    public void SetBuffgold(bool value)
    {
        buffgold = value;
    }

    public int GetDayLogin()
    {
        return dayLogin;
    }

    public void SetDayLogin(int value)
    {
        dayLogin = value;
    }

    public int GetRewardVideoView()
    {
        return rewardVideoView;
    }

    public void SetRewardVideoView(int value)
    {
        rewardVideoView = value;
    }

    public bool GetDoubleDailyTaskReward()
    {
        return doubleDailyTaskReward;
    }

    public void SetDoubleDailyTaskReward(bool value)
    {
        doubleDailyTaskReward = value;
    }

    public bool GetRefreshDailyTaskReward()
    {
        return refreshDailyTaskReward;
    }

    public void SetRefreshDailyTaskReward(bool value)
    {
        refreshDailyTaskReward = value;
    }

    public int GetDailyDiamondRemain()
    {
        return dailyDiamondRemain;
    }

    public void SetDailyDiamondRemain(int value)
    {
        dailyDiamondRemain = value;
    }

    public int GetFutureAdsWatched()
    {
        return futureAdsWatched;
    }

    public void SetFutureAdsWatched(int value)
    {
        futureAdsWatched = value;
    }

    public int GetFriezaAdsWatched()
    {
        return friezaAdsWatched;
    }

    public void SetFriezaAdsWatched(int value)
    {
        friezaAdsWatched = value;
    }

    public int GetBlueVegetaAdsWatched()
    {
        return blueVegetaAdsWatched;
    }

    public void SetBlueVegetaAdsWatched(int value)
    {
        blueVegetaAdsWatched = value;
    }

    public int GetTotalAdsWatched()
    {
        return totalAdsWatched;
    }

    public void SetTotalAdsWatched(int value)
    {
        totalAdsWatched = value;
    }

    public int GetBoostPower()
    {
        return boostPower;
    }

    public void SetBoostPower(int value)
    {
        boostPower = value;
    }

    public Dictionary<int, DailyTaskData> GetDailyTask()
    {
        return dailyTask;
    }

    public void SetDailyTask(Dictionary<int, DailyTaskData> value)
    {
        dailyTask = value;
    }

    public int GetBoostHp()
    {
        return boostHp;
    }

    public void SetBoostHp(int value)
    {
        boostHp = value;
    }

    public int GetBoostKi()
    {
        return boostKi;
    }

    public void SetBoostKi(int value)
    {
        boostKi = value;
    }

    public Dictionary<string, int> GetIapPurchased()
    {
        return iapPurchased;
    }

    public void SetIapPurchased(Dictionary<string, int> value)
    {
        iapPurchased = value;
    }

    public GameDifficult GetGameDifficult()
    {
        return gameDifficult;
    }

    public void SetGameDifficult(GameDifficult value)
    {
        gameDifficult = value;
    }

    public int GetLastHeroChoose()
    {
        return lastHeroChoose;
    }

    public void SetLastHeroChoose(int value)
    {
        lastHeroChoose = value;
    }

    public DateTime GetLastLogin()
    {
        return lastLogin;
    }

    public void SetLastLogin(DateTime value)
    {
        lastLogin = value;
    }

    public DateTime GetLastFreeCasino()
    {
        return lastFreeCasino;
    }

    public void SetLastFreeCasino(DateTime value)
    {
        lastFreeCasino = value;
    }
}
