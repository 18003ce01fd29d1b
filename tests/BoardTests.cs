using System;
using System.IO;
using System.Linq;
using GameFramework;
using SdkTools;
using TinySDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnvelopeTests : GameTest
{
    [Fact]
    public void TheTimedEnvelopeShowsOpensWithTheRepliesCoinsAndIsClaimed()
    {
        // The envelope button is expected to be active 3.5 s after the scene is built, for a
        // signed-in player at noon.
        SignIn();
        TimeManager.SetRequestTime(Noon(14));
        TinySDKMgr.SetReply("TaskServer_GetRandomCoin", "{\"coin\":250}");
        BuildSceneDev();
        Step(3.5f);
        UIMain main = UIRoot.Instance.uiMain;
        Assert.True(main.envObj.activeSelf);

        main.envObj.GetComponent<Button>().onClick.Invoke();
        UIEnvelopTip tip = OpenScreen<UIEnvelopTip>(UIType.UIEnvelopTip);
        // The claim is sent as TaskServer_GetRandomCoin(1737), and the coin count in the reply
        // (250) is what the tip shows.
        Assert.Equal("TaskServer_GetRandomCoin(1737)", LastRequest());
        Assert.Equal("250", tip.TxtCoin.text);
        // By the time the reply has filled the tip, no loading screen is left open.
        Assert.Null(OpenScreen<UIScreen>(UIType.UIcLoading));
        Assert.Equal("random_redpacket_click", ReporterManager.Instance.Events.Last()[0]);

        // Getting the reward hides the button, counts one claim in limitNumEnvelopKey and spawns
        // an EffectCoin under effectNode; the effect is gone 1.2 s later and the button stays
        // hidden.
        Click(tip, "BtnGet");
        Assert.False(main.envObj.activeSelf);
        Assert.Equal(1, RrPlayerPrefs.GetInt("limitNumEnvelopKey"));
        Assert.NotNull(main.effectNode.Find("EffectCoin(Clone)"));
        Step(1.2f);
        Assert.Null(main.effectNode.Find("EffectCoin(Clone)"));
        Assert.False(EnvelopMgr.Instance.IsShowEnveBtn());
    }

    [Fact]
    public void AnErrorReplyClosesTheLoadingScreenAndOpensNoTip()
    {
        SignIn();
        // Given an empty body and the extra "5" argument, this reply must leave neither the
        // loading screen nor the tip open.
        TinySDKMgr.SetReply("TaskServer_GetRandomCoin", "{}", "5");
        EnvelopMgr.Instance.OpenRandomHongBao();
        Assert.Null(OpenScreen<UIScreen>(UIType.UIcLoading));
        Assert.Null(OpenScreen<UIEnvelopTip>(UIType.UIEnvelopTip));
    }

    [Fact]
    public void TheEnvelopeWaitsOutItsCoolDownAndTheDailyLimitUntilANewDay()
    {
        TimeManager.SetRequestTime(Noon(14));
        EnvelopMgr envelopes = EnvelopMgr.Instance;
        envelopes.Init();
        // With no claims yet today, the reward falls in 200..299.
        Assert.InRange(envelopes.GetReward(), 200, 299);
        envelopes.AddLimitNum();
        envelopes.SetGetRewardTime();

        // After one claim the button is still hidden at 170 s and shown by 181 s, so the cool-down
        // ends between the two.
        Step(170f, 1f);
        Assert.False(envelopes.IsShowEnveBtn());
        Step(11f, 1f);
        Assert.True(envelopes.IsShowEnveBtn());

        // One claim plus nine more makes ten, which hides the button; moving the request time to
        // noon of the next day shows it again.
        envelopes.AddLimitNum(9);
        Assert.False(envelopes.IsShowEnveBtn());
        TimeManager.SetRequestTime(Noon(15));
        Assert.True(envelopes.IsShowEnveBtn());
        envelopes.AddLimitNum(6);
        // Counted on the new day, six claims give a reward in 300..499.
        Assert.InRange(envelopes.GetReward(), 300, 499);
    }
}

public class EnvelopeActivityTests : GameTest
{
    /// <summary>
    /// Unix seconds taken once when the class loads; all activity times are offsets from it.
    /// </summary>
    private static readonly long Now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

