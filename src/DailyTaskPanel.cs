/*
 * Drives the sliding daily mission panel, where each row in dailyTaskList is paired by index with
 * a record in ConfigDataManager.configDailyMission and with saved progress from DataManager.
 * CheckDailyTask must run first, since it caches the RectTransform, places the panel, wires the
 * claim buttons once and paints the rows through Init. Claims and the two rewarded-video actions
 * (double rewards, refresh tasks) change saved state and then call Init again so rows and buttons
 * redraw. Open and Close only tween the panel's anchored X position with DOTween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskPanel : MonoBehaviour
{
    /// <summary>
    /// Row i shows config record i, so the config must hold at least as many records as this array
    /// has entries.
    /// </summary>
    public DailyTaskItem[] dailyTaskList;
    public Button BTN_DAILY_TASK_X2;
    public Button BTN_DAILY_TASK_REFRESH;
    /// <summary>
    /// Assigned only in CheckDailyTask; Open and Close use it, so they depend on that call having
    /// happened.
    /// </summary>
    RectTransform m_rectTransform;
    /// <summary>
    /// Guards UpdateEvent so claim listeners are wired once across repeated CheckDailyTask calls.
    /// </summary>
    bool m_Inited;
    /// <summary>
    /// Anchored positions in UI units; CheckDailyTask starts the panel at (m_PosShow, m_PosHide),
    /// that is (210, -255).
    /// </summary>
    float m_PosHide = -255;
    float m_PosShow = 210;
    float m_PosClose = -210;
    float m_TransitionTime = 0.3f;
    /// <summary>
    /// Repaints every row from config and save data, and returns true when at least one unclaimed
    /// task has reached its target.
    /// </summary>
    bool Init()
    {
        bool hasClaimable = false;
        bool isBoosted = DataManager.I.saveData.doubleDailyTaskReward;
        bool isRefreshed = DataManager.I.saveData.refreshDailyTaskReward;
        int totalClaimed = 0;
        int total = dailyTaskList.Length;
        for (int i = 0; i < total; i++)
        {
            var config = ConfigDataManager.configDailyMission.records[i];
            DailyTaskData dailyMission = DataManager.I.GetDailyMission(config.id);
            dailyTaskList[i].OBJ_ZENIE.SetActive(config.reward_type == CurrencyType.ZENIE);
            dailyTaskList[i].OBJ_DIAMOND.SetActive(config.reward_type == CurrencyType.DIAMOND);
            // The shown reward is doubled when the double flag is set, e.g. a reward of 50 is
            // shown as x100.
            dailyTaskList[i].LBL_REWARD.text = string.Format("x{0}", config.reward * (!isBoosted ? 1 : 2));
            if (dailyMission.isClaimed)
            {
                // Claimed tasks show target over target, e.g. a target of 10 shows PROGRESS: 10/10
                // whatever count is stored.
                dailyTaskList[i].LBL_TASK_PROGRESS.text = string.Format("PROGRESS: {0}/{1}", config.target, config.target);
                dailyTaskList[i].LBL_CLAIM.text = "CLAIMED";
                dailyTaskList[i].BTN_CLAIM.interactable = false;
                totalClaimed++;
            }
            else // chua nhan
            {
                if (dailyMission.number >= config.target)
                {
                    // Progress past the target is clamped in the label, e.g. 12 of 10 still shows
                    // 10/10.
                    dailyTaskList[i].LBL_TASK_PROGRESS.text = string.Format("PROGRESS: {0}/{1}", config.target, config.target);
                    dailyTaskList[i].BTN_CLAIM.interactable = true;
                    hasClaimable = true;
                    // Sent each time Init runs while this task is complete and unclaimed.
                    TrackingManager.I.TrackEvent("COMPLETE_DAILY_QUEST", "quest_id", config.id.ToString());
                }
                else
                {
                    dailyTaskList[i].LBL_TASK_PROGRESS.text = string.Format("PROGRESS: {0}/{1}", dailyMission.number, config.target);
                    dailyTaskList[i].BTN_CLAIM.interactable = false;
                }
                dailyTaskList[i].LBL_CLAIM.text = "CLAIM";
            }
        }
        BTN_DAILY_TASK_X2.interactable = !isBoosted;
        BTN_DAILY_TASK_X2.image.material = !BTN_DAILY_TASK_X2.interactable ? GlobalGUI.I.GrayscaleMaterial : null;
        // Refresh needs every row claimed and no earlier refresh, e.g. with 3 rows and 2 claimed
        // it stays disabled and greyed.
        BTN_DAILY_TASK_REFRESH.interactable = !isRefreshed && totalClaimed == total;
        BTN_DAILY_TASK_REFRESH.image.material = !BTN_DAILY_TASK_REFRESH.interactable ? GlobalGUI.I.GrayscaleMaterial : null;
        return hasClaimable;
    }
    public void Open()
    {
        // Only the X coordinate is tweened, over m_TransitionTime seconds; Y keeps the value set
        // in CheckDailyTask.
        m_rectTransform.DOAnchorPosX(m_PosClose, m_TransitionTime);
    }
    void UpdateEvent()
    {
        for (int count = dailyTaskList.Length, i = 0; i < count; i++)
        {
            // A per-iteration copy, since a lambda capturing the shared loop variable i would see
            // its final value when clicked.
            int index = i;

            var config = ConfigDataManager.configDailyMission.records[i];

            dailyTaskList[i].LBL_TASK_DESCRIPTION.text = config.desciption;
            // Clearing first keeps a single claim handler per button even if this runs again.
            dailyTaskList[i].BTN_CLAIM.onClick.RemoveAllListeners();
            dailyTaskList[i].BTN_CLAIM.onClick.AddListener(() =>
            {
                OnClaim(index);
            });
        }
    }
    public void Close()
    {
        m_rectTransform.DOAnchorPosX(m_PosShow, m_TransitionTime);
    }
    /// <summary>
    /// Re-reads save data instead of relying on the button state, so a claimed or unfinished task
    /// is ignored; on success it pays the reward, doubled if boosted, marks the mission claimed,
    /// calls UpdateDailyMission(5, 1) and redraws through Init, whose return value is dropped here.
    /// </summary>
    void OnClaim(int i)
    {
        AudioManager.I.PlaySound(MenuSoundIndex.CHOOSE);
        var config = ConfigDataManager.configDailyMission.records[i];
        DailyTaskData dailyMission = DataManager.I.GetDailyMission(config.id);
        if (dailyMission.isClaimed) return;
        if (dailyMission.number >= config.target)
        {
            bool isBoosted = DataManager.I.saveData.doubleDailyTaskReward;
            // A reward type other than ZENIE or DIAMOND pays nothing, yet the mission is still
            // marked claimed below.
            if (config.reward_type == CurrencyType.ZENIE)
            {
                DataManager.I.AddZeni(config.reward * (!isBoosted ? 1 : 2));
            }
            else if (config.reward_type == CurrencyType.DIAMOND)
            {
                DataManager.I.AddDiamond(config.reward * (!isBoosted ? 1 : 2));
            }
            DataManager.I.ClaimedDailyMission(config.id);
            DataManager.I.UpdateDailyMission(5, 1);
        }
        else
        {
            return;
        }
        Init();
    }
    /// <summary>
    /// Shows a message and stops once the saved rewarded-video count reaches
    /// GameConfig.MAX_VIEW_ADS_REWARD, and shows the same message when AdsManager reports no video;
    /// the double flag is set only in OnDoubleVideoFinished.
    /// </summary>
    public void DoubleReward()
    {
        if (DataManager.I.saveData.rewardVideoView >= GameConfig.MAX_VIEW_ADS_REWARD)
        {
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "Ads not available! Please come back later!";
            DialogManager.Show(DialogIndex.MessageDialog, param);
            return;
        }
        TrackingManager.I.TrackEvent("REWARD_VIDEO_START", "placement", "DOUBLE_DAILY_REWARD");
        if (!AdsManager.I.ShowVideo(OnDoubleVideoFinished))
        {
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "Ads not available! Please come back later!";
            DialogManager.Show(DialogIndex.MessageDialog, param);
        }
    }
    /// <summary>
    /// Same ad-limit and availability checks as DoubleReward, with OnRefreshVideoFinished as the
    /// completion handler.
    /// </summary>
    public void RefreshTask()
    {
        if (DataManager.I.saveData.rewardVideoView >= GameConfig.MAX_VIEW_ADS_REWARD)
        {
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "Ads not available! Please come back later!";
            DialogManager.Show(DialogIndex.MessageDialog, param);
            return;
        }
        TrackingManager.I.TrackEvent("REWARD_VIDEO_START", "placement", "REFRESH_DAILY_REWARD");
        if (!AdsManager.I.ShowVideo(OnRefreshVideoFinished))
        {
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "Ads not available! Please come back later!";
            DialogManager.Show(DialogIndex.MessageDialog, param);
        }
    }
    void OnDoubleVideoFinished(AdsManager.AdsVideoEndError status)
    {
        // Any end status other than None leaves save data untouched, so nothing is granted.
        if (status == AdsManager.AdsVideoEndError.None)
        {
            TrackingManager.I.TrackEvent("REWARD_VIDEO_DONE", "placement", "DOUBLE_DAILY_REWARD");
            DataManager.I.saveData.doubleDailyTaskReward = true;
            DataManager.I.ViewRewaredAds();
            DataManager.I.SaveGameData();
            Init();
        }
    }
    void OnRefreshVideoFinished(AdsManager.AdsVideoEndError status)
    {
        if (status == AdsManager.AdsVideoEndError.None)
        {
            TrackingManager.I.TrackEvent("REWARD_VIDEO_DONE", "placement", "REFRESH_DAILY_REWARD");
            DataManager.I.saveData.refreshDailyTaskReward = true;
            // The flag is set before the task reset, which keeps the refresh button disabled on
            // the redraw; all of it is saved before Init repaints.
            DataManager.I.ResetDailyTask(false);
            DataManager.I.ViewRewaredAds();
            DataManager.I.SaveGameData();
            Init();
        }
    }
    /// <summary>
    /// Returns Init's claimable flag.
    /// </summary>
    public bool CheckDailyTask()
    {
        m_rectTransform = GetComponent<RectTransform>();
        m_rectTransform.anchoredPosition = new Vector2(m_PosShow, m_PosHide);
        if (!m_Inited)
        {
            UpdateEvent();
            m_Inited = true;
        }
        return Init();
    }
}
