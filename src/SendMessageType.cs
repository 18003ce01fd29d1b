/// <summary>
/// Message ids. A request's reply comes back tagged with one, and NetManager routes it to that
/// id's callbacks by its number. Lua registers further ids of its own (NetManager.AddUpdateServer).
/// </summary>
public enum SendMessageType
{
    Unknown = 0,

    UserServer_ServerNowTimestamp = 1001,
    UserServer_GetSpecialDogInfoSelf = 1002,
    UserServer_GetCashTodayRecord = 1003,
    UserServer_RequestEnvelopePrizeList = 1004,
    UserServer_RequestEnvelopeStoreList = 1005,
    UserServer_RequestGetEnvelope = 1006,

    TaskServer_GetTaskInfos = 2001,
    TaskServer_GetTaskStatusInfos = 2002,
    TaskServer_GetRewardNormal = 2003,
    TaskServer_GetRewardMore = 2004,
    TaskServer_GetLevelRewardNormal = 2005,
    TaskServer_GetLevelRewardMore = 2006,
    TaskServer_GetRandomCoin = 2007,
    TaskServer_GetRewardTaskInfo = 2008,

    SignInServer_RequestSignInNewInfo = 3001,

    // NetRequest tags the envelope replies with these names; they are the ids EnvelopeManager
    // listens on.
    UserServer_GetEnvelopeStorePrize = UserServer_RequestEnvelopePrizeList,
    UserServer_GetEnvelopePrizeStore = UserServer_RequestEnvelopeStoreList,
    UserServer_GetEnvelopePrizeLog = UserServer_RequestGetEnvelope,
}
