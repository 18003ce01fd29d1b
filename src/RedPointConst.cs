using UnityEngine;

/// <summary>
/// 红点提醒逻辑
/// </summary>
public class RedPointConst
{
    /// <summary>
    /// UI红点树
    /// </summary>
    public const string main = "Main";

    /// <summary>
    /// 转盘的红点 红点类型：付费抽奖
    /// </summary>
    public const string lottery = "Main.Lottery";
    /// <summary>
    /// 每日签到的红点
    /// </summary>
    public const string sign = "Main.Sign";
    /// <summary>
    /// 每日推荐的显示
    /// </summary>
    public const string CombineNewDog = "Main.CombineNewDog";
}
