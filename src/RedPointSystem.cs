/*
 * Builds a tree of RedPointNode from the dotted paths in lstRedPointTreeList under a root named by
 * RedPointConst.main, and routes counts to it by path. The static root stays null until mInstance
 * is first read or InitRedPointTreeNode is called. Items bind a callback to a leaf with
 * SetRedPointNodeCallBack and ask UpdateRedPointByRedType to recompute. The per-type checks decide
 * on 0 or 1 and pass it to SetInvoke, which walks the path and sets the count on the last node.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 红点提醒系统
/// </summary>
public class RedPointSystem  {

    private static RedPointSystem Instance;
    public delegate void OnPointNumChange(RedPointNode node);
    private static RedPointNode mRootNode;

    private RedPointSystem()
    {

    }
    public static RedPointSystem mInstance
    {
        get
        {
            if(Instance==null)
            {
                Instance = new RedPointSystem();
                InitRedPointTreeNode();
            }
            return Instance;
        }
    }
    /// <summary>
    /// 存储红点树
    /// </summary>
    static List<string> lstRedPointTreeList = new List<string> {RedPointConst.main,RedPointConst.lottery, RedPointConst.sign, RedPointConst.CombineNewDog };
    /// <summary>
    /// 初始化红点树
    /// </summary>
    public static void InitRedPointTreeNode()
    {
        mRootNode = new RedPointNode();
        mRootNode.nodeName = RedPointConst.main;  //初始化根节点
        //初始化子节点
        foreach (string strNode in lstRedPointTreeList)
        {
            RedPointNode mCurNode = mRootNode;
            string[] strs = strNode.Split('.');
            // Shared prefixes reuse existing nodes, so "Main.Lottery" starts at the root and adds
            // Lottery below it. The bare "Main" entry has one segment and adds nothing.
            if (strs[0].Equals(mRootNode.nodeName))
            {
                if (strs.Length > 1)
                {
                    for (int i = 1; i < strs.Length; i++)
                    {
                        if (!mCurNode.dicChilds.ContainsKey(strs[i]))
                        {
                            mCurNode.dicChilds.Add(strs[i], new RedPointNode());
                        }
                        mCurNode.dicChilds[strs[i]].nodeName = strs[i];
                        mCurNode.dicChilds[strs[i]].parent = mCurNode;//设置子节点的父节点
                        mCurNode = mCurNode.dicChilds[strs[i]];
                    }
                }
            }
            else
            {
                Debug.LogError("RedPointTree Root Node Error:" + strNode);
            }
        }
    }
    /// <summary>
    /// 设置回调红点
    /// </summary>
    /// <param name="strNode"></param>
    /// <param name="callBack"></param>
    public void SetRedPointNodeCallBack(string strNode, OnPointNumChange callBack)
    {
        string[] strs = strNode.Split('.');
        // A root-only path binds nothing and simply returns, logging only when the name is not the
        // root.
        if (strs.Length == 1)
        {
            if (!strs[0].Equals(RedPointConst.main))
            {
                Debug.LogError("Get Wrong Root Node!  " + strNode);
            }
            return;
        }
        RedPointNode mCheckNode = mRootNode;
        for (int i = 1; i < strs.Length; i++)
        {
            if (!mCheckNode.dicChilds.ContainsKey(strs[i]))
            {
                Debug.LogError("Does Not Contains Child Node :" + strs[i]);
                return;
            }
            mCheckNode = mCheckNode.dicChilds[strs[i]];
            if (i == strs.Length - 1)
            {
                // Plain assignment: a later registration for the same node replaces the earlier
                // callback, so only the last bound item is notified.
                mCheckNode.numChangeFunc = callBack;
            }
        }
    }
    /// <summary>
    /// 激活红点
    /// </summary>
    /// <param name="strNode"></param>
    /// <param name="rpNum"></param>
    public void SetInvoke(string strNode, int rpNum)
    {
        string[] strs = strNode.Split('.');
        // For the bare root path the loop below does not run and no count is set.
        if (strs.Length == 1 && !strs[0].Equals(RedPointConst.main))
        {
            Debug.LogError("Get Wrong Root Node! " + strs[0]);
            return;
        }
        RedPointNode mCheckNode = mRootNode;
        for (int i = 1; i < strs.Length; i++)
        {
            if (!mCheckNode.dicChilds.ContainsKey(strs[i]))
            {
                Debug.LogError("Does Not Contains Child Node:" + strs[i]);
                return;
            }
            mCheckNode = mCheckNode.dicChilds[strs[i]];
            if (i == strs.Length - 1)
            {
                mCheckNode.SetRedPointNum(rpNum);
            }
        }
    }
    public string GetRedPointConstByIndex(RedPointType  RedType)
    {
       // The enum's integer value indexes the list directly, so value 1 maps to the second entry,
       // "Main.Lottery".
       return  lstRedPointTreeList[(int)RedType];
    }

    /// <summary>
    /// 更新红点状态
    /// </summary>
    /// <param name="RedType"></param>
    public void UpdateRedPointByRedType(RedPointType RedType)
    {

        switch (RedType)
        {
            case RedPointType.Main:

                break;
            case RedPointType.Lottery:
                LotteryGet();
                break;
            case RedPointType.Sign:
                SignGet();
                break;

            case RedPointType.CombineNewDog:
                CombineNewDogGet();
                break;
        }
    }


    public void LotteryGet()
    {
        double nowTime = GameFramework.TimeManager.GetNowTime();
        // Current time is taken as milliseconds since 1970, and only its day of month is compared
        // with the day stored under "IGameLuckyFree", which reads -1 when unset.
        System.DateTime dateTime = new System.DateTime(1970, 1, 1).AddMilliseconds(nowTime);
        bool isNeedShow = false;
        int lastShowTime = RrPlayerPrefs.GetInt("IGameLuckyFree", -1);
        if (lastShowTime != dateTime.Day)
        {
            isNeedShow = true;
        }

        if (isNeedShow)
        {
            SetInvoke(RedPointConst.lottery, 1);
        }
        else
        {
            // On the same day the dot stays on until the stored turn count reaches 10, so 9 shows
            // it and 10 clears it. A different or missing day always shows it.
            int num = RrPlayerPrefs.GetInt("IGameTurnNumber", 0);
            if (num >= 10)
            {
                SetInvoke(RedPointConst.lottery, 0);
            }
            else
            {
                SetInvoke(RedPointConst.lottery, 1);
            }
        }


    }
    /// <summary>
    /// 每日签到红点判断
    /// </summary>
    public void SignGet()
    {
        bool isShow = SignSevenDayMgr.Instance.RedPointShow();
        if(isShow)
        {
            SetInvoke(RedPointConst.sign, 1);
        }
        else
        {
            SetInvoke(RedPointConst.sign, 0);
        }

    }
    /// <summary>
    /// 二合一狗红点 
    /// </summary>
    public void CombineNewDogGet()
    {
        // Same pattern as SignGet, driven by GameTaskMgr.
        bool isShow =GameTaskMgr.Instance.RedPointIsShow();
        if (isShow)
        {
            SetInvoke(RedPointConst.CombineNewDog, 1);
        }
        else
        {
            SetInvoke(RedPointConst.CombineNewDog, 0);
        }
    }
}
