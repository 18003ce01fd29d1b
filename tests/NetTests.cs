using System.Collections.Generic;
using GameFramework;
using LuaFramework;
using TinySDK;
using Xunit;

public class NetTests : GameTest
{
    private readonly List<string> m_Got = new List<string>();

    [Fact]
    public void AReplyReachesItsIdsSuccessOrErrorCallbacksByItsCode()
    {
        NetManager.Instance.OnInitNetManager();
        // The success callback gets replies with code 0 and the error callback gets any other
        // code; both receive only the body after the second separator.
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetRandomCoin, s => m_Got.Add("ok " + s), s => m_Got.Add("error " + s));
        int id = (int)SendMessageType.TaskServer_GetRandomCoin;

        // Code 0 goes to the success callback, and code 3 on the next line goes to the error
        // callback.
        NetManager.Instance.OnHttpReceive(id + ";0;{\"coin\":5}");
        NetManager.Instance.OnHttpReceive(id + ";3;{\"msg\":\"no\"}");
        // This id has no registered callback, so its reply adds nothing.
        NetManager.Instance.OnHttpReceive((int)SendMessageType.TaskServer_GetRewardMore + ";0;{}");
        // The body itself holds "id;0;", yet it arrives whole, because only the first two
        // separators split the reply.
        NetManager.Instance.OnHttpReceive(id + ";0;{\"echo\":\"" + id + ";0;\"}");

