/*
 * Runs a seven-day sign-in flow and a daily online-time reward ladder through one lazily created
 * shared instance. Opening the sign view sends three server requests. Each success callback sets
 * its own flag and calls OpenSignUI, which acts only once all three flags are true, then opens or
 * re-inits the UISignSeven view or, on the auto-sign path, shows a rewarded ad first. Each reward
 * claim registers a network callback pair that removes itself on success or failure, and most
 * claims finish by reloading through OnRefreshView. Online seconds build up in OnUpdate, are
 * written to RrPlayerPrefs every ten seconds and in OnDestory, and map to tiers 0–5 through
 * GetLevel; per-tier claim marks are kept as a pipe-separated string that OnRefreshLine resets
 * when the day changes.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using HttpsServer.ServerData;
using TinySDK;
using UnityEngine;
using UnityEngine.UI;
using SdkTools;
using AzhaoJson;

/// <summary>
/// A plain class rather than a MonoBehaviour, so per-frame work reaches it only through OnUpdate
/// and the final save only through OnDestory.
/// </summary>
public class SignSevenDayMgr
{
    private static SignSevenDayMgr _instance;
    /// <summary>
    /// Latest parsed sign-in reply, passed to the view and read by CheckSignIn and RedPointShow;
    /// CheckSignIn requires it to be loaded.
    /// </summary>
    private SignInNewServerInfo m_SignInServerInfo;
    /// <summary>
    /// Coin count per task id from the task list reply; entries are overwritten per id and never
    /// cleared here.
    /// </summary>
    private Dictionary<int, int> m_ServiceTaskCoinCounts = new Dictionary<int, int>();
    /// <summary>
    /// Task status by numeric task id, replaced by a fresh dictionary on every status reply so
    /// entries from an older reply drop out.
    /// </summary>
    private Dictionary<int, TaskStatusData> m_TaskStatusDic = new Dictionary<int, TaskStatusData>();

    /// <summary>
    /// Task type string sent with TaskServer_GetTaskInfos.
    /// </summary>
    private string _taskType = "1";
    /// <summary>
    /// Set on each GetSpecialTaskList call; when true, OpenSignUI may play the sign ad instead of
    /// opening the view.
    /// </summary>
    private bool autoSign = false;
    /// <summary>
    /// Arrival flags for the three requests in GetSpecialTaskList (task list, task status, sign-in
    /// info); OpenSignUI proceeds only when all are true and clears them together.
    /// </summary>
    private bool _taskReceStatu1 = false;
    private bool _taskReceStatu2 = false;
    private bool _taskReceStatu3 = false;

    /// <summary>
    /// True for a reload started by OnRefreshView: OpenSignUI then re-inits a view that is already
    /// open instead of opening one, and clears this flag.
    /// </summary>
    private bool _isRefresh;
    /// <summary>
    /// Static id of the task whose key is 1 in the task list; stays -1 until such a task arrives
    /// and is sent as the task id on every sign reward request.
    /// </summary>
    private static int m_SignInTaskId = -1;

    /// <summary>
    /// Coins per sign-in day 1–7; TaskRewardSuccess looks this up with UISignSeven.currentDay, so
    /// that day must parse to 1–7 or the indexer throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, int> m_SignInCoins = new Dictionary<int, int>()
    {
        {1, 288},
        {2, 1888},
        {3, 388},
        {4, 188},
        {5, 1888},
        {6, 188},
        {7, 2888}
    };

    public int[] BonusId = new []{1713,1714,1715,1716,1717};
    /// <summary>
    /// Online thresholds in seconds (300, 600, 1500, 2700, 3600), each marking the start of tiers 1
    /// to 5 in GetLevel.
    /// </summary>
    private float[] _timeArr = new float[] {5 * 60, 10 * 60, 25 * 60, 45 * 60, 60 * 60};
    /// <summary>
    /// Coins per online tier, indexed by tier minus one as in TaskRewardSuccess4.
    /// </summary>
    public int[] BonusArr = new[] { 188, 258, 288, 188, 388 };

    public int Multiple = 2;

    /// <summary>
    /// Claim mark per online tier 1–5: 0 unclaimed, 1 claimed; loaded from and saved to the string
    /// under AlreadyBonusDicKey.
    /// </summary>
    public Dictionary<int,int> AlreadyBonusDic = new Dictionary<int, int>();

    /// <summary>
    /// Highest tier reached; set from GetLevel in Init and on day reset, and otherwise only raised
    /// by OnUpdate.
    /// </summary>
    public int BonusLevel = 0;                          //在线领取奖励档位

    /// <summary>
    /// Preference keys for accumulated online seconds, the Unix-seconds stamp of the day being
    /// counted, and the claim-mark string.
    /// </summary>
    public string OnLineTimeKey = "OnLineTimeKey";
    public string FlagOnLineTimeKey = "FlagOnLineTimeKey";
    public string AlreadyBonusDicKey = "AlreadyBonusDic";

    /// <summary>
    /// Seconds online for the current day; stored rounded to a whole second, so each save can shift
    /// it by up to half a second.
    /// </summary>
    public float OnLineTime;
    private float _saveInterval = 10f;

    /// <summary>
    /// Makes Init run once even though OnUpdate calls it every frame.
    /// </summary>
    private bool _isInit = false;

    /// <summary>
    /// Frame time accumulated since the last periodic save.
    /// </summary>
    private float _tempTime = 0f;

    public static SignSevenDayMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SignSevenDayMgr();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Flags are cleared first so a flag left by an unfinished earlier round cannot make OpenSignUI
    /// fire before this round's replies arrive.
    /// </summary>
    public void OnRefreshView()
    {
        _isRefresh = true;

        _taskReceStatu1 = false;
        _taskReceStatu2 = false;
        _taskReceStatu3 = false;
        GetSpecialTaskList();
    }

    /// <summary>
    /// Shows the loading UI, then sends three independent requests. Each callback pair is removed
    /// and then added before its request is sent. Replies can arrive in any order; OpenSignUI waits
    /// for all three.
    /// </summary>
    public void GetSpecialTaskList(bool autosign = false)
    {
        autoSign = autosign;
        UIRoot.Instance.Open(UIType.UIcLoading);

        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetTaskInfos, TaskSpecialListSuccess, TaskSpecialListFailed);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetTaskInfos, TaskSpecialListSuccess, TaskSpecialListFailed);
        NetManager.Instance.RequestServer.TaskServer_GetTaskInfos(_taskType);

        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetTaskStatusInfos, TaskStatusSuccess, TaskStatusFailed);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetTaskStatusInfos, TaskStatusSuccess, TaskStatusFailed);
        NetManager.Instance.RequestServer.TaskServer_GetTaskStatusInfos();

        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.SignInServer_RequestSignInNewInfo, SignInInfoSuccess, SignInInfoFailed);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.SignInServer_RequestSignInNewInfo, SignInInfoSuccess, SignInInfoFailed);
        NetManager.Instance.RequestServer.SignInServer_RequestSignInNewInfo();

    }

    private void TaskSpecialListSuccess(string jsonData)
    {
        // The task with key 1 becomes the sign-in task; every task's coin count is stored by id,
        // and a later duplicate id overwrites an earlier one.
        TaskListServerInfo info = Json.ToObject<TaskListServerInfo>(jsonData);
        if (info != null && info.data != null)
        {

            for (int i = 0; i < info.data.Count; i++)
            {
                TaskServerData taskInfo = info.data[i];
                int taskId = taskInfo.id;
                int taskKey = taskInfo.key;
                int coins = taskInfo.coin;
                if (taskKey == 1)
                {
                    m_SignInTaskId = taskId;
                }
                m_ServiceTaskCoinCounts[taskId] = coins;
            }

        }
        // Set even when the reply parsed to null or had no data, so the view can still open with
        // the previous task data.
        _taskReceStatu1 = true;
        OpenSignUI();
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetTaskInfos, TaskSpecialListSuccess, TaskSpecialListFailed);
    }

    private void TaskSpecialListFailed(string msg)
    {
        _taskReceStatu1 = false;
        // A failure closes the loading UI and leaves its flag false, so OpenSignUI cannot proceed
        // this round even if the other two requests succeed.
        UIRoot.Instance.Close(UIType.UIcLoading);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetTaskInfos, TaskSpecialListSuccess, TaskSpecialListFailed);
    }

    private void TaskStatusSuccess(string jsonData)
    {
        TaskStatusServerInfo ssInfo = Json.ToObject<TaskStatusServerInfo>(jsonData);

        // Each task_id must be a numeric string, or Convert.ToInt32 throws FormatException.
        m_TaskStatusDic = new Dictionary<int, TaskStatusData>();
        if (ssInfo != null && ssInfo.data != null)
        {
            for (int i = 0; i < ssInfo.data.Count; i++)
            {
                TaskStatusData statusInfo = ssInfo.data[i];
                string taskId = statusInfo.task_id;
                m_TaskStatusDic[Convert.ToInt32(taskId)] = statusInfo;
            }
        }
        _taskReceStatu2 = true;
        OpenSignUI();
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetTaskStatusInfos, TaskStatusSuccess, TaskStatusFailed);
    }

    private void TaskStatusFailed(string msg)
    {
        _taskReceStatu2 = false;
        UIRoot.Instance.Close(UIType.UIcLoading);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetTaskStatusInfos, TaskStatusSuccess, TaskStatusFailed);
    }

    private void SignInInfoSuccess(string jsonData)
    {
        // Stored as parsed, even if that is null, and then handed to CheckSignIn and the view.
        m_SignInServerInfo = Json.ToObject<SignInNewServerInfo>(jsonData);
        _taskReceStatu3 = true;
        OpenSignUI();
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.SignInServer_RequestSignInNewInfo, SignInInfoSuccess, SignInInfoFailed);
    }

    private void SignInInfoFailed(object msg)
    {
        _taskReceStatu3 = false;
        UIRoot.Instance.Close(UIType.UIcLoading);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.SignInServer_RequestSignInNewInfo, SignInInfoSuccess, SignInInfoFailed);
    }

    /// <summary>
    /// Called by each of the three success handlers; only the call that completes the set acts, and
    /// it clears the flags at once so a later stray reply does nothing.
    /// </summary>
    private void OpenSignUI()
    {
        if (_taskReceStatu1 && _taskReceStatu2 && _taskReceStatu3)
        {
            _taskReceStatu1 = false;
            _taskReceStatu2 = false;
            _taskReceStatu3 = false;

            RedPointSystem.mInstance.UpdateRedPointByRedType(RedPointType.Sign);

            if (!_isRefresh)
            {
                UIRoot.Instance.Close(UIType.UIcLoading);
                // CheckSignIn returns false only when the latest day's entry is 1; with autoSign
                // set, that case plays the ad instead of opening the view.
                if (autoSign && !CheckSignIn())
                {
                    ImmediateGetAdsReward();
                }
                else
                {
                    // Runs the daily online reset before the view is opened.
                    OnRefreshLine();
                    UISignSeven tmpUIScript = UIRoot.Instance.Open(UIType.UISignSeven) as UISignSeven;
                    tmpUIScript.Init(m_SignInServerInfo, m_TaskStatusDic, m_SignInCoins, m_SignInTaskId);
                }
            }
            else
            {
                UIRoot.Instance.Close(UIType.UIcLoading);
                // The refresh path only re-inits a view that is already present; if none is open,
                // nothing is shown.
                UISignSeven tmpUIScript = UIRoot.Instance.GetUIByType(UIType.UISignSeven) as UISignSeven;
                if (tmpUIScript != null)
                {
                    tmpUIScript.Init(m_SignInServerInfo, m_TaskStatusDic, m_SignInCoins, m_SignInTaskId);
                }
                _isRefresh = false;
            }
        }
    }

    /// <summary>
    /// Reads the entry whose key is the entry count as a string, so keys must run "1" to "N"; with
    /// seven entries it reads "7". Returns false only when that value is 1. Throws if the sign-in
    /// info is not loaded or the key is missing.
    /// </summary>
    public bool CheckSignIn()
    {
        bool isAutoSignIn = true;
        var keyId = m_SignInServerInfo.data.key.Count.ToString();
        var isSignInString = m_SignInServerInfo.data.key[keyId];
        if (isSignInString == 1)
        {
            isAutoSignIn = false;
        }

        return isAutoSignIn;
    }

    public void ImmediateGetAdsReward()
    {

        // The listener is added before the ad is shown so the ad's result event reaches
        // RefreshAdsReward.
        MsgDispatcher.AddEventListener("AdsRewardComponet", RefreshAdsReward);
        IAdsPoolTypes sp = IAdsPoolTypes.Other;
        // Must run before SetFirstSign, which clears the flag: the first sign ever uses the
        // NewUserGift pool, and later ones use Other.
        if (IsFirstSign()) sp = IAdsPoolTypes.NewUserGift;
        SetFirstSign();
        TinySDKMgr.RewardShow(AdsDefine.SignSeven,"SignSeven", sp);
    }

    public bool IsFirstSign()
    {
        BaseInfo baseInfo = Singleton<UserModel>.Instance.GetBaseInfo();
        Debug.Log("IsFirstSign >>>>>>>>>> " + baseInfo.IsFirstSign);
        return baseInfo.IsFirstSign;
    }

    public void SetFirstSign()
    {
        BaseInfo baseInfo = Singleton<UserModel>.Instance.GetBaseInfo();
        baseInfo.IsFirstSign = false;
        Singleton<UserModel>.Instance.SetBaseInfo(baseInfo);        
        Debug.Log("SetFirstSign >>>>>>>>>> " + baseInfo.IsFirstSign);
    }

    /// <summary>
    /// Event args are [0] the ad type string and [1] the success flag. Only SignSeven results are
    /// handled. The guide check runs on either outcome, but the listener is removed and the reward
    /// requested only on success, so after a failed ad the listener stays subscribed.
    /// </summary>
    void RefreshAdsReward(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            string adsType = (String)(args[0]);
            bool isSuccess = (bool)(args[1]);
            if (AdsDefine.SignSeven == adsType)
            {
                CheckGuideState();
                if (isSuccess)
                {
                    MsgDispatcher.RemoveEventListener("AdsRewardComponet", RefreshAdsReward);

                    GetRedTask(UISignSeven.currentDay);
                }

            }

        }
    }

    /// <summary>
    /// Subscribes to the ad result and shows an Other-pool ad, then requests a coin update and red
    /// point refresh without waiting for that result.
    /// </summary>
    private void ImmediateGetAdsRewardSuccess()
    {
        MsgDispatcher.AddEventListener("AdsRewardComponet", RefreshAdsReward);
        TinySDKMgr.RewardShow(AdsDefine.SignSeven, "SignSeven", IAdsPoolTypes.Other);
        NetManager.Instance.RequestServer.JustUpdateSignCoin();
        RedPointSystem.mInstance.UpdateRedPointByRedType(RedPointType.Sign);
    }

    /// <summary>
    /// Direct sign claim behind the loading UI; it sends m_SignInTaskId, which is still -1 if no
    /// task with key 1 has arrived.
    /// </summary>
    public void GetTaskReward()
    {

        UIRoot.Instance.Open(UIType.UIcLoading);

        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess, TaskRewardFailed);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess, TaskRewardFailed);
        NetManager.Instance.RequestServer.SignInServer_GetSignNewReward(m_SignInTaskId.ToString());
    }

    private void TaskRewardSuccess(string jsonData)
    {        
        UIRoot.Instance.Close(UIType.UIcLoading); 
        UISignTip tmpUIScript = UIRoot.Instance.Open(UIType.UISignTip) as UISignTip;
        // The coin text comes from the local day table, indexed by the current day, not from the
        // reply.
        tmpUIScript.Init(m_SignInCoins[Convert.ToInt32(UISignSeven.currentDay)].ToString(), UISignTip.TipType.Sign);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess, TaskRewardFailed);

        NetManager.Instance.RequestServer.JustUpdateSignCoin();

        RedPointSystem.mInstance.UpdateRedPointByRedType(RedPointType.Sign);
    }

    private void TaskRewardFailed(string msg)
    {
        UIRoot.Instance.Close(UIType.UIcLoading);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess, TaskRewardFailed);
    }

    /// <summary>
    /// Shares TaskServer_GetRewardTaskInfo with GetTaskReward, but uses its own handler pair; the
    /// request carries only the sign-in task id, and currentDay is not passed on.
    /// </summary>
    public void GetRedTask(string currentDay)
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess2, TaskRewardFailed2);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess2, TaskRewardFailed2);
        NetManager.Instance.RequestServer.SignInServer_GetSignNewReward(m_SignInTaskId.ToString());
    }

    /// <summary>
    /// Either outcome closes the tip and reloads the sign data through OnRefreshView.
    /// </summary>
    private void TaskRewardSuccess2(string jsonData)
    {
        UIRoot.Instance.Close(UIType.UISignTip);
        NetManager.Instance.RequestServer.JustUpdateSignCoin();
        OnRefreshView();
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess2, TaskRewardFailed2);
    }

    /// <summary>
    /// Runs after every SignSeven ad result; it opens the guide only while guide key 2 reads -1.
    /// </summary>
    private void CheckGuideState()
    {
        BaseInfo baseInfo = Singleton<UserModel>.Instance.GetBaseInfo();
        int guideState = baseInfo.GetGuideKey(2);
        if (guideState == -1)
        {
            GuideManager.Instance.OpenGuideUI(2, 7);
        }
    }

    private void TaskRewardFailed2(string msg)
    {
        UIRoot.Instance.Close(UIType.UISignTip);
        OnRefreshView();
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess2, TaskRewardFailed2);
    }

    /// <summary>
    /// Re-sign for a given day: sends the day with the task id and reloads through OnRefreshView
    /// whether the request succeeds or fails.
    /// </summary>
    public void GetReSignReward(string currentDay)
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess3, TaskRewardFailed3);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess3, TaskRewardFailed3);
        NetManager.Instance.RequestServer.SignInServer_GetReSignReward(m_SignInTaskId.ToString(), currentDay);
    }

    private void TaskRewardSuccess3(string jsonData)
    {
        NetManager.Instance.RequestServer.JustUpdateSignCoin();
        OnRefreshView();
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess3, TaskRewardFailed3);
    }

    private void TaskRewardFailed3(string msg)
    {
        OnRefreshView();
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, TaskRewardSuccess3, TaskRewardFailed3);
    }


    /// <summary>
    /// Seeds missing preferences: zero online time, a day stamp of request time divided by 1000,
    /// and all five tiers unclaimed. It then loads the marks, time and tier, and fetches sign-in
    /// info for the red point only.
    /// </summary>
    public void Init()
    {
        if (_isInit)
            return;
        _isInit = true;

        if (!RrPlayerPrefs.HasKey(OnLineTimeKey))
        {
            RrPlayerPrefs.SetInt(OnLineTimeKey, 0);
        }

        if (!RrPlayerPrefs.HasKey(FlagOnLineTimeKey))
        {
            RrPlayerPrefs.SetInt(FlagOnLineTimeKey, Convert.ToInt32(TimeManager.GetRequestTime() / 1000d));
        }

        if (!RrPlayerPrefs.HasKey(AlreadyBonusDicKey))
        {
            RrPlayerPrefs.SetString(AlreadyBonusDicKey, "1,0|2,0|3,0|4,0|5,0");
        }
        LoadAlreadyBonusDic();

        OnLineTime = RrPlayerPrefs.GetInt(OnLineTimeKey);

        BonusLevel = GetLevel();

        JustRequestRedPoint();
    }

    private void SignInInfoFailed2(string msg)
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.SignInServer_RequestSignInNewInfo, SignInInfoSuccess2, SignInInfoFailed2);
    }

    /// <summary>
    /// Background variant used by Init: stores the sign-in info and updates the red point but never
    /// opens any UI.
    /// </summary>
    private void SignInInfoSuccess2(string jsonData)
    {
        m_SignInServerInfo = Json.ToObject<SignInNewServerInfo>(jsonData);

        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.SignInServer_RequestSignInNewInfo, SignInInfoSuccess2, SignInInfoFailed2);

        RedPointSystem.mInstance.UpdateRedPointByRedType(RedPointType.Sign);
    }

    private void JustRequestRedPoint()
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.SignInServer_RequestSignInNewInfo, SignInInfoSuccess2, SignInInfoFailed2);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.SignInServer_RequestSignInNewInfo, SignInInfoSuccess2, SignInInfoFailed2);
        NetManager.Instance.RequestServer.SignInServer_RequestSignInNewInfo();

    }


    public void OnRefreshLine()
    {
        // Example: a stamp taken just before midnight and a check just after it give different
        // dates, so the next OnRefreshLine resets progress.
        int FlagTime = RrPlayerPrefs.GetInt(FlagOnLineTimeKey);
        int nowTime = Convert.ToInt32(TimeManager.GetRequestTime() / 1000d);
        DateTime flagDate = TimeUtil.TimeStampToDateTime(FlagTime);
        DateTime nowDate = TimeManager.GetServerTime();

        // Online progress resets when the date differs from the stored day's and the clock has
        // not gone back past the stored stamp. The reset clears time, all five claim
        // marks and the tier together.
        if (nowTime >= FlagTime && nowDate.Date != flagDate.Date)
        {
            // Re-stamps with the current time so the reset happens once per new day.
            RrPlayerPrefs.SetInt(FlagOnLineTimeKey, Convert.ToInt32(TimeManager.GetRequestTime() / 1000d));
            RrPlayerPrefs.SetInt(OnLineTimeKey, 0);
            RrPlayerPrefs.SetString(AlreadyBonusDicKey, "1,0|2,0|3,0|4,0|5,0");
            LoadAlreadyBonusDic();

            OnLineTime = RrPlayerPrefs.GetInt(OnLineTimeKey);
            BonusLevel = GetLevel();
        }
    }

    /// <summary>
    /// 载入字典
    /// </summary>
    private void LoadAlreadyBonusDic()
    {
        // Format is key,value pairs joined by '|', so "1,1|2,0" gives {1:1, 2:0}. A duplicate key
        // makes Add throw; a pair without a comma or with non-numeric parts throws from the index
        // or from Convert.
        AlreadyBonusDic.Clear();
        string dicString = RrPlayerPrefs.GetString(AlreadyBonusDicKey,"1,0|2,0|3,0|4,0|5,0");
        if (!String.IsNullOrEmpty(dicString))
        {
            string[] valueArr = dicString.Split('|');
            foreach (string value in valueArr)
            {
                string[] valeArr = value.Split(',');
                int key = Convert.ToInt32(valeArr[0]);
                int temp = Convert.ToInt32(valeArr[1]);
                AlreadyBonusDic.Add(key, temp);
            }
        }
    }

    /// <summary>
    /// 红点提示 true=>show | false=>hide
    /// </summary>
    public bool RedPointShow()
    {
        //在线奖励红点
        for (int i = 1; i <= 5; i++)
        {
            // A tier counts if it has been reached and is still unclaimed; for example, BonusLevel
            // 3 with tier 2 marked 0 returns true.
            if (BonusLevel >= i && AlreadyBonusDic.ContainsKey(i) && AlreadyBonusDic[i] == 0)
            {
                return true;
            }
        }
        //7天签到红点
        if (m_SignInServerInfo != null && m_SignInServerInfo.data != null)
        {
            foreach (KeyValuePair<string, int> kv in m_SignInServerInfo.data.key)
            {
                // A sign-in entry of 1 or 100 turns the red point on.
                if (kv.Value == 1 || kv.Value == 100)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 保存本地一次字典
    /// </summary>
    private void SaveAlreadyBonusDic()
    {
        // Appends "k,v|" for each entry in dictionary enumeration order, then drops the trailing
        // '|'. If the dictionary is empty, Substring gets a length of -1 and throws.
        string dicString = string.Empty;
        foreach (KeyValuePair<int, int> pair in AlreadyBonusDic)
        {
            dicString += pair.Key + "," + pair.Value + "|";
        }
        dicString = dicString.Substring(0, dicString.Length - 1);

        RrPlayerPrefs.SetString(AlreadyBonusDicKey, dicString);
    }

    /// <summary>
    /// 根据时间获得档位
    /// </summary>
    public int GetLevel()
    {
        // Example: 1600 seconds is at least 1500 and below 2700, so it gives tier 3; anything
        // under 300 seconds gives 0.
        if (OnLineTime >= _timeArr[0] && OnLineTime < _timeArr[1])
        {
            return 1;
        }
        if (OnLineTime >= _timeArr[1] && OnLineTime < _timeArr[2])
        {
            return 2;
        }
        if (OnLineTime >= _timeArr[2] && OnLineTime < _timeArr[3])
        {
            return 3;
        }
        if (OnLineTime >= _timeArr[3] && OnLineTime < _timeArr[4])
        {
            return 4;
        }
        if (OnLineTime >= _timeArr[4])
        {
            return 5;
        }
        return 0;
    }

    public void OnUpdate(float deltaTime)
    {
        Init();
        OnLineTime += deltaTime;

        // The tier only rises here; the red point and the "UpdateLine" message fire once per tier
        // crossed.
        if (GetLevel() > BonusLevel)
        {
            BonusLevel = GetLevel();
            RedPointSystem.mInstance.UpdateRedPointByRedType(RedPointType.Sign);

            MsgDispatcher.SendMessage("UpdateLine", BonusLevel);
        }

        // Writes the whole seconds every ten seconds of frame time, so an abrupt exit loses at
        // most that much progress.
        _tempTime += deltaTime;
        if (_tempTime >= _saveInterval)
        {
            RrPlayerPrefs.SetInt(OnLineTimeKey, Convert.ToInt32(OnLineTime));
            _tempTime = 0f;
        }
    }

    /// <summary>
    /// Final save of online time and claim marks; the marks are also saved after each online claim.
    /// </summary>
    public void OnDestory()
    {
        RrPlayerPrefs.SetInt(OnLineTimeKey, Convert.ToInt32(OnLineTime));
        SaveAlreadyBonusDic();
    }

    /// <summary>
    /// Sends the caller's bonus id, but success marks tier UISignSeven.CurrentID, so that static
    /// must point at the tier being claimed.
    /// </summary>
    public void GetOnLineReward(int bonusId)
    {
        Debug.LogError("领取在线奖励：" + m_SignInTaskId);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardNormal, TaskRewardSuccess4, TaskRewardFailed4);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetRewardNormal, TaskRewardSuccess4, TaskRewardFailed4);
        NetManager.Instance.RequestServer.TaskServer_GetRewardNormal(bonusId.ToString());
    }

    private void TaskRewardSuccess4(string jsonData)
    {
        Debug.LogError("领取在线奖励成功");

        // CurrentID must be 1–5, because it also indexes BonusArr at CurrentID - 1.
        AlreadyBonusDic[UISignSeven.CurrentID] = 1;
        SaveAlreadyBonusDic();

        // Sends one tracking event per tier; an id outside 1–5 sends none.
        if (UISignSeven.CurrentID == 1)
        {
            ReporterManager.Instance.TrackEvent("\uFEFF\uFEFF\uFEFFgift_t5_click", "", "");
        }
        else if (UISignSeven.CurrentID == 2)
        {
            ReporterManager.Instance.TrackEvent("\uFEFF\uFEFF\uFEFF\uFEFFgift_t10_click", "", "");
        }
        else if (UISignSeven.CurrentID == 3)
        {
            ReporterManager.Instance.TrackEvent("\uFEFF\uFEFF\uFEFF\uFEFFgift_t25_click", "", "");
        }
        else if (UISignSeven.CurrentID == 4)
        {
            ReporterManager.Instance.TrackEvent("\uFEFF\uFEFF\uFEFF\uFEFF\uFEFFgift_t45_click", "", "");
        }
        else if (UISignSeven.CurrentID == 5)
        {
            ReporterManager.Instance.TrackEvent("\uFEFF\uFEFF\uFEFF\uFEFF\uFEFF\uFEFFgift_t60_click", "", "");
        }

        UISignTip tmpTipScript = UIRoot.Instance.Open(UIType.UISignTip) as UISignTip;
        tmpTipScript.Init(Instance.BonusArr[UISignSeven.CurrentID - 1].ToString(), UISignTip.TipType.OnLine);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardNormal, TaskRewardSuccess4, TaskRewardFailed4);
    }

    private void TaskRewardFailed4(string msg)
    {
        Debug.LogError("领取在线奖励失败");
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardNormal, TaskRewardSuccess4, TaskRewardFailed4);
    }

    /// <summary>
    /// Double claim for a bonus id; on success it opens the sign view and refreshes its online
    /// list, and it closes the tip on either outcome.
    /// </summary>
    public void GetDoubleOnLineReward(int bonusId)
    {
        Debug.LogError("领取双倍在线奖励：" + m_SignInTaskId);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardMore, TaskRewardSuccess5, TaskRewardFailed5);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetRewardMore, TaskRewardSuccess5, TaskRewardFailed5);
        NetManager.Instance.RequestServer.TaskServer_GetRewardMore(bonusId.ToString());
    }

    private void TaskRewardSuccess5(string jsonData)
    {
        Debug.LogError("领取双倍在线奖励成功");

        UISignSeven tmpScrpit = UIRoot.Instance.Open(UIType.UISignSeven) as UISignSeven;
        if (tmpScrpit != null)
        {
            tmpScrpit.OnRefreshLine();
        }
        UIRoot.Instance.Close(UIType.UISignTip);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardMore, TaskRewardSuccess5, TaskRewardFailed5);
    }

    private void TaskRewardFailed5(string msg)
    {
        UIRoot.Instance.Close(UIType.UISignTip);
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardMore, TaskRewardSuccess5, TaskRewardFailed5);
    }

}