    /// <summary>
    /// Builds one activity with every field quoted as a string, e.g. Activity(1, -60, 600) began a
    /// minute ago and ends in ten minutes.
    /// </summary>
    private static string Activity(int id, long start, long end)
    {
        return "{\"id\":\"" + id + "\",\"start_time\":\"" + (Now + start) + "\",\"end_time\":\"" + (Now + end) + "\"}";
    }

    /// <summary>
    /// Stages the prize list reply before the manager exists, then steps 0.1 s so the manager is
    /// handed back with its list answered.
    /// </summary>
    private static EnvelopeManager Schedule(params string[] activities)
    {
        SignIn();
        BuildSceneDev();
        TinySDKMgr.SetReply("/task/prizes/list", "{\"code\":0,\"data\":[" + string.Join(",", activities) + "]}");
        EnvelopeManager envelopes = new GameObject("EnvelopeManager").AddComponent<EnvelopeManager>();
        Step(0.1f);
        return envelopes;
    }

    private static void ServeStore(int code)
    {
        // The outer code is 0; the inner code decides whether the claim succeeds, and a claim pays
        // 88 coins.
        TinySDKMgr.SetReply("/task/prizes/store", "{\"code\":0,\"data\":{\"code\":" + code + ",\"msg\":\"\",\"coin\":88}}");
    }

    [Fact]
    public void AnActivityIsScheduledClaimedAndItsResultsShown()
    {
        // The activities are listed out of time order: id 1 is running, and id 2 starts in 50
        // minutes.
        EnvelopeManager envelopes = Schedule(Activity(2, 3000, 3600), Activity(1, -60, 600));
        ServeStore(0);
        TinySDKMgr.SetReply("/task/prizes/prize-log", "{\"code\":0,\"data\":[{\"nickname\":\"Ann\",\"coin\":\"88\"}]}");
        Assert.True(envelopes.IsActivity());
        Assert.Equal(0, envelopes.IsReallyCanClick());

        UIRoot.Instance.uiMain.envelopeIcon.GetComponent<Button>().onClick.Invoke();
        UIEnvelopeShow show = OpenScreen<UIEnvelopeShow>(UIType.UIEnvelopeShow);
        Step(0.1f);
        Assert.True(show.BtnGet.gameObject.activeSelf);
        // The second click sends nothing: the Single below requires exactly one store request.
        show.BtnGet.onClick.Invoke();
        show.BtnGet.onClick.Invoke();

        // The store body carries the app id, the signed-in token and the running activity's id as
        // lid.
        Assert.Equal("{\"app_id\":\"20\",\"token\":\"tok\",\"lid\":\"1\"}", TinySDKMgr.Requests.Single(r => r.Name == "/task/prizes/store").Json);
        Assert.Equal("{\"lid\":\"1\"}", TinySDKMgr.Requests.Single(r => r.Name == "/task/prizes/prize-log").Json);
        Assert.Equal("88", show.TxtMyCoin.text);
        // Each prize-log entry shows as its nickname and coin joined by a space.
        Assert.Equal("Ann 88", show.TxtList.text);

        // The next activity starts within the hour: its icon shows, then counts down.
        Step(2.5f);
        Assert.False(show.BtnGet.gameObject.activeSelf);
        Assert.True(UIRoot.Instance.uiMain.envelopeIcon.activeSelf);
        // The next start is 3000 s (50:00) away, less about 2.7 s already stepped, so both timers
        // read about 49:57.
        Assert.Matches("^49:[45]\\d$", UIRoot.Instance.uiMain.TxtEnvelopeTime.text);
        Assert.Matches("^49:[45]\\d$", show.TxtTime.text);
    }

    [Fact]
    public void IsReallyCanClickTellsNoScheduleUpcomingAndOver()
    {
        // A manager with no schedule reports -1.
        Assert.Equal(-1, new GameObject("Unscheduled").AddComponent<EnvelopeManager>().IsReallyCanClick());

        EnvelopeManager envelopes = Schedule(Activity(1, -1200, -600), Activity(2, -60, 600));
        Assert.Equal(-1, envelopes.IsReallyCanClick());
        Step(1.2f);
        // Right after scheduling it still reads -1; once 1.2 s have passed with an activity
        // running it reads 0, meaning claimable.
        Assert.Equal(0, envelopes.IsReallyCanClick());

        ServeStore(0);
        envelopes.RequestmEnveItemInfoList();
        // A successful claim turns the state to 1, and the activity no longer counts as active.
        Assert.Equal(1, envelopes.IsReallyCanClick());
        Assert.False(envelopes.IsActivity());
    }