        Assert.Equal(new[] { "ok {\"coin\":5}", "error {\"msg\":\"no\"}", "ok {\"echo\":\"" + id + ";0;\"}" }, m_Got);
    }

    [Fact]
    public void AnIdTheLuaSideRegistersGetsItsOwnSlot()
    {
        // The hook stands in for the Lua side's proto list. OnInitLuaNetManager calls it, and
        // AddUpdateServer(5001) gives id 5001 a slot that no named SendMessageType member has.
        LuaHelper.GetInstance().Register("CtrlMgr", "RegistProtoList", () => NetManager.Instance.AddUpdateServer(5001));
        NetManager.Instance.OnInitLuaNetManager();
        NetManager.Instance.AddOneReceiveCallBack((SendMessageType)5001, s => m_Got.Add(s));

        NetManager.Instance.OnHttpReceive("5001;0;{\"lua\":1}");

        Assert.Equal(new[] { "{\"lua\":1}" }, m_Got);
    }

    [Fact]
    public void ANonNumberIdIsLoggedAndDropped()
    {
        NetManager.Instance.OnInitNetManager();
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetRandomCoin, s => m_Got.Add(s), s => m_Got.Add(s));

        // An id that is not a number is logged with the raw id and dropped. A reply with no
        // separators logs the protocol error text instead.
        string errors = ErrorsOf(() => NetManager.Instance.OnHttpReceive("20_07;0;{}"));
        string noId = ErrorsOf(() => NetManager.Instance.OnHttpReceive("<html>502</html>"));

        Assert.Contains("20_07", errors);
        Assert.Contains("协议错误", noId);
        Assert.Empty(m_Got);
    }

    [Fact]
    public void ARemovedCallbackNoLongerRuns()
    {
        NetManager.Instance.OnInitNetManager();
        System.Action<string> callback = s => m_Got.Add(s);
        NetManager.Instance.AddOneReceiveCallBack(SendMessageType.TaskServer_GetTaskInfos, callback);
        // The same delegate instance that was added is removed.
        NetManager.Instance.RemoveOneReceiveCallBack(SendMessageType.TaskServer_GetTaskInfos, callback);

        NetManager.Instance.OnHttpReceive((int)SendMessageType.TaskServer_GetTaskInfos + ";0;{}");

        Assert.Empty(m_Got);
    }

    [Fact]
    public void EachHttpRequestSendsItsJsonTaggedWithTheIdItsListenerWaitsOn()
    {
        SignIn();
        NetRequest server = NetManager.Instance.RequestServer;

        // Each call posts JSON to a path and tags it with the SendMessageType id whose listener
        // waits for the reply, as the assertions below pin down call by call.
        server.UserServer_GetTiXian();
        server.UserServer_ServerEnvelopePrizeList();
        server.UserServer_ServerEnvelopeStoreList(9);
        server.UserServer_ServerGetEnvelope(9);

        List<SdkRequest> sent = TinySDKMgr.Requests;
        Assert.Equal(new[] { "/task/cashes/index", "/task/prizes/list", "/task/prizes/store", "/task/prizes/prize-log" }, RequestNames());
        Assert.Equal("{\"token\":\"tok\"}", sent[0].Json);
        Assert.Equal("{\"app_id\":\"20\"}", sent[1].Json);
        // Only the store list carries app id, token and list id together; the get-envelope call
        // sends the list id alone.
        Assert.Equal("{\"app_id\":\"20\",\"token\":\"tok\",\"lid\":\"9\"}", sent[2].Json);
        Assert.Equal("{\"lid\":\"9\"}", sent[3].Json);
        Assert.Equal(((int)SendMessageType.UserServer_GetCashTodayRecord).ToString(), sent[0].ReplyId);
        Assert.Equal(((int)SendMessageType.UserServer_RequestEnvelopePrizeList).ToString(), sent[1].ReplyId);
        Assert.Equal(((int)SendMessageType.UserServer_RequestEnvelopeStoreList).ToString(), sent[2].ReplyId);
        Assert.Equal(((int)SendMessageType.UserServer_RequestGetEnvelope).ToString(), sent[3].ReplyId);
    }

    [Fact]
    public void BridgeRequestsReachTheSdkByMethodNameWithTheirArguments()
    {
        SignIn();
        // The level-reward request passes the unlocked level as its second argument, which shows
        // as 5 in the expected text.
        PlayerData.LastLevelUnlocked = 5;
        NetRequest server = NetManager.Instance.RequestServer;

        server.TaskServer_GetLevelRewardMore("11");
        server.UserServer_GetTotalCashRecord();
        server.SignInServer_GetReSignReward("3", "2");
        server.UserServer_WatchAdChangeUserCoin("50");
        server.UserServer_GetInviteIncomeList();

        Assert.Equal(new[] { "TaskServer_GetLevelRewardMore(11, 5)", "UserServer_GetTotalCashRecord(1797)", "SignInServer_GetReSignReward(3, 2)", "UserServer_ChangeUserCoin(1795, 50)", "UserServer_GetInviteIncomeList(1)" },
            TinySDKMgr.Requests.ConvertAll(r => r.ToString()));
    }

    [Fact]
    public void NothingIsSentAndTheUserReadsEmptyBeforeSignIn()
    {
        // Without SignIn the SDK has no user, so none of these calls sends anything and the user
        // getters return empty strings.
        NetRequest server = NetManager.Instance.RequestServer;

        server.UserServer_GetTiXian();
        server.UserServer_ServerEnvelopePrizeList();
        server.UserServer_ServerEnvelopeStoreList(1);
        server.UserServer_ServerGetEnvelope(1);

        Assert.Empty(TinySDKMgr.Requests);
        Assert.Equal("", server.UserServer_GetUserCoinCount());
        Assert.Equal("", server.UserServer_GetUserCode());
        Assert.Equal("", server.UserServer_GetUserMobile());
    }

    [Fact]
    public void EachSignedInUserKeepsItsOwnSaves()
    {
        // Keys are stored per user key. B sees nothing of A's Level and gets the default 9, and
        // A's values survive B's writes.
        RrPlayerPrefs.SetUserKey("A");
        RrPlayerPrefs.SetInt("Level", 3);
        RrPlayerPrefs.SetString("Name", "a");

        RrPlayerPrefs.SetUserKey("B");
        Assert.False(RrPlayerPrefs.HasKey("Level"));
        Assert.Equal(9, RrPlayerPrefs.GetInt("Level", 9));
        RrPlayerPrefs.SetInt("Level", 5);

        RrPlayerPrefs.SetUserKey("A");
        Assert.Equal(3, RrPlayerPrefs.GetInt("Level"));
        Assert.Equal("a", RrPlayerPrefs.GetString("Name", ""));
    }

    [Fact]
    public void ServerTimeMovesOnWithTheFramesAndARemovedCountdownNeverFires()
    {
        // The server time starts at 1000000 ms. Frames of 0.1 s move it on: 9 frames here and 16
        // below make 2.5 s, giving 1002500 within one ms.
        TimeManager.SetRequestTime(1000000);
        List<int> fired = new List<int>();
        int kept = TimeManager.SetCountDown(1, id => fired.Add(id), null);
        int removed = TimeManager.SetCountDown(1, id => fired.Add(id), null);
        // The second countdown is removed before it can fire, so only the kept id may appear.
        TimeManager.RemoveTime(removed);

        // Nothing fires within 0.9 s; by 2.5 s in total the kept countdown has fired exactly once.
        Step(0.9f);
        Assert.Empty(fired);
        Step(1.6f);

        Assert.NotEqual(0, kept);
        Assert.Equal(new[] { kept }, fired);
        Assert.InRange(TimeManager.GetRequestTime(), 1002499d, 1002501d);
    }
}
