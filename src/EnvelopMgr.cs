/*
 * Tracks a daily-limited reward envelop button. A per-frame tick checks every few seconds whether
 * the button may show, using a daily count and a last-reward time kept in RrPlayerPrefs. The count
 * resets when the server date changes, and it picks both the cooldown from intervalTimes and the
 * coin range from rewardRange. Opening an envelop sends a server request whose success and failure
 * callbacks close the loading screen, and on success the response is shown in UIEnvelopTip.
 */
using DG.Tweening;
using AzhaoJson;
using AudioEnums;
using GameFramework;
using SdkTools;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 红包管理类
/// </summary>
public class EnvelopMgr
{
    private static EnvelopMgr _instance;

    /// <summary>
    /// Set when the button is shown; while it is true, IsShowEnveBtn returns false, so something
    /// else must clear it before the button can appear again.
    /// </summary>
    public bool isShowADBtn = false;

    public EnvelopMgr()
    {
    }

    public static EnvelopMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EnvelopMgr();
            }

            return _instance;
        }
    }

    private int limitNum = 10;

    /// <summary>
    /// Cooldown in seconds, indexed by today's count: the first envelop of the day has none, and
    /// later ones wait 180 seconds after the last SetGetRewardTime.
    /// </summary>
    private List<int> intervalTimes = new List<int>()
        {0, 180, 180, 180, 180, 180, 180, 180, 180, 180, 180};

    /// <summary>
    /// Coin range indexed by today's count; GetReward draws from x up to but not including y.
    /// </summary>
    private List<Vector2> rewardRange =
        new List<Vector2>()
        {
            new Vector2(200, 300),
            new Vector2(200, 300),
            new Vector2(200, 300),
            new Vector2(200, 300),
            new Vector2(200, 300),
            new Vector2(200, 300),
            new Vector2(300, 500),
            new Vector2(300, 500),
            new Vector2(300, 500),
            new Vector2(300, 500)
        };

    private string limitNumEnvelopKey = "limitNumEnvelopKey";

    private string getRewardEnvelopKey = "getRewardEnvelopKey";

    private string newDayEnvelopKey = "newDayEnvelopKey";

    /// <summary>
    /// Starts at 7 against an intervalCheck of 10, so the first check runs after about 3 seconds of
    /// ticks rather than 10.
    /// </summary>
    private float timeTotal = 7;

    private float intervalCheck = 10;

    /// <summary>
    /// Seeds the three stored keys only when they are absent, so existing values survive restarts;
    /// seeding today's date means the first IsShowEnveBtn of the day does not reset a fresh count.
    /// </summary>
    public void Init()
    {
        if (!RrPlayerPrefs.HasKey(limitNumEnvelopKey))
        {
            RrPlayerPrefs.SetInt(limitNumEnvelopKey, 0);
        }

        if (!RrPlayerPrefs.HasKey(getRewardEnvelopKey))
        {
            RrPlayerPrefs.SetString(getRewardEnvelopKey, "0");
        }

        if (!RrPlayerPrefs.HasKey(newDayEnvelopKey))
        {
            RrPlayerPrefs.SetString(newDayEnvelopKey, TimeManager.GetServerTime().ToString("yyyyMMdd"));
        }
    }

    public int GetReward()
    {
        int currentLimitNumEnvelop = RrPlayerPrefs.GetInt(limitNumEnvelopKey, 0);
        Vector2 range = rewardRange[currentLimitNumEnvelop];
        // Unity's integer Random.Range excludes the max, so count 6 yields 300 to 499.
        int reward = UnityEngine.Random.Range((int) range.x, (int) range.y);
        return reward;
    }

    public void OpenRandomHongBao()
    {
        UIRoot.Instance.Open(UIType.UIcLoading);
        // Removing before adding keeps repeated taps from registering the handlers twice.
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRandomCoin,
            RandomCoinSuccessTiming, RandomCoinFailedTiming);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetRandomCoin,
            RandomCoinSuccessTiming, RandomCoinFailedTiming);
        Debug.LogError("请求了定时红包");
        NetManager.Instance.RequestServer.TaskServer_GetRandomCoin("1737");
    }

    public void RandomCoinSuccessTiming(string results)
    {
        // Each handler unregisters both callbacks, so only one of the pair fires per request.
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRandomCoin,
            RandomCoinSuccessTiming, RandomCoinFailedTiming);
        UIRoot.Instance.Close(UIType.UIcLoading);
        RandomRespone respone = Json.ToObject<RandomRespone>(results);
        UIEnvelopTip ui = UIRoot.Instance.Open(UIType.UIEnvelopTip) as UIEnvelopTip;
        ui.SetData(respone);
        ReporterManager.Instance.TrackEvent("random_redpacket_click", string.Empty, string.Empty);
    }

    public void RandomCoinFailedTiming(string results)
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRandomCoin,
            RandomCoinSuccessTiming, RandomCoinFailedTiming);
        UIRoot.Instance.Close(UIType.UIcLoading);
    }

    public void AddLimitNum(int num = 1)
    {
        RrPlayerPrefs.SetInt(limitNumEnvelopKey, RrPlayerPrefs.GetInt(limitNumEnvelopKey, 0) + num);
    }

    public void SetGetRewardTime()
    {
        RrPlayerPrefs.SetString(getRewardEnvelopKey, TimeManager.GetRequestTime() + "");
    }

    /// <summary>
    /// 查找是否显示现金红包
    /// </summary>
    public void ShowEnvelopBtn()
    {
        if (!IsShowEnveBtn()) return;
        isShowADBtn = true;
        UIRoot.Instance.uiMain.ShowEnv();
    }

    public bool IsShowEnveBtn()
    {
        // The stored value is the date, so any change of day resets today's count to zero.
        if (RrPlayerPrefs.GetString(newDayEnvelopKey, string.Empty) !=
            TimeManager.GetServerTime().ToString("yyyyMMdd"))
        {
            RrPlayerPrefs.SetInt(limitNumEnvelopKey, 0);
            RrPlayerPrefs.SetString(newDayEnvelopKey, TimeManager.GetServerTime().ToString("yyyyMMdd"));
        }
        
        // All four must hold: fewer than limitNum envelops today, cooldown elapsed, ad ready, and
        // the button not already shown.
        if (RrPlayerPrefs.GetInt(limitNumEnvelopKey, 0) < limitNum && !IsCD() && IsADReady() && !isShowADBtn)
        {
            return true;
        }

        return false;
    }

    private bool IsCD()
    {
        double lastRequestTime = Convert.ToDouble(RrPlayerPrefs.GetString(getRewardEnvelopKey, "0"));
        double curRequestTime = TimeManager.GetRequestTime();
        // The difference is divided by 1000, treating request time as milliseconds; a gap of
        // 125000 gives 125 seconds, still under 180, so IsCD returns true.
        int intervalTime = Convert.ToInt32((curRequestTime - lastRequestTime) / 1000);

        if (intervalTime < GetCDTime())
            return true;

        return false;
    }

    private int GetCDTime()
    {
        int currentLimitNumEnvelop = RrPlayerPrefs.GetInt(limitNumEnvelopKey, 0);
        // With a count of 0 the cooldown is 0, so the default stored time of "0" does not block
        // the first envelop.
        return intervalTimes[currentLimitNumEnvelop];
    }

    public bool IsADReady()
    {
        return true;
    }

    public void FxCoinFreeCoin(string count)
    {
        // Spawned at the envelop object, then moved to its UI-camera position before tweening for
        // one second toward the diamond text and destroying itself on completion.
        GameObject eff = GameObject.Instantiate(UIRoot.Instance.uiMain.effectCoin,
            UIRoot.Instance.uiMain.envObj.transform.position, Quaternion.identity, UIRoot.Instance.uiMain.effectNode);
        eff.transform.position = Singleton<GameManager>.Instance.GetUICameraPos(UIRoot.Instance.uiMain.envObj
            .transform.position);
        Vector3 endPos = Singleton<UIGameManager>.Instance.GetPositionTextDiamond();
        Singleton<SoundManager>.Instance.PlaySound(SoundId.CoinMusic);
        eff.transform.DOMove(endPos, 1f).OnComplete(() => { GameObject.Destroy(eff); });
    }

    public void UpdateEnvelop()
    {
        // Called each frame, this runs the show check once every intervalCheck seconds of
        // accumulated frame time.
        if (timeTotal >= intervalCheck)
        {
            ShowEnvelopBtn();
            timeTotal = 0f;
        }

        timeTotal += Time.deltaTime;
    }
}