    [Fact]
    public void AllActivitiesPassedReadAsOver()
    {
        EnvelopeManager envelopes = Schedule(Activity(1, -1200, -600));
        Step(1.2f);
        // When every activity has already ended, the state reads 2.
        Assert.Equal(2, envelopes.IsReallyCanClick());
    }

    [Theory]
    [InlineData(1, "已参与过该活动或红包被抢光了")]
    [InlineData(2, "你来晚了，活动结束了")]
    public void AFailedClaimAlertsAsItsCodeSays(int code, string alert)
    {
        Schedule(Activity(1, -60, 600));
        ServeStore(code);
        UIEnvelopeShow show = UIRoot.Instance.Open(UIType.UIEnvelopeShow) as UIEnvelopeShow;
        Step(0.1f);
        show.BtnGet.onClick.Invoke();
        Assert.Equal(alert, UICurrencyCollect.Instance.TxtTip.text);
        Assert.DoesNotContain("/task/prizes/prize-log", RequestNames());
    }
}

public class BoardTests : GameTest
{
    private static int CountBoxes(GameManager board, int level)
    {
        // The bare n test skips empty cells through Unity's object-to-bool conversion; only nodes
        // named Box at the given level count.
        return board.Grid.Cast<NodeComponent>().Count(n => n && n.name == "Box" && n.Level == level);
    }

    // Fills every free cell but the given number.
    private static void FillBoard(GameManager board, int leaveFree)
    {
        // Empty cells are counted first, then filled row by row until only leaveFree remain. With
        // 5 free and leaveFree 2, the first three in scan order are filled and the last two stay
        // empty.
        int free = board.Grid.Cast<NodeComponent>().Count(n => !n);
        for (int y = 0; y < GameManager.Height; y++)
        {
            for (int x = 0; x < GameManager.Width; x++)
            {
                if (!board.Grid[x, y] && free-- > leaveFree)
                    board.Grid[x, y] = new GameObject("Dog").AddComponent<NodeComponent>();
            }
        }
    }

    [Fact]
    public void TheBonusBirdFliesFromLevelFourOnceAtATimeOutsideItsCoolDown()
    {
        int birds = 0;
        // Counts every ShowBird message. Below level 4 none arrives in 11 s; at level 4 exactly
        // one arrives, no second one follows while it is out, and after DisenableBird none arrives
        // either.
        MsgDispatcher.AddEventListener("ShowBird", args => birds++);
        BuildSceneDev();
        Step(11f);
        Assert.Equal(0, birds);

        PlayerData.LastLevelUnlocked = 4;
        Step(11f);
        Assert.Equal(1, birds);
        Step(11f);
        Assert.Equal(1, birds);

        FlyCoinMgr.Instance.DisenableBird();
        Step(11f);
        Assert.Equal(1, birds);
        Assert.Equal(1, RrPlayerPrefs.GetInt("LimitNumBirdKey"));
    }

    [Fact]
    public void BirdBoxesFillFreeCellsAndTheRestWaitInTheSavedCache()
    {
        PlayerData.LastLevelUnlocked = 12;
        GameManager board = BuildSceneDev();
        Step(0.1f);
        FillBoard(board, 2);
        RrPlayerPrefs.SetInt("LimitNumBirdKey", 2);

        FlyCoinMgr.Instance.GetReward();
        // A bird's reward here is four level-7 boxes: two fill the two free cells and the other
        // two are saved as "level,count".
        Assert.Equal(2, CountBoxes(board, 7));
        Assert.Equal("7,2", RrPlayerPrefs.GetString("CacheRewardKey"));

        board.Grid[0, 2] = null;
        board.Grid[1, 2] = null;
        board.Grid[3, 1] = null;
        // Freeing three cells lets both cached boxes go down, which leaves one cell free and
        // empties the cache.
        FlyCoinMgr.Instance.CheckIsPushReward();
        Assert.Equal(4, CountBoxes(board, 7));
        Assert.True(board.IsFreeIndexGrid());
        Assert.Equal("", RrPlayerPrefs.GetString("CacheRewardKey"));
    }

