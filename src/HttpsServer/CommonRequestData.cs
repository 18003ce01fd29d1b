using UnityEngine;

namespace HttpsServer
{
    /// <summary>
    /// String codes sent as request parameters. NetRequest derives from this class so its request
    /// methods can use the codes unqualified. The same value means different things in different
    /// groups: "1" is both a finish status and a special-task type. A code is only meaningful
    /// within its own group.
    /// </summary>
    public abstract class CommonRequestData
    {
        #region 请求方式
        public const string requestMode_Get = "get";
        public const string requestMode_Post = "post";
        #endregion

        #region 完成任务状态
        /// <summary>
        /// 完成任务
        /// </summary>
        public const string finishTaskStatus = "1";
        /// <summary>
        /// 领取奖励
        /// </summary>
        public const string getRewardTaskStatus = "2";
        #endregion

        #region 特殊任务状态
        /// <summary>
        /// 特殊任务
        /// </summary>
        public const string specialTaskStatus = "1";
        /// <summary>
        /// 新手任务
        /// </summary>
        public const string noviceTaskStatus = "2";
        /// <summary>
        /// 每日任务
        /// </summary>
        public const string dailyTaskStatus = "3";
        #endregion

        #region 挂机状态
        /// <summary>
        /// 开始工作
        /// </summary>
        public const string startWorkStatus = "1";
        /// <summary>
        /// 结束工作
        /// </summary>
        public const string endWorkStatus = "0";
        #endregion

        /// <summary>
        /// 测试app数值
        /// </summary>
        public const string TestSelfApp = "20";

    }

    /// <summary>
    /// LitJson uses the field names as JSON keys, so renaming a field changes the request the
    /// server receives.
    /// </summary>
    public class ReportPlayerLevel
    {
        public string extend;
    }

    /// <summary>
    /// 领取金币结构体
    /// </summary>
    public class GetRandomCoin
    {
        /// <summary>
        /// 授权令牌
        /// </summary>
        public string token;
        /// <summary>
        /// 应用标识
        /// </summary>
        public string app_id;
        /// <summary>
        /// 任务标识
        /// </summary>
        public string task_id;
    }
}
