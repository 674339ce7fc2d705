/*
 * Keeps the player's persistent state: audio toggles as separate PlayerPrefs integers, and
 * everything else in one GameSaveData object stored as JSON under a single ObscuredPrefs key. Init
 * loads that object once. The data members then read or change it in memory, and almost every
 * change is written back at once through SaveGameData. Init has to run first, because those
 * members dereference saveData, which only LoadGameData assigns.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DataManager : SingletonMono<DataManager>
{

    #region Variables

    /// <summary>
    /// Set only by LoadGameData when no usable save exists, so callers can detect a brand-new
    /// install after Init.
    /// </summary>
    public bool firstLaunch = false;
    public GameSaveData saveData;

    #endregion

    public bool isMusicOn
    {
        get
        {
            return PlayerPrefs.GetInt("MusicOn", 1) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt("MusicOn", value ? 1 : 0);
        }
    }
    public bool isSoundOn
    {
        get
        {
            return PlayerPrefs.GetInt("SoundOn", 1) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt("SoundOn", value ? 1 : 0);
        }
    }

    //######## DATA ########
    #region DATA

    public int zeni
    {
        get
        {
            return saveData.zeni;
        }
    }
    public int diamond
    {
        get
        {
            return saveData.diamond;
        }
    }
    public bool IsUnlockCharacter(string name)
    {
        return saveData.unlockCharacter.Contains(name);
    }
    /// <summary>
    /// True when no purchase record exists, or when none of the ShopManager.AGamePack identifiers
    /// has a count above zero; a single pack bought once ends the bonus.
    /// </summary>
    public bool hasFirstPurchaseBonus
    {
        get
        {
            var cash = saveData.iapPurchased;
            if (cash == null)
                return true;

            for (int i = 0; i < ShopManager.AGamePack.Length; ++i)
            {
                if (cash.ContainsKey(ShopManager.AGamePack[i]) && cash[ShopManager.AGamePack[i]] > 0)
                    return false;
            }

            return true;
        }
    }
    #endregion

    #region INIT

    /// <summary>
    /// Loads the save synchronously and then invokes the callback, so anything run from the
    /// callback can rely on saveData being set.
    /// </summary>
    public void Init(Action _callback)
    {
        LoadGameData();
        if (_callback != null)
            _callback();
    }

    #endregion

    #region Public Function

    public void CheckResetNewDay()
    {

        // Only the calendar date is compared, and ResetDailyTask then stores the current time in
        // lastLogin, so a second call on the same day does nothing.
        if (saveData.lastLogin.Date != DateTime.Today)
        {
            ResetDailyTask(true);
            // Example: with dailyDiamondRemain at 3, the player gets 25 diamonds, the counter
            // drops to 2 and the dialog reports 2 days.
            if (saveData.dailyDiamondRemain > 0)
            {
                saveData.dailyDiamondRemain -= 1;
                saveData.diamond += 25;

                var bonusDialog = new MessageDialogParams();
                bonusDialog.msg = string.Format("You earned 25 diamond! Bonus remmains {0} days!"
                                             , saveData.dailyDiamondRemain);
                DialogManager.Show(DialogIndex.MessageDialog, bonusDialog);
            }
            SaveGameData();
        }
    }

    public void ResetDailyTask(bool newday = false)
    {
        // Only a real day change clears refreshDailyTaskReward; the other flag, the ad view count,
        // the task dictionary and lastLogin are reset on every call.
        if (newday)
        {
            saveData.refreshDailyTaskReward = false;
        }
        saveData.doubleDailyTaskReward = false;
        saveData.rewardVideoView = 0;
        saveData.dailyTask = new Dictionary<int, DailyTaskData>();
        saveData.lastLogin = DateTimeHelper.GetTimeNow();
    }

    public void SaveGameData()
    {
        string json = JsonConvert.SerializeObject(saveData);
        // Writes only when the JSON is longer than 10 characters, the same threshold LoadGameData
        // uses to decide that a save exists.
        if (json != null && json.Length > 10)
        {
            ObscuredPrefs.SetString("SAVE_GAME_DATA", json);
            ObscuredPrefs.Save();
        }
    }

    public void SpendZeni(int zeni)
    {
        saveData.zeni -= zeni;
        SaveGameData();
    }

    public void SpendDiamond(int diamond)
    {
        saveData.diamond -= diamond;
        SaveGameData();
    }
    public void AddDiamond(int diamond)
    {
        saveData.diamond += diamond;
        SaveGameData();
    }

    public void UnlockNewCharacter(CurrencyType type, int price, string name)
    {
        // Only DIAMOND and ZENI prices are deducted; any other currency type unlocks the character
        // without charging here.
        if (type == CurrencyType.DIAMOND)
            saveData.diamond -= price;
        else if (type == CurrencyType.ZENI)
            saveData.zeni -= price;

        saveData.UnlockNewCharacter(name);
        SaveGameData();
    }
    #endregion

    #region DailyMission

    public DailyTaskData GetDailyMission(int taskID)
    {
        // Reading a missing task creates and stores a default entry but does not save it; the
        // entry is persisted by the next save.
        if (!saveData.dailyTask.ContainsKey(taskID))
        {
            saveData.dailyTask.Add(taskID, new DailyTaskData());
        }
        return saveData.dailyTask[taskID];
    }

    public void UnlockAds()
    {
        saveData.isUnlockAds = true;
        SaveGameData();
    }

    public void LockAds()
    {
        saveData.isUnlockAds = false;
        SaveGameData();
    }

    public void UpdateDailyMission(int taskID, int amount)
    {
        if (saveData.dailyTask.ContainsKey(taskID))
        {
            saveData.dailyTask[taskID].number += amount;
        }
        else
        {
            DailyTaskData task = new DailyTaskData();
            task.number = amount;
            saveData.dailyTask.Add(taskID, task);
        }
        SaveGameData();
    }
    public void ClaimedDailyMission(int taskID)
    {
        if (saveData.dailyTask.ContainsKey(taskID))
        {
            saveData.dailyTask[taskID].isClaimed = true;
        }
        else
        {
            DailyTaskData task = new DailyTaskData();
            task.isClaimed = true;
            saveData.dailyTask.Add(taskID, task);
        }
        SaveGameData();
    }
    #endregion

    public void UpdateLoginReward(int day)
    {
        saveData.dayLogin = day;
        SaveGameData();
    }

    #region Private Function
    private void LoadGameData()
    {
        string encoded = ObscuredPrefs.GetString("SAVE_GAME_DATA", string.Empty);
        if (encoded != null && encoded.Length > 10)
        {
            var setting = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None
            };
            saveData = JsonConvert.DeserializeObject<GameSaveData>(encoded, setting);
            // A zero total is rebuilt as friezaAdsWatched plus futureAdsWatched, so 3 and 2 give
            // 5; a non-zero total is kept as loaded.
            if (saveData.totalAdsWatched == 0)
            {
                saveData.totalAdsWatched = saveData.friezaAdsWatched + saveData.futureAdsWatched;
            }
        }
        else
        {
            // No usable save: a fresh GameSaveData is initialised in memory only, and it is
            // written on the first later save.
            saveData = new GameSaveData();
            saveData.InitData();
            firstLaunch = true;
        }
    }
    #endregion

    /// <summary>
    /// Each view raises the daily count and the lifetime total, then unlocks every ADS-priced
    /// fighter whose unlock_price the total has reached. Reaching 5 unlocks fighters priced 3 and 5
    /// together, with only one dialog.
    /// </summary>
    public void ViewRewaredAds()
    {
        saveData.rewardVideoView++;
        saveData.totalAdsWatched++;

        bool isViewDialog = false;
        foreach (var item in ConfigDataManager.configFighter.records)
        {
            if (item.price_type == CurrencyType.ADS && !IsUnlockCharacter(item.name))
            {
                if (item.unlock_price <= saveData.totalAdsWatched)
                {
                    saveData.UnlockNewCharacter(item.name);
                    if (!isViewDialog)
                    {

                        var unlockDialog = new MessageDialogParams();
                        unlockDialog.msg = "You have unlocked a new warrior through view Ads!!";
                        DialogManager.Show(DialogIndex.MessageDialog, unlockDialog);

                    }
                    isViewDialog = true;
                }
            }
        }
        SaveGameData();
    }

    public void AddZeni(int zeni)
    {
        saveData.zeni += zeni;
        SaveGameData();
    }
}
