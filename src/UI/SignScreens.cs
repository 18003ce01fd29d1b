/*
 * The seven-day screen finds its day items and bonus buttons by child name in Awake, so Awake must
 * run before Init fills them from the server's day states and the day coins. Taps store the chosen
 * day or tier in static fields, then hand the claim to SignSevenDayMgr. The reward tip reads the
 * same static tier when the double claim is asked for. An "UpdateLine" message redraws the bonus
 * buttons whenever it is sent.
 */
using System.Collections.Generic;
using GameFramework;
using HttpsServer.ServerData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The seven-day sign-in: each day's coins and state (today to sign, missed to re-sign, signed),
/// and the five online-time rewards, claimable once their tier is reached.
/// </summary>
public class UISignSeven : MonoBehaviour
{
    /// <summary>The day the player signs or re-signs ("1" to "7").</summary>
    public static string currentDay;

    /// <summary>The online tier the player claims (1 to 5).</summary>
    public static int CurrentID;

    public UIItemSign[] Days = new UIItemSign[7];
    public Button[] BonusBtns = new Button[5];
    public GameObject[] BonusDone = new GameObject[5];
    /// <summary>
    /// The day states from the last Init, keyed "1" to "7". The map is empty until Init runs.
    /// </summary>
    private Dictionary<string, int> m_States = new Dictionary<string, int>();

    private void Awake()
    {
        for (int i = 0; i < Days.Length; i++)
        {
            UIItemSign item = UIRoot.Child<UIItemSign>(transform, "Day" + (i + 1));
            item.ID = i + 1;
            item.TxtCoin = UIRoot.Child<Text>(item.transform, "TxtCoin");
            item.TxtDay = UIRoot.Child<Text>(item.transform, "TxtDay");
            item.Group2 = UIRoot.Child(item.transform, "Group2");
            item.Group3 = UIRoot.Child(item.transform, "Group3");
            item.Already = UIRoot.Child(item.transform, "Already");
            item.ReBtn = UIRoot.Child<Button>(item.Group3.transform, "ReBtn");
            // A Button is added on each day item's own object, so a tap anywhere on the item
            // counts.
            item.gameObject.AddComponent<Button>().onClick.AddListener(() => OnClickDay(item));
            item.ReBtn.onClick.AddListener(() => OnClickReSign(item));
            Days[i] = item;
        }
        for (int i = 0; i < BonusBtns.Length; i++)
        {
            // The tier is copied in each pass because a C# for-loop variable is shared by all
            // lambdas, and every listener would otherwise see the final value.
            int tier = i + 1;
            BonusBtns[i] = UIRoot.Child<Button>(transform, "BtnBonus" + tier);
            BonusBtns[i].onClick.AddListener(() => OnClickBonus(tier));
            BonusDone[i] = UIRoot.Child(transform, "BonusDone" + tier);
        }
        // RemoveEventListener in OnDestroy finds this handler again, because delegates for the
        // same method and instance compare equal.
        MsgDispatcher.AddEventListener("UpdateLine", OnUpdateLine);
    }

    private void OnDestroy()
    {
        MsgDispatcher.RemoveEventListener("UpdateLine", OnUpdateLine);
    }

    private void OnUpdateLine(params object[] args)
    {
        OnRefreshLine();
    }

    public void Init(SignInNewServerInfo info, Dictionary<int, TaskStatusData> statusDic, Dictionary<int, int> coins, int taskId)
    {
        // A null reply or a missing key map leaves every day at state 0.
        m_States = info != null && info.data != null && info.data.key != null ? info.data.key : new Dictionary<string, int>();
        foreach (UIItemSign item in Days)
        {
            int state = GetState(item.ID);
            // coins must hold keys 1 to 7; the indexer throws for a missing day.
            item.TxtCoin.text = coins[item.ID].ToString();
            item.TxtDay.text = "第" + item.ID + "天";
            item.Group2.SetActive(state == 1);
            item.Group3.SetActive(state == 100);
            // Example: the states {"1":2,"2":100,"3":1} give day 1 signed, day 2 re-sign and day 3
            // sign. Days 4 to 7 are absent, so they show none of the three marks.
            item.Already.SetActive(m_States.ContainsKey(item.ID.ToString()) && state != 1 && state != 100);
        }
        OnRefreshLine();
    }

    public void OnRefreshLine()
    {
        SignSevenDayMgr signs = SignSevenDayMgr.Instance;
        for (int i = 0; i < BonusBtns.Length; i++)
        {
            int claimed;
            bool isClaimed = signs.AlreadyBonusDic.TryGetValue(i + 1, out claimed) && claimed == 1;
            // Example: with BonusLevel 3 and tier 2 claimed, buttons 1 and 3 show, tier 2 shows
            // its done mark, and tiers 4 and 5 stay hidden.
            BonusBtns[i].gameObject.SetActive(signs.BonusLevel > i && !isClaimed);
            BonusDone[i].SetActive(isClaimed);
        }
    }

    private int GetState(int day)
    {
        int state;
        // TryGetValue leaves the state at 0 for a day that is not in the map.
        m_States.TryGetValue(day.ToString(), out state);
        return state;
    }

    private void OnClickDay(UIItemSign item)
    {
        // Only state 1 goes on; missed days are claimed through their ReBtn instead.
        if (GetState(item.ID) != 1)
            return;
        currentDay = item.ID.ToString();
        SignSevenDayMgr.Instance.GetTaskReward();
    }

    private void OnClickReSign(UIItemSign item)
    {
        // The state is not checked here; the ReBtn sits under Group3, which is shown only for
        // state 100.
        currentDay = item.ID.ToString();
        SignSevenDayMgr.Instance.GetReSignReward(currentDay);
    }

    private void OnClickBonus(int tier)
    {
        CurrentID = tier;
        // Tiers are 1-based, so tier 1 claims BonusId[0]. CurrentID stays set for a later double
        // claim.
        SignSevenDayMgr.Instance.GetOnLineReward(SignSevenDayMgr.Instance.BonusId[tier - 1]);
    }
}

/// <summary>
/// The coins a sign-in or online reward gave; an online reward can then be claimed double. Closing
/// a sign-in tip refreshes the sign-in screen.
/// </summary>
public class UISignTip : MonoBehaviour
{
    public enum TipType
    {
        Sign,
        OnLine
    }

    public Text TxtCoin;
    public Button BtnDouble;
    private TipType m_Type;

    private void Awake()
    {
        TxtCoin = UIRoot.Child<Text>(transform, "TxtCoin");
        BtnDouble = UIRoot.Child<Button>(transform, "BtnDouble");
        BtnDouble.onClick.AddListener(OnClickDouble);
        UIRoot.Child<Button>(transform, "BtnClose").onClick.AddListener(OnClickClose);
    }

    public void Init(string coins, TipType type)
    {
        TxtCoin.text = coins;
        // Only online rewards offer the double claim.
        BtnDouble.gameObject.SetActive(type == TipType.OnLine);
        m_Type = type;
    }

    private void OnClickClose()
    {
        UIRoot.Instance.Close(UIType.UISignTip);
        // Only a sign-in tip refreshes the sign-in view on closing; an online tip does not.
        if (m_Type == TipType.Sign)
            SignSevenDayMgr.Instance.OnRefreshView();
    }

    private void OnClickDouble()
    {
        SignSevenDayMgr signs = SignSevenDayMgr.Instance;
        // The tier comes from the static CurrentID set by the last bonus tap on the sign-in
        // screen.
        signs.GetDoubleOnLineReward(signs.BonusId[UISignSeven.CurrentID - 1]);
    }
}
