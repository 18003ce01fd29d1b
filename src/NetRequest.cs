/*
 * Sends the client's server requests. Most methods forward a function name and string or int
 * arguments to the Java side through ToAndroidJavaClass and return nothing. Others build a JSON
 * body from GlobalStaticData.UserInfoData and send it with TinySDKMgr.RequestHttpInfo, giving the
 * HTTP verb from CommonRequestData, a path and a reply key, which is usually a SendMessageType
 * number as text; these do nothing when no user info is loaded. A few getters read cached user
 * fields and return an empty string when there is none.
 */
using LuaFramework;
using TinySDK;
using TinySDK.IOS;
using HttpsServer;
using HttpsServer.ServerData;
using LitJson;

public class NetRequest : CommonRequestData
{
    public NetRequest()
    {
        
    }
    /// <summary>
    /// 服务器时间戳
    /// </summary>
    public void UserServer_ServerNowTimestamp()
    {
        // Sends only the function name, with no arguments.
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_ServerNowTimestamp");
    }

    /// <summary>
    /// 获取服务器二维码链接
    /// </summary>
    public void UserServer_GetServerQrcode()
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetServerQrcode");
    }
    /// <summary>
    /// 用户邀请任务
    /// </summary>
    public void UserServer_GetUserTaskInvite(string code)
    {
        // The invite code is forwarded unchanged.
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetUserTaskInvite", code);
    }

    /// <summary>
    /// 获取用户信息
    /// </summary>
    public void UserServer_GetWeChatUserInfo()
    {
    }

    /// <summary>
    /// 获取金币变化记录
    /// </summary>
    public void UserServer_GetUserCoinRecord()
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetUserCoinRecord");
    }

    /// <summary>
    /// 获取累计金币变化记录
    /// </summary>
    public void UserServer_GetTotalCashRecord()
    {
        // Sends the fixed activity id "1797", the same one GetCashTodayRecordReal uses.
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetTotalCashRecord", "1797");
    }

    /// <summary>
    /// 完成任务信息
    /// </summary>
    /// <param name="taskId">Task identifier.</param>
    public void TaskServer_FinishTaskInfo(string taskId)
    {
        // The task id is forwarded as given.
        ToAndroidJavaClass.Instance.CallJavaFunction("TaskServer_FinishTaskInfo", taskId);
    }
    /// <summary>
    /// 获取双倍奖励
    /// </summary>
    /// <param name="taskId">Task identifier.</param>
    public void TaskServer_GetRewardMore(string taskId)
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("TaskServer_GetRewardMore", taskId);
    }


    /// <summary>
    /// 获取普通奖励
    /// </summary>
    /// <param name="taskId">Task identifier.</param>
    public void TaskServer_GetRewardNormal(string taskId)
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("TaskServer_GetRewardNormal", taskId);
    }

    /// <summary>
    /// 获取双倍奖励
    /// </summary>
    /// <param name="taskId">Task identifier.</param>
    public void TaskServer_GetLevelRewardMore(string taskId)
    {
        // The level-reward calls also send the last unlocked level as text, e.g. a
        // LastLevelUnlocked of 7 sends "7".
        ToAndroidJavaClass.Instance.CallJavaFunction("TaskServer_GetLevelRewardMore", taskId, PlayerData.LastLevelUnlocked.ToString());
    }


    /// <summary>
    /// 获取普通奖励
    /// </summary>
    /// <param name="taskId">Task identifier.</param>
    public void TaskServer_GetLevelRewardNormal(string taskId)
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("TaskServer_GetLevelRewardNormal", taskId, PlayerData.LastLevelUnlocked.ToString());
    }

    /// <summary>
    /// 获取普通奖励
    /// </summary>
    /// <param name="taskId">Task identifier.</param>
    public void TaskServer_GetShopRewardNormal(string taskId, string Level)
    {
        // Calls the same Java function as TaskServer_GetLevelRewardNormal, but with a level
        // supplied by the caller instead of LastLevelUnlocked.
        ToAndroidJavaClass.Instance.CallJavaFunction("TaskServer_GetLevelRewardNormal", taskId, Level);
    }

    /// <summary>
    /// 领取关卡金币
    /// </summary>
    /// <param name="taskId">Task identifier.</param>
    public void TaskServer_GetRandomCoin(string taskId)
    {
        // Forwards only the task id.
        ToAndroidJavaClass.Instance.CallJavaFunction("TaskServer_GetRandomCoin", taskId);
    }

    /// <summary>
    /// 上报通关关卡
    /// </summary>
    /// <param name="level">Level.</param>
    public void UserServer_ReportPlayerLevel(string level)
    {
        // The level text is sent as the caller gives it.
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_ReportPlayerLevel", level);
    }

    /// <summary>
    /// 获取一组任务信息
    /// </summary>
    public void TaskServer_GetTaskInfos(string taskType)
    {
        // The task type string is forwarded unchanged.
        ToAndroidJavaClass.Instance.CallJavaFunction("TaskServer_GetTaskInfos", taskType);
    }


    /// <summary>
    /// 获取任务状态机，包括任务领取任务
    /// </summary>
    public void TaskServer_GetTaskStatusInfos()
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("TaskServer_GetTaskStatusInfos");
    }
    /// <summary>
    /// 获取每日签到任务信息
    /// </summary>
    public void SignInServer_RequestSignInInfo()
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("SignInServer_RequestSignInInfo");
    }
    /// <summary>
    /// 获取新手签到任务信息
    /// </summary>
    public void SignInServer_RequestSignInNewInfo()
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("SignInServer_RequestSignInNewInfo");
    }
    /// <summary>
    /// 新手签到奖励领取
    /// </summary>
    public void SignInServer_GetSignNewReward(string taskId)
    {
        // Only the task id is sent; the daily and make-up sign-in calls below also send the
        // current day.
        ToAndroidJavaClass.Instance.CallJavaFunction("SignInServer_GetSignNewReward", taskId);
    }


    /// <summary>
    /// 每日签到奖励领取
    /// </summary>
    public void SignInServer_GetSignRedReward(string taskId, string currentDay)
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("SignInServer_GetSignRedReward", taskId, currentDay);
    }

    /// <summary>
    /// 补签奖励领取
    /// </summary>
    public void SignInServer_GetReSignReward(string taskId, string currentDay)
    {
        // Same argument shape as the daily sign-in reward, but a different Java function.
        ToAndroidJavaClass.Instance.CallJavaFunction("SignInServer_GetReSignReward", taskId, currentDay);
    }

    /// <summary>
    /// 请求刷新签到金币
    /// </summary>
    public void JustUpdateSignCoin()
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("JustUpdateSignCoin");
    }

    /// <summary>
    /// 开始挂机状态
    /// </summary>
    public void DoWorkServer_StartWorkingStatus(string taskId)
    {
        // Start, end and get-time all send the same single task id to different Java functions.
        ToAndroidJavaClass.Instance.CallJavaFunction("DoWorkServer_StartWorkingStatus", taskId);
    }
    /// <summary>
    /// 结束挂机状态
    /// </summary>
    public void DoWorkServer_EndWorkingStatus(string taskId)
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("DoWorkServer_EndWorkingStatus", taskId);
    }
    /// <summary>
    /// 获取挂机时间
    /// </summary>
    public void DoWorkServer_GetWorkingTime(string taskId)
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("DoWorkServer_GetWorkingTime", taskId);
    }

    public void UserServer_ChangeUserCoin(string count)
    {
        // Both coin-change calls use the same Java function and differ only in the fixed id,
        // "1789" here and "1795" for the ad variant. A null count throws before the call is made.
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_ChangeUserCoin", "1789", count.ToString());
    }

    public void UserServer_WatchAdChangeUserCoin(string count)
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_ChangeUserCoin", "1795", count.ToString());
    }

    public void UserServer_GetInviteFriendInfo()
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetInviteFriendInfo");
    }

    public void UserServer_GetInviteIncomeList(int page = 1)
    {
        // The page number is passed as an int, defaulting to 1.
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetInviteIncomeList", page);
    }

    public void UserServer_SetUserExtendInfo(string luckyCount)
    {
        // The value is forwarded unchanged.
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_SetUserExtendInfo", luckyCount);
    }
    public void UserServer_GetUserExtendInfo()
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetUserExtendInfo");
    }

    /// <summary>
    /// 获取贡献的任务使用章数
    /// </summary>
    public void UserServer_GetInviteIncomeInfo()
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetInviteIncomeInfo");
    }

    /// <summary>
    /// 获取邀请者信息
    /// </summary>
    public void UserServer_GetInviteFatherInfo()
    {
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetInviteFatherInfo");
    }

    /// <summary>
    /// 获取用户信息
    /// </summary>
    public string UserServer_GetUserCoinCount()
    {
        // Gives an empty string when no user info is loaded; otherwise it returns the cached field
        // as stored. The code and mobile getters follow the same rule.
        string resultStr = string.Empty;
        if (GlobalStaticData.UserInfoData != null)
        {
            resultStr = GlobalStaticData.UserInfoData.coin;
        }
        return resultStr;
    }

    public string UserServer_GetUserCode()
    {
        string resultStr = string.Empty;
        if (GlobalStaticData.UserInfoData != null)
        {
            resultStr = GlobalStaticData.UserInfoData.code;
        }
        return resultStr;
    }

    public string UserServer_GetUserMobile()
    {
        string resultStr = string.Empty;
        if (GlobalStaticData.UserInfoData != null)
        {
            resultStr = GlobalStaticData.UserInfoData.mobile;
        }
        return resultStr;
    }

    public string AppIdentifier()
    {
        // Application.identifier is the app's bundle or package identifier.
        return UnityEngine.Application.identifier;
    }

    /// <summary>
    /// 获取特殊的狗狗
    /// </summary>
    public void UserServer_GetDogSpecialResult()
    {
        // Reads UserInfoData.id with no null check, so user info must be loaded before this and
        // the other id-based calls below.
        int app_id = GlobalStaticData.UserInfoData.id;
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetDogSpecialResult", app_id);
    }
    
    /// <summary>
    /// 获取个人的狗狗
    /// </summary>
    public void UserServer_GetSpecialDogInfoSelf()
    {
        int app_id = GlobalStaticData.UserInfoData.id;
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetSpecialDogInfoSelf", app_id);
    }

    /// <summary>
    /// 获取跑马灯数据
    /// </summary>
    public void UserServer_GetMarqueeDataInfo()
    {
        int app_id = GlobalStaticData.UserInfoData.id;
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetMarqueeDataInfo", app_id);
    }
    /// <summary>
    /// 获取跑马灯数据
    /// </summary>
    public void UserServer_GetMarqueeDataInfoReal()
    {
        // Uses the fixed activity id "1796", the same one UserServer_FinishTaskCombine sends.
        string activityId = "1796";
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetMarqueeDataInfoReal", activityId);
    }
    /// <summary>
    /// 获取今日提现排行数据
    /// </summary>
    public void UserServer_GetCashTodayRecord()
    {
        int app_id = GlobalStaticData.UserInfoData.id;
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetCashTodayRecord", app_id);
    }
    /// <summary>
    /// 获取今日提现排行数据
    /// </summary>
    public void UserServer_GetCashTodayRecordReal()
    {
        string activityId = "1797";
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_GetCashTodayRecordReal", activityId);
    }

    /// <summary>
    /// 合并任务
    /// </summary>
    public void UserServer_FinishTaskCombine()
    {
        string activityId = "1796";
        ToAndroidJavaClass.Instance.CallJavaFunction("UserServer_FinishTaskCombine", activityId);
    }
    /// <summary>
    /// 获取提现页面数据
    /// </summary>
    public void UserServer_GetTiXian()
    {
        if (GlobalStaticData.UserInfoData != null)
        {
            RequestNormalTokenSerialized config = new RequestNormalTokenSerialized();
            config.token = GlobalStaticData.UserInfoData.token;
            string sendInfo = JsonMapper.ToJson(config);
            // Sends a token-only JSON body by GET and routes the reply under
            // UserServer_GetCashTodayRecord's number, so the same subscribers as the Java-based
            // cash-record call receive it.
            TinySDKMgr.RequestHttpInfo(requestMode_Get, "/task/cashes/index", ((int)SendMessageType.UserServer_GetCashTodayRecord).ToString(), sendInfo);
        }
    }

    /// <summary>
    /// 获取红包奖励列表数据
    /// </summary>
    public void UserServer_ServerEnvelopePrizeList()
    {
        if (GlobalStaticData.UserInfoData != null)
        {
            RequestEnvelopePrizeListSerialized config = new RequestEnvelopePrizeListSerialized();
            // The prize list sends only the app id, with no token.
            config.app_id = GlobalStaticData.UserInfoData.app.ToString();
            string sendInfo = JsonMapper.ToJson(config);
            TinySDKMgr.RequestHttpInfo(requestMode_Get, "/task/prizes/list", ((int)SendMessageType.UserServer_GetEnvelopeStorePrize).ToString(), sendInfo);
        }
    }

   /// <summary>
    /// 获取红包活动数据
    /// </summary>
    public void UserServer_ServerEnvelopeStoreList(int activity_id)
    {
        if (GlobalStaticData.UserInfoData != null)
        {
            RequestEnvelopeStoreListSerialized config = new RequestEnvelopeStoreListSerialized();
            config.app_id = GlobalStaticData.UserInfoData.app.ToString();
            config.token = GlobalStaticData.UserInfoData.token;
            // The activity id is sent as text in lid, together with the app id and token, by POST.
            config.lid = activity_id.ToString();
            string sendInfo = JsonMapper.ToJson(config);
            TinySDKMgr.RequestHttpInfo(requestMode_Post, "/task/prizes/store", ((int)SendMessageType.UserServer_GetEnvelopePrizeStore).ToString(), sendInfo);
        }
    }
    
   /// <summary>
    /// 请求领取红包数据
    /// </summary>
    public void UserServer_ServerGetEnvelope(int activity_id)
    {
        if (GlobalStaticData.UserInfoData != null)
        {
            RequestGetEnvelopeSerialized config = new RequestGetEnvelopeSerialized();
            // Only lid is sent, with no token or app id.
            config.lid = activity_id.ToString();
            string sendInfo = JsonMapper.ToJson(config);
            TinySDKMgr.RequestHttpInfo(requestMode_Get, "/task/prizes/prize-log", ((int)SendMessageType.UserServer_GetEnvelopePrizeLog).ToString(), sendInfo);
        }
    }

    /// <summary>
    /// 请求任务状态变化
    /// </summary>
    private void Request_TaskInfo(string serverKey, string taskId, string status, string coinCount = "")
    {
        if (GlobalStaticData.UserInfoData != null)
        {
            // The key is compared with the enum member's name, not its number, so only a key
            // written as that name subscribes OnSuccessChangeCoin. Removing before adding keeps at
            // most one subscription when the method is called repeatedly.
            if (serverKey == SendMessageType.TaskServer_GetRewardTaskInfo.ToString())
            {
                NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, OnSuccessChangeCoin);
                NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, OnSuccessChangeCoin);
            }
            string sendInfo = string.Empty;
            // The coin field is included only when coinCount is non-empty; otherwise a type
            // without that field is serialized, so the key is absent from the body.
            if (!string.IsNullOrEmpty(coinCount))
            {
                RequestRewardTaskSerialized config = new RequestRewardTaskSerialized();
                config.token = GlobalStaticData.UserInfoData.token;
                config.task_id = taskId;
                config.status = status;
                config.coin = coinCount;
                sendInfo = JsonMapper.ToJson(config);
            }
            else
            {
                RequestRewardTaskNotCoinSerialized config = new RequestRewardTaskNotCoinSerialized();
                config.token = GlobalStaticData.UserInfoData.token;
                config.task_id = taskId;
                config.status = status;
                sendInfo = JsonMapper.ToJson(config);
            }
            // The caller's serverKey is used both as the reply key and for the check above.
            TinySDKMgr.RequestHttpInfo(requestMode_Post, "/task/tasks/coin", serverKey, sendInfo);
        }
    }

    private void OnSuccessChangeCoin(object info)
    {
        // The handler unsubscribes itself on the first success, then asks for a coin refresh with
        // id "1789". An error reply leaves it subscribed until the next Request_TaskInfo removes
        // and re-adds it.
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetRewardTaskInfo, OnSuccessChangeCoin);
        TinySDKMgr.UpdateCoinCount("1789");
    }

    /// <summary>
    /// 请求挂机状态变化
    /// </summary>
    private void Request_WorkingStatus(string serverKey, string taskId, string type)
    {
        if (GlobalStaticData.UserInfoData != null)
        {
            RequestWorkingStatusSerialized config = new RequestWorkingStatusSerialized();
            config.token = GlobalStaticData.UserInfoData.token;
            config.task_id = taskId;
            // The status type is sent as the caller gives it, along with the token and task id, by
            // POST.
            config.type = type;
            string sendInfo = JsonMapper.ToJson(config);
            TinySDKMgr.RequestHttpInfo(requestMode_Post, "/task/work-tasks/set-time", serverKey, sendInfo);
        }
    }

    /// <summary>
    /// Public, static and writable, so any code can replace this host string at run time.
    /// </summary>
    public static string ThirdHost = "http://game-api.example";
}