    [Theory]
    [InlineData(12, 1, "6,4")]
    [InlineData(5, 2, "2,4")]
    [InlineData(40, 2, "30,4")]
    public void ABirdsBoxLevelFollowsThePlayersLevelAndItsNumberToday(int playerLevel, int bird, string cached)
    {
        PlayerData.LastLevelUnlocked = playerLevel;
        GameManager board = BuildSceneDev();
        Step(0.1f);
        FillBoard(board, 0);
        RrPlayerPrefs.SetInt("LimitNumBirdKey", bird);
        FlyCoinMgr.Instance.GetReward();
        Assert.Equal(cached, RrPlayerPrefs.GetString("CacheRewardKey"));
    }

    [Fact]
    public void InitReloadsTheCachedBoxes()
    {
        // Cache entries are joined by '|': here two level-5 boxes and one level-7 box.
        RrPlayerPrefs.SetString("CacheRewardKey", "5,2|7,1");
        GameManager board = BuildSceneDev();
        Step(0.1f);
        FlyCoinMgr.Instance.CheckIsPushReward();
        Assert.Equal(2, CountBoxes(board, 5));
        Assert.Equal(1, CountBoxes(board, 7));
    }

    [Fact]
    public void TappingTheFreeCoinPaysFreesItsCellAndPullsTheNext()
    {
        PlayerData.LastLevelUnlocked = 3;
        PlayerData.Coins = 50;
        GameManager board = BuildSceneDev();
        // At level 3, a free coin worth 300 is expected in cell [0,0] after 5.4 s, drawn larger
        // than normal scale.
        Step(5.4f);
        FreeCoinBehaviour coin = board.Grid[0, 0] as FreeCoinBehaviour;
        Assert.Equal("300", coin.tm.text);
        Assert.True(coin.transform.localScale.x > 1f);

        coin.TouchBusy();
        Assert.Equal(350, PlayerData.Coins);
        Assert.Same(coin, board.Grid[0, 0]);

        GetFoodTipUI tip = OpenScreen<GetFoodTipUI>(UIType.UIGetFoodTip);
        Assert.Equal("300", tip.TxtReward.text);
        // The HUD still shows the old 50 coins while the tip is open, and shows 350 only after it
        // is closed.
        Assert.Equal("50", Singleton<UIGameManager>.Instance.TxtCoin.text);
        Click(tip, "BtnClose");
        Assert.Equal("350", Singleton<UIGameManager>.Instance.TxtCoin.text);

        // With taps 2 to 10 there are ten in total; only the 1st, 3rd and 10th are reported.
        for (int tap = 2; tap <= 10; tap++)
            coin.TouchBusy();
        Assert.Equal(new[] { "random_gold_times_1", "random_gold_times_3", "random_gold_times_10" }, ReporterManager.Instance.Events.Select(e => e[0]));
    }

    [Fact]
    public void TheDaysFirstRedBagClaims1733AndTheNext1734()
    {
        SignIn();
        TimeManager.SetRequestTime(Noon(14));
        GameManager board = BuildSceneDev();
        Step(0.1f);

        (board.Grid[1, 0] as FreeGoldBehaviour).TouchBusy();
        UIRedBagTip tip = OpenScreen<UIRedBagTip>(UIType.UIRedBagTip);
        Assert.True(tip.FirstTag.activeSelf);
        Click(tip, "BtnGet");
        // The day's first red bag shows the first tag and claims through id 1733; the next claim
        // uses 1734.
        Assert.Equal("TaskServer_GetRewardNormal(1733)", LastRequest());

        (board.Grid[1, 0] as FreeGoldBehaviour).TouchBusy();
        tip = OpenScreen<UIRedBagTip>(UIType.UIRedBagTip);
        Assert.False(tip.FirstTag.activeSelf);
        Click(tip, "BtnGet");
        Assert.Equal("TaskServer_GetRewardNormal(1734)", LastRequest());

        int sent = TinySDKMgr.Requests.Count;
        (board.Grid[1, 0] as FreeGoldBehaviour).TouchBusy();
        Click(OpenScreen<UIRedBagTip>(UIType.UIRedBagTip), "BtnClose");
        // Closing the tip instead of getting the reward sends no request.
        Assert.Equal(sent, TinySDKMgr.Requests.Count);
    }
}

