/*
 * Loads the list of timed envelope events from the server, turns each into an id plus start and
 * end seconds-of-day, and sorts them by start time. AllActivityCount marks the current event. That
 * index picks the event for both the claim request and the recipient-list request. A successful
 * claim fetches that event's recipients and then advances the index; the once-per-second countdown
 * check also advances it when the current event's window has passed. Each network call drops any
 * earlier handler pair, adds it, sends, and removes the pair again in both callbacks, so handlers
 * live for one response.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class EnvelopeManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static EnvelopeManager mInstance;

    private List<mEnvelopeItem> mAllEnvelopeList = new List<mEnvelopeItem>();

    /// <summary>
    /// Last claim result from FinishSuccess2, whatever its code; handed out by GetMyEnve.
    /// </summary>
    private mGetEnve mSelfGetEnve;

    private List<mEnveItem> mAllEnveItemList = new List<mEnveItem>();

    /// <summary>
    /// Unix epoch; GetCurrentTime measures UtcNow from here.
    /// </summary>
    private DateTime mStartTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);

    /// <summary>
    /// Seconds accumulated by UpdateControlIsShowIcon since its last check; reset to 0 once it
    /// passes ControlTime.
    /// </summary>
    private float mControlTime = 0.0f;

    /// <summary>
    /// Filled by DealWithStructList and sorted by ascending StartTime, so index order is start
    /// order.
    /// </summary>
    private List<mActivtyStruct> ActivityStructList = new List<mActivtyStruct>();

    private int mActivityCount = 0;

    private bool IsHaveActivity;

    private float ControlTime = 1;

    /// <summary>
    /// Index of the current event in ActivityStructList. Claims and ended windows move it forward,
    /// and IsReallyCanClick clamps it to the list count.
    /// </summary>
    private int AllActivityCount;

    /// <summary>
    /// True until the countdown icon has been shown for the coming event. It flips back to true
    /// when that event starts, so the next event can show it again.
    /// </summary>
    private bool IsNeedShowIcon = true;

    /// <summary>
    /// Looked up lazily and cached on the first tick that finds an open UIEnvelopeShow.
    /// </summary>
    private UIEnvelopeShow mCurrentUI;

    void Awake()
    {
        mInstance = this;
        AllActivityCount = 0;
        mActivityCount = 0;
    }

    // Use this for initialization
    void Start()
    {
        RequestEnvelopePrizeList();
    }

    private void RequestEnvelopePrizeList()
    {
        // Keeps the manager, its event list and its index alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        // Removing before adding keeps a repeated call from registering the same handlers twice.
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_RequestEnvelopePrizeList, FinishSuccess,
            FinishFaied);
        
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.UserServer_RequestEnvelopePrizeList, FinishSuccess,
            FinishFaied);
        NetManager.Instance.RequestServer.UserServer_ServerEnvelopePrizeList();
    }

    private void FinishSuccess(object jsonData)
    {
        mEnvelopeItemInfo mInfo = JsonMapper.ToObject<mEnvelopeItemInfo>(jsonData.ToString());
        // An empty or missing data list leaves the previous events and sorted list untouched.
        if (mInfo != null && mInfo.data != null && mInfo.data.Count > 0)
        {
            mAllEnvelopeList.Clear();
            mAllEnvelopeList.AddRange(mInfo.data);
            if (mAllEnvelopeList.Count > 0)
            {
                DealWithStructList();
            }

        }

        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_RequestEnvelopePrizeList, FinishSuccess,
            FinishFaied);
    }

    private void FinishFaied(object jsonData)
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_RequestEnvelopePrizeList, FinishSuccess,
            FinishFaied);
    }



    /// <summary>
    ///     请求微信红包获取记录
    /// </summary>
    public void RequestmEnveItemInfoList()
    {
        UIRoot.Instance.Open(UIType.UIcLoading);

        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_RequestEnvelopeStoreList, FinishSuccess2, FinishFaied2);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.UserServer_RequestEnvelopeStoreList, FinishSuccess2, FinishFaied2);

        // Once the index has run past the end, the request falls back to the last event's id.
        if (AllActivityCount >= ActivityStructList.Count)
        {
            NetManager.Instance.RequestServer.UserServer_ServerEnvelopeStoreList(ActivityStructList[ActivityStructList.Count - 1].ActivityId);
        }
        else
        {
           
            NetManager.Instance.RequestServer.UserServer_ServerEnvelopeStoreList(ActivityStructList[AllActivityCount].ActivityId);
        }
    }

    private void FinishSuccess2(object jsonData)
    {
        UIRoot.Instance.Close(UIType.UIcLoading);

        mGetEnveInfo mInfo = JsonMapper.ToObject<mGetEnveInfo>(jsonData.ToString());
        if (mInfo != null && mInfo.data != null)
        {
            // Code 0 means the claim succeeded: store the result, fetch this event's recipient list
            // and move to the next event.
            if (mInfo.data.code == 0)
            {
                mSelfGetEnve = mInfo.data;
                // Called before the increment, so the recipient request uses the same event id as
                // the claim.
                RequestmGetEnveInfoList();
                AllActivityCount++;
            }
            else
            {
                mSelfGetEnve = mInfo.data;
                // Code 1 skips to the next event, but only when the envelope UI is open.
                if (mInfo.data.code == 1)
                {
                    UIEnvelopeShow mShow = UIRoot.Instance.GetUIByType(UIType.UIEnvelopeShow) as UIEnvelopeShow;
                    if (mShow != null)
                    {
                        AllActivityCount++;
                        Singleton<ApplicationManager>.Instance.AlertNoMorePark("已参与过该活动或红包被抢光了");
                    }

                }
                else
                {
                    UIEnvelopeShow mShow = UIRoot.Instance.GetUIByType(UIType.UIEnvelopeShow) as UIEnvelopeShow;
                    if (mShow != null)
                    {
                        Singleton<ApplicationManager>.Instance.AlertNoMorePark("你来晚了，活动结束了");
                    }
                }
            }
        }
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_RequestEnvelopeStoreList, FinishSuccess2, FinishFaied2);
    }

    private void FinishFaied2(object jsonData)
    {
        UIRoot.Instance.Close(UIType.UIcLoading);

        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_RequestEnvelopeStoreList, FinishSuccess2, FinishFaied2);
    }

    public void RequestmGetEnveInfoList()
    {
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_RequestGetEnvelope, FinishSuccess3, FinishFaied3);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.UserServer_RequestGetEnvelope, FinishSuccess3, FinishFaied3);

        if (AllActivityCount >= ActivityStructList.Count)
        {
            NetManager.Instance.RequestServer.UserServer_ServerGetEnvelope(ActivityStructList[ActivityStructList.Count - 1].ActivityId);
        }
        else
        {
            NetManager.Instance.RequestServer.UserServer_ServerGetEnvelope(ActivityStructList[AllActivityCount].ActivityId);
        }
    }

    private void FinishSuccess3(object jsonData)
    {
        // Recipients are replaced only when the reply has at least one entry; only then is the
        // open UI asked to show them.
        mEnveItemInfo mInfo = JsonMapper.ToObject<mEnveItemInfo>(jsonData.ToString());
        if (mInfo != null && mInfo.data != null && mInfo.data.Count > 0)
        {
            mAllEnveItemList.Clear();
            mAllEnveItemList.AddRange(mInfo.data);

            UIEnvelopeShow mShow = UIRoot.Instance.GetUIByType(UIType.UIEnvelopeShow) as UIEnvelopeShow;
            if (mShow != null)
            {
                mShow.OpenMyItemUI();
            }
        }

        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_RequestGetEnvelope, FinishSuccess3, FinishFaied3);
    }

    private void FinishFaied3(object jsonData)
    {


        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.UserServer_RequestGetEnvelope, FinishSuccess3, FinishFaied3);
    }



    /// <summary>
    /// With no argument, returns the current UTC time of day in seconds; otherwise reduces the
    /// given epoch seconds the same way. Example: 90061 gives 3661, which is 01:01:01.
    /// </summary>
    public double GetCurrentTime(double mTime = 0)
    {
        if (mTime == 0)
        {
            return (DateTime.UtcNow - mStartTime).TotalSeconds%86400;
        }
        else
        {
            return mTime % 86400;
        }
    }

    private void DealWithStructList()
    {
        ActivityStructList.Clear();
        foreach (mEnvelopeItem item in mAllEnvelopeList)
        {
            mActivtyStruct mActi;
            mActi = new mActivtyStruct();
            // int.Parse and double.Parse throw on non-numeric strings. Start and end keep only
            // their time of day, so events are compared within a single day.
            mActi.ActivityId = int.Parse(item.id);
            mActi.StartTime = GetCurrentTime(double.Parse(item.start_time));
            mActi.EndTime = GetCurrentTime(double.Parse(item.end_time));
            ActivityStructList.Add(mActi);
        }
        mActivityCount = ActivityStructList.Count;
        // Lists of zero or one item need no sort.
        if (mActivityCount > 1)
        {
            // The comparer puts earlier start times first.
            ActivityStructList.Sort(ComPareStructList);
        }
        IsHaveActivity = true;
    }

    public bool IsActivity()
    {
        // True once events have loaded and the index has not passed the last one.
        return IsHaveActivity && AllActivityCount < mActivityCount;
    }


    /// <summary>
    /// Meant to be called with frame deltas; does its work at most about once per ControlTime
    /// second.
    /// </summary>
    public void UpdateControlIsShowIcon(float mDelatime)
    {
        mControlTime += mDelatime;
        if (mControlTime > ControlTime)
        {
            mControlTime = 0;
            double nowTime = GetCurrentTime();
            // mControl is negative before the current event starts, and mControl2 is the event's
            // length.
            double mControl = nowTime - ActivityStructList[AllActivityCount].StartTime;
            double mControl2 = ActivityStructList[AllActivityCount].EndTime - ActivityStructList[AllActivityCount].StartTime;
            // Matches only the last 3600 seconds before the start. The first matching tick shows
            // the icon; later ticks refresh the countdown.
            if(mControl <0 && mControl > -3601)
            {
                if (IsNeedShowIcon)
                {
                    IsNeedShowIcon = false;
                    UIRoot.Instance.uiMain.ControlEnveLopeIconActive(true);
                }
                else
                {
                    // Seconds left until the start. Example: 125 gives 2.083 as TimeNow / 60 and 5
                    // as TimeNow % 60.
                    double TimeNow = (-1) * mControl;

                    UIRoot.Instance.uiMain.ReFreshEnveLopeIconText(TimeNow / 60, TimeNow % 60);



                    if(mCurrentUI == null)
                    {
                        mCurrentUI = UIRoot.Instance.GetUIByType(UIType.UIEnvelopeShow) as UIEnvelopeShow;
                    }
                    if(mCurrentUI != null)
                    {
                        mCurrentUI.RefreshTextUI(TimeNow / 60, TimeNow % 60);
                    }
                    
                }
            }
            else if(mControl >=0 && mControl <= mControl2)
            {
                // On the first tick inside the window, hides the icon and refreshes the open UI
                // once.
                if (!IsNeedShowIcon)
                {
                    IsNeedShowIcon = true;
                    UIRoot.Instance.uiMain.ControlEnveLopeIconActive(false);
                    if (mCurrentUI == null)
                    {
                        mCurrentUI = UIRoot.Instance.GetUIByType(UIType.UIEnvelopeShow) as UIEnvelopeShow;
                    }
                    if (mCurrentUI != null)
                    {
                        mCurrentUI.JustUIFrefresh();
                    }
                }
            }
            else if(mControl > 0 && mControl > mControl2)
            {
                AllActivityCount = AllActivityCount + 1;
            }
            
        }
    }


    /// <summary>
    /// Orders by StartTime ascending for List.Sort, returning 1, 0 or -1.
    /// </summary>
    public int ComPareStructList(mActivtyStruct itema, mActivtyStruct itemb)
    {

        if (itema.StartTime > itemb.StartTime)
        {
            return 1;
        }
        else if (itema.StartTime == itemb.StartTime) return 0;
        else return -1;
    }

    /// <summary>
    /// -1 为不是 0为正在 1为预告 2为过期
    /// </summary>
    public int IsReallyCanClick()
    {
        if (!IsHaveActivity)
        {
            return -1;
        }

        if (ActivityStructList != null)
        {
            if (ActivityStructList.Count <= AllActivityCount)
            {
                // Clamps the index so that index minus one is the last event.
                AllActivityCount = ActivityStructList.Count;
                double nowTime = GetCurrentTime();
                double mControl = nowTime - ActivityStructList[AllActivityCount - 1].EndTime;
                if (mControl > 0)
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
            else if (ActivityStructList.Count > AllActivityCount)
            {
                double nowTime = GetCurrentTime();
                double mControl = nowTime - ActivityStructList[AllActivityCount].StartTime;
                double mControl2 = ActivityStructList[AllActivityCount].EndTime - ActivityStructList[AllActivityCount].StartTime;
                if (mControl >= 0 && mControl <= mControl2)
                {
                    return 0;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// True when the current event starts within the next 3600 seconds. Example: start 36000 and
    /// now 34000 give -2000, so it returns true.
    /// </summary>
    public bool IsLinJInYiXiaoShi()
    {
        if (!IsHaveActivity)
        {
            return false;
        }

        if (ActivityStructList != null && ActivityStructList.Count > AllActivityCount)
        {
            double nowTime = GetCurrentTime();
            double mControl = nowTime - ActivityStructList[AllActivityCount].StartTime;
            if (mControl < 0 && mControl > -3601)
            {
                return true;
            }
        }
        return false;
    }




    public mGetEnve GetMyEnve()
    {
        return mSelfGetEnve;
    }

    /// <summary>
    /// Returns the live list that FinishSuccess3 clears and refills.
    /// </summary>
    public List<mEnveItem> GetmyEnveItemList()
    {
        return mAllEnveItemList;
    }
}


/// <summary>
/// Response wrapper for the event list. JsonMapper fills fields by matching JSON key names.
/// </summary>
[Serializable]
public class mEnvelopeItemInfo
{
    public int code;

    public string message;

    public List<mEnvelopeItem> data;
}


[Serializable]
public class mEnveItemInfo
{
    public int code;

    public string message;

    public List<mEnveItem> data;
}

/// <summary>
/// Claim response wrapper; its data carries the claim's own code.
/// </summary>
[Serializable]
public class mGetEnveInfo
{
    public int code;

    public string message;

    public mGetEnve data;
}


/// <summary>
/// Every field is a string. DealWithStructList parses only id, start_time and end_time.
/// </summary>
[Serializable]
public class mEnvelopeItem
{
    public string id;
    public string lottery_id;
    public string consume_coin;
    public string total_people;
    public string consume_people;
    public string start_time;
    public string end_time;
    public string min;
    public string max;
    public string l_date;
    public string status;

    public string data;


    public string create_time;
    public string update_time;

    public bool user_flag;

    public int end_flag;
}

/// <summary>
/// Nested log record of a recipient entry, with numeric fields in place of strings.
/// </summary>
[Serializable]
public class mEnvelopeLog
{
    public int id;
    public int lottery_id;
    public int total_coin;
    public int consume_coin;
    public int total_people;
    public int consume_people;
    public long start_time;
    public long end_time;
    public int min;
    public int max;
    public int l_date;
    public int status;
    public string data;

    public long create_time;
    public long update_time;
}

/// <summary>
/// One recipient record shown in the open UI, with its log nested.
/// </summary>
[Serializable]
public class mEnveItem
{
    public string id;
    public string lottery_log_id;
    public string tuid;
    public string coin;
    public string l_date;
    public string create_time;
    public string update_time;

    public string ava;
    public string nickname;
    public mEnvelopeLog log;

}
/// <summary>
/// Claim result. FinishSuccess2 treats code 0 as success, 1 as already joined or emptied, and any
/// other value as ended.
/// </summary>
[Serializable]
public class mGetEnve
{
    public int code;

    public string msg;

    public int coin;

}
