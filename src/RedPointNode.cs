using System.Collections.Generic;

/// <summary>
/// The red-dot kinds, in the order of RedPointSystem's tree list, which they index.
/// </summary>
public enum RedPointType
{
    Main,
    Lottery,
    Sign,
    CombineNewDog
}

/// <summary>
/// One dot of the red-dot tree. A count set on a node reaches its callback, and its parent then
/// counts the sum of its children, and so on up to the root.
/// </summary>
public class RedPointNode
{
    public string nodeName;
    public RedPointNode parent;
    public Dictionary<string, RedPointNode> dicChilds = new Dictionary<string, RedPointNode>();
    public RedPointSystem.OnPointNumChange numChangeFunc;
    public int pointNum;

    public void SetRedPointNum(int rpNum)
    {
        pointNum = rpNum;
        if (numChangeFunc != null)
            numChangeFunc(this);
        if (parent != null)
        {
            int sum = 0;
            foreach (RedPointNode child in parent.dicChilds.Values)
                sum += child.pointNum;
            parent.SetRedPointNum(sum);
        }
    }
}

/// <summary>The game's tasks: whether the combine screen's new-dog dot shows, from saved state.</summary>
public class GameTaskMgr
{
    /// <summary>Set above 0 while a newly combined dog has not been looked at.</summary>
    public const string NewDogKey = "CombineNewDog";

    private static GameTaskMgr _instance;

    public static GameTaskMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameTaskMgr();
            }
            return _instance;
        }
    }

    public bool RedPointIsShow()
    {
        return RrPlayerPrefs.GetInt(NewDogKey, 0) > 0;
    }
}

/// <summary>Names of the rewarded ads.</summary>
public static class AdsDefine
{
    public const string SignSeven = "SignSeven";
}