public class ResourceTests : GameTest, IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own temporary folder, and
    /// Dispose deletes it.
    /// </summary>
    private readonly string m_Root = Directory.CreateTempSubdirectory("res").FullName;

    public ResourceTests()
    {
        Resources.root = m_Root;
        // The manifest is rebuilt after the root moves, so it reads the temporary folder.
        ResourceManager.Instance.InitManifest();
    }

    public void Dispose()
    {
        Directory.Delete(m_Root, true);
    }

    // A blank placeholder sprite in the atlas folder.
    private string Art(string atlas, string sprite)
    {
        Directory.CreateDirectory(Path.Combine(m_Root, atlas));
        string file = Path.Combine(m_Root, atlas, sprite + ".png");
        // An empty file is enough, since the stubbed Resources only looks at file names.
        File.WriteAllBytes(file, new byte[0]);
        return file;
    }

    [Fact]
    public void ASpriteLoadsOnceFromItsAtlasThenComesFromTheCache()
    {
        string coin = Art("UI/Icons", "coin");
        Sprite loaded = ResourceManager.Instance.ResourceLoadSprite("UI/Icons", "coin");
        Assert.Equal("coin", loaded.name);

        File.Delete(coin);
        // With the file deleted, the same object still comes back, so it is served from the
        // manager's cache.
        Assert.Same(loaded, ResourceManager.Instance.ResourceLoadSprite("UI/Icons", "coin"));
        Assert.Null(ResourceManager.Instance.ResourceLoadSprite("UI/Icons", "bone"));
    }

    [Fact]
    public void PastTenAtlasesTheLeastRecentlyUsedGoAndIdleOnesLater()
    {
        for (int i = 0; i < 12; i++)
        {
            Art("Atlas" + i, "dog");
            Assert.NotNull(ResourceManager.Instance.ResourceLoadSprite("Atlas" + i, "dog"));
            Step(1f);
        }
        ResourceManager.Instance.ResourceLoadSprite("Atlas0", "dog");
        Directory.Delete(m_Root, true);
        Directory.CreateDirectory(m_Root);

        ResourceManager.Instance.UnLoadAssets();
        // Over a limit of ten atlases, the two least recently used (Atlas1 and Atlas2) are
        // dropped, while Atlas0 and Atlas3 stay.
        Assert.Null(ResourceManager.Instance.ResourceLoadSprite("Atlas1", "dog"));
        Assert.Null(ResourceManager.Instance.ResourceLoadSprite("Atlas2", "dog"));
        Assert.NotNull(ResourceManager.Instance.ResourceLoadSprite("Atlas0", "dog"));
        Assert.NotNull(ResourceManager.Instance.ResourceLoadSprite("Atlas3", "dog"));

        // After 301 s without use, Atlas3 is dropped too.
        Step(301f, 1f);
        ResourceManager.Instance.UnLoadAssets();
        Assert.Null(ResourceManager.Instance.ResourceLoadSprite("Atlas3", "dog"));
    }

    [Fact]
    public void WWWLoadAudioClipHandsTheClipAtItsPathToTheCallback()
    {
        string bark = Art("Sound", "Bark");
        string gotPath = null;
        AudioClip gotClip = null;
        // A coroutine needs a MonoBehaviour to run on, and a bare UIScreen serves; the 0.1 s step
        // lets the coroutine finish and call back with the path and a clip named after the file.
        new GameObject("Loader").AddComponent<UIScreen>().StartCoroutine(
            ResourceManager.Instance.WWWLoadAudioClip(bark, (path, clip) => { gotPath = path; gotClip = clip; }));
        Step(0.1f);
        Assert.Equal(bark, gotPath);
        Assert.Equal("Bark", gotClip.name);
    }
}
