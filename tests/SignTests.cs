using System;
using System.Linq;
using System.Reflection;
using GameFramework;
using LitJson;
using SdkTools;
using TinySDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SignInTests : GameTest
{
    // Task list with the sign-in task (key 1), task status and the sign-in days.
    private static void ServeSignIn(string days)
    {
        SignIn();
        // Task key 1 is the sign-in task, with id 1720 and 288 coins; the claim requests below
        // carry that id.
        TinySDKMgr.SetReply("TaskServer_GetTaskInfos", "{\"data\":[{\"id\":1720,\"key\":1,\"coin\":288},{\"id\":1721,\"key\":2,\"coin\":50}]}");
        TinySDKMgr.SetReply("TaskServer_GetTaskStatusInfos", "{\"data\":[{\"task_id\":\"1720\",\"num\":\"0\",\"status\":0}]}");
        // days is spliced in as the "key" object, a map from day number to that day's state.
        TinySDKMgr.SetReply("SignInServer_RequestSignInNewInfo", "{\"data\":{\"key\":" + days + "}}");
        TinySDKMgr.SetReply("SignInServer_GetSignNewReward", "{}");
        // Both claims reply with an empty object and the default code, so they succeed unless a
        // test overrides them.
        TinySDKMgr.SetReply("SignInServer_GetReSignReward", "{}");
    }

    [Fact]
    public void TheSignInScreenShowsTheDaysAndSignsTodayOrReSignsAMissedDay()
    {
        // As the assertions show, state 2 marks a signed day, 100 a missed day with a re-sign
        // button, and 1 today's signable day. A day absent from the map shows none of the three
        // marks.
        ServeSignIn("{\"1\":2,\"2\":100,\"3\":1}");
        // Asking for the task list runs the whole chain of replies through to the open screen, and
        // the loading screen is closed again by the end.
        SignSevenDayMgr.Instance.GetSpecialTaskList();

        UISignSeven screen = OpenScreen<UISignSeven>(UIType.UISignSeven);
        Assert.Null(OpenScreen<UIScreen>(UIType.UIcLoading));
        // Day 1 shows the sign-in task's 288 coins, and day 7 shows 2888.
        Assert.Equal("288", screen.Days[0].TxtCoin.text);
        Assert.Equal("2888", screen.Days[6].TxtCoin.text);
        Assert.True(screen.Days[0].Already.activeSelf);
        Assert.True(screen.Days[1].Group3.activeSelf);
        Assert.True(screen.Days[2].Group2.activeSelf);
        Assert.False(screen.Days[3].Already.activeSelf || screen.Days[3].Group2.activeSelf || screen.Days[3].Group3.activeSelf);

        // Clicking the signable day 3 claims task 1720 and opens the tip, which shows 388 with no
        // double button.
        screen.Days[2].GetComponent<Button>().onClick.Invoke();
        Assert.Contains("SignInServer_GetSignNewReward(1720)", TinySDKMgr.Requests.ConvertAll(r => r.ToString()));
        UISignTip tip = OpenScreen<UISignTip>(UIType.UISignTip);
        Assert.Equal("388", tip.TxtCoin.text);
        Assert.False(tip.BtnDouble.gameObject.activeSelf);
        // The day map changes before the tip closes, so the refresh on close reads day 3 as
        // signed.
        TinySDKMgr.SetReply("SignInServer_RequestSignInNewInfo", "{\"data\":{\"key\":{\"1\":2,\"2\":100,\"3\":2}}}");
        Click(tip, "BtnClose");
        Assert.True(screen.Days[2].Already.activeSelf);

        // After the re-sign, the refreshed map has day 2 signed, so its re-sign group is hidden.
        TinySDKMgr.SetReply("SignInServer_RequestSignInNewInfo", "{\"data\":{\"key\":{\"1\":2,\"2\":2,\"3\":2}}}");
        screen.Days[1].ReBtn.onClick.Invoke();
        // The re-sign request carries the task id and then the day number.
        Assert.Contains("SignInServer_GetReSignReward(1720, 2)", TinySDKMgr.Requests.ConvertAll(r => r.ToString()));
        Assert.True(screen.Days[1].Already.activeSelf);
        Assert.False(screen.Days[1].Group3.activeSelf);

        // The re-sign's handler is done: a later claim refreshes nothing.
        int refreshes = RequestNames().Count(n => n == "TaskServer_GetTaskInfos");
        SignSevenDayMgr.Instance.GetTaskReward();
        Assert.Equal(refreshes, RequestNames().Count(n => n == "TaskServer_GetTaskInfos"));
    }

    [Fact]
    public void FailedRepliesCloseTheLoadingScreenAndLeaveNoClaimHandlerBehind()
    {
        ServeSignIn("{\"1\":2,\"2\":100}");
        // The third argument makes the status reply fail. The chain stops there, with the loading
        // screen closed and the sign-in screen never opened.
        TinySDKMgr.SetReply("TaskServer_GetTaskStatusInfos", "{}", "1");
        SignSevenDayMgr.Instance.GetSpecialTaskList();
        Assert.Null(OpenScreen<UIScreen>(UIType.UIcLoading));
        Assert.Null(OpenScreen<UISignSeven>(UIType.UISignSeven));

        // Both claims fail here, and their handlers must not linger: once the claim reply succeeds
        // again, GetTaskReward below causes no task-list refresh.
        TinySDKMgr.SetReply("SignInServer_GetSignNewReward", "{}", "1");
        TinySDKMgr.SetReply("SignInServer_GetReSignReward", "{}", "1");
        SignSevenDayMgr.Instance.GetRedTask("2");
        SignSevenDayMgr.Instance.GetReSignReward("2");
        TinySDKMgr.SetReply("SignInServer_GetSignNewReward", "{}");
        UISignSeven.currentDay = "1";
        int refreshes = RequestNames().Count(n => n == "TaskServer_GetTaskInfos");
        SignSevenDayMgr.Instance.GetTaskReward();
        Assert.Equal(refreshes, RequestNames().Count(n => n == "TaskServer_GetTaskInfos"));
    }

    [Fact]
    public void AutoSigningShowsTheAdWhoseEndClaimsTheDay()
    {
        // BuildSceneDev creates the UserModel whose first-sign flag is read at the end.
        BuildSceneDev();
        ServeSignIn("{\"1\":2,\"2\":1}");
        // The SDK reports the ad as watched, so the ad's end goes on to claim the day.
        TinySDKMgr.AdWatched = true;

        // Passing true asks for auto signing. With day 2 signable, the screen stays closed and an
        // ad is shown instead.
        SignSevenDayMgr.Instance.GetSpecialTaskList(true);

        Assert.Null(OpenScreen<UISignSeven>(UIType.UISignSeven));
        string[] sent = TinySDKMgr.Requests.ConvertAll(r => r.ToString()).ToArray();
        int ad = Array.IndexOf(sent, "RewardShow(SignSeven, SignSeven, NewUserGift)");
        Assert.True(ad >= 0);
        // The claim for task 1720 comes right after the ad request.
        Assert.Equal("SignInServer_GetSignNewReward(1720)", sent[ad + 1]);
        // The auto claim clears the first-sign flag and leaves the guide running.
        Assert.False(Singleton<UserModel>.Instance.GetBaseInfo().IsFirstSign);
        Assert.True(GuideManager.Instance.IsGuide);

        // The ad's claim handler is done: a later sign-in claim refreshes nothing twice.
        UISignSeven.currentDay = "2";
        int refreshes = RequestNames().Count(n => n == "TaskServer_GetTaskInfos");
        SignSevenDayMgr.Instance.GetTaskReward();
        Assert.Equal(refreshes, RequestNames().Count(n => n == "TaskServer_GetTaskInfos"));
        // The tip opened by the later claim shows 1888.
        Assert.Equal("1888", OpenScreen<UISignTip>(UIType.UISignTip).TxtCoin.text);
    }

    [Fact]
    public void AnUnwatchedAdClaimsNothingAndAnUnsignableDayOpensTheScreen()
    {
        BuildSceneDev();
        ServeSignIn("{\"1\":1}");
        // AdWatched is still false here, so the ad is requested but its end claims nothing.
        SignSevenDayMgr.Instance.GetSpecialTaskList(true);
        Assert.Contains("RewardShow", RequestNames());
        Assert.DoesNotContain("SignInServer_GetSignNewReward", RequestNames());
        TinySDKMgr.AdWatched = true;
        // With the ad now watched, claiming the ad reward directly sends exactly one claim.
        SignSevenDayMgr.Instance.ImmediateGetAdsReward();
        Assert.Single(RequestNames(), n => n == "SignInServer_GetSignNewReward");

        // Day 1 is now signed and no day is signable, so auto signing opens the screen instead,
        // and CheckSignIn returns true.
        ServeSignIn("{\"1\":2}");
        SignSevenDayMgr.Instance.GetSpecialTaskList(true);
        Assert.NotNull(OpenScreen<UISignSeven>(UIType.UISignSeven));
        Assert.True(SignSevenDayMgr.Instance.CheckSignIn());
    }

    [Fact]
    public void RefreshReInitsAnOpenScreenOnly()
    {
        ServeSignIn("{\"1\":1}");
        // No screen is open, so the refresh opens nothing.
        SignSevenDayMgr.Instance.OnRefreshView();
        Assert.Null(OpenScreen<UISignSeven>(UIType.UISignSeven));

        SignSevenDayMgr.Instance.GetSpecialTaskList();
        // The map now has day 1 signed, and the refresh re-inits the open screen with it.
        ServeSignIn("{\"1\":2}");
        SignSevenDayMgr.Instance.OnRefreshView();
        Assert.True(OpenScreen<UISignSeven>(UIType.UISignSeven).Days[0].Already.activeSelf);
    }

    /// <summary>
    /// Rows: a fully signed map with tier 0 hides the dot. A missed day (100) or a signable day (1)
    /// shows it. A signed map with online tier 1 shows it too, as an unclaimed tier.
    /// </summary>
    [Theory]
    [InlineData("{\"1\":2,\"2\":2}", 0, false)]
    [InlineData("{\"1\":2,\"2\":100}", 0, true)]
    [InlineData("{\"1\":1}", 0, true)]
    [InlineData("{\"1\":2}", 1, true)]
    public void TheSignDotShowsForASignableDayOrAnUnclaimedTier(string days, int onlineTier, bool shown)
    {
        SignSevenDayMgr signs = SignSevenDayMgr.Instance;
        // The day map goes straight into the private field as the parsed reply would, so Init
        // works without any requests.
        typeof(SignSevenDayMgr).GetField("m_SignInServerInfo", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(signs, JsonMapper.ToObject<HttpsServer.ServerData.SignInNewServerInfo>("{\"data\":{\"key\":" + days + "}}"));
        signs.Init();
        signs.BonusLevel = onlineTier;
        Assert.Equal(shown, signs.RedPointShow());
    }
}

public class OnlineRewardTests : GameTest
{
    /// <summary>
    /// 299 s stays at tier 0; 300, 600, 1500, 2700 and 3600 s reach tiers 1 to 5.
    /// </summary>
    [Theory]
    [InlineData(299f, 0)]
    [InlineData(300f, 1)]
    [InlineData(600f, 2)]
    [InlineData(1500f, 3)]
    [InlineData(2700f, 4)]
    [InlineData(3600f, 5)]
    public void OnlineTimeReachesItsTier(float seconds, int tier)
    {
        SignSevenDayMgr.Instance.OnLineTime = seconds;
        Assert.Equal(tier, SignSevenDayMgr.Instance.GetLevel());
    }

    [Fact]
    public void OnlineTimeRaisesTheTierWhoseRewardIsClaimedMarkedAndShownUntilANewDay()
    {
        SignIn();
        // Five hours after Noon(14), that is 17:00 UTC, as the server time.
        TimeManager.SetRequestTime(Noon(14) + 5 * 3600e3);
        TinySDKMgr.SetReply("TaskServer_GetRewardNormal", "{}");
        TinySDKMgr.SetReply("TaskServer_GetRewardMore", "{}");
        int line = 0;
        int signDot = 0;
        // line records the tier sent with UpdateLine, and signDot records the sign node's count.
        MsgDispatcher.AddEventListener("UpdateLine", args => line = (int)args[0]);
        RedPointSystem.mInstance.SetRedPointNodeCallBack(RedPointConst.sign, node => signDot = node.pointNum);
        BuildSceneDev();
        UISignSeven screen = UIRoot.Instance.Open(UIType.UISignSeven) as UISignSeven;
        // Starts the screen's online line so its tier buttons follow the tier.
        screen.OnRefreshLine();

        // 299 one-second frames leave tier 0. Two more cross 300 s and raise tier 1, which sends
        // UpdateLine with 1, sets the sign dot's count to 1 and shows the first tier button.
        Step(299f, 1f);
        Assert.Equal(0, line);
        Assert.False(screen.BonusBtns[0].gameObject.activeSelf);
        Step(2f, 1f);
        SignSevenDayMgr signs = SignSevenDayMgr.Instance;
        Assert.Equal(1, signs.BonusLevel);
        Assert.Equal(1, line);
        Assert.Equal(1, signDot);
        Assert.True(screen.BonusBtns[0].gameObject.activeSelf);
        // The online time is saved under OnLineTimeKey while it runs; the range lets the save
        // trail the clock by some seconds.
        Assert.InRange(RrPlayerPrefs.GetInt("OnLineTimeKey"), 290, 301);

        // 17:05 UTC is still the same day in Beijing: the time is kept.
        signs.OnRefreshLine();
        Assert.Equal(1, signs.BonusLevel);
        // Tier 2 needs 600 s, so its button stays hidden.
        Assert.False(screen.BonusBtns[1].gameObject.activeSelf);
        // Claiming tier 1 sends the normal reward for task 1713 and marks tier 1 as "1,1" in
        // AlreadyBonusDic among entries for all five tiers. It also reports the click and opens
        // the tip at 188.
        screen.BonusBtns[0].onClick.Invoke();
        Assert.Equal("TaskServer_GetRewardNormal(1713)", LastRequest());
        Assert.Equal("1,1|2,0|3,0|4,0|5,0", RrPlayerPrefs.GetString("AlreadyBonusDic"));
        // The reported event name is trimmed of a byte-order mark before the comparison.
        Assert.Equal("gift_t5_click", ReporterManager.Instance.Events[0][0].Trim('\uFEFF'));
        UISignTip tip = OpenScreen<UISignTip>(UIType.UISignTip);
        Assert.Equal("188", tip.TxtCoin.text);

        // Double sends the larger reward for the same task, closes the tip and swaps the tier's
        // button for its done mark.
        tip.BtnDouble.onClick.Invoke();
        Assert.Equal("TaskServer_GetRewardMore(1713)", LastRequest());
        Assert.Null(OpenScreen<UISignTip>(UIType.UISignTip));
        Assert.False(screen.BonusBtns[0].gameObject.activeSelf);
        Assert.True(screen.BonusDone[0].activeSelf);

        // Beijing midnight (16:00 UTC) starts a new day.
        TimeManager.SetRequestTime(Noon(15) + 4 * 3600e3);
        // On the new day, tier and online time drop to 0 and every tier in AlreadyBonusDic goes
        // back to unclaimed.
        signs.OnRefreshLine();
        Assert.Equal(0, signs.BonusLevel);
        Assert.Equal(0, signs.OnLineTime);
        Assert.Equal("1,0|2,0|3,0|4,0|5,0", RrPlayerPrefs.GetString("AlreadyBonusDic"));
    }
}

public class LevelIconTests : GameTest
{
    private static LevelOpenItem MakeIcon(LevelOpenType type)
    {
        // The object is built inactive so the children and mLevelOpen exist before the component
        // is first enabled.
        GameObject go = Inactive(type.ToString());
        UIRoot.Child(go.transform, "HuiIcon");
        // The unlock animation child starts hidden and shows only when the icon unlocks.
        UIRoot.Child(go.transform, "UILvUnLockItem").SetActive(false);
        go.AddComponent<Button>();
        LevelOpenItem icon = go.AddComponent<LevelOpenItem>();
        icon.mLevelOpen = type;
        go.SetActive(true);
        return icon;
    }

    [Fact]
    public void ALockedIconIsGreyShowsItsTipThenUnlocksOnLevelUpAndOpensItsScreen()
    {
        // At level 2 the TaskLevel icon starts grey, and a click only shows the lock tip.
        PlayerData.LastLevelUnlocked = 2;
        LevelOpenItem icon = MakeIcon(LevelOpenType.TaskLevel);
        GameObject grey = icon.transform.Find("HuiIcon").gameObject;
        Assert.True(grey.activeSelf);

        icon.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("等级达到四级才能解锁哦", UICurrencyCollect.Instance.TxtTip.text);
        Assert.Null(OpenScreen<UIScreen>(UIType.UITask));

        // Raising the level to 4 and updating unlocks the icon. The animation child shows, and
        // after 1.2 s both it and the grey cover are hidden.
        PlayerData.LastLevelUnlocked = 4;
        LevelOpenManager.mInstance.UpdateLevelOpen();
        GameObject flight = icon.transform.Find("UILvUnLockItem").gameObject;
        Assert.True(flight.activeSelf);
        Step(1.2f);
        Assert.False(flight.activeSelf);
        Assert.False(grey.activeSelf);

        icon.GetComponent<Button>().onClick.Invoke();
        // Once unlocked, the click opens the task screen.
        Assert.NotNull(OpenScreen<UIScreen>(UIType.UITask));
    }

    [Fact]
    public void InTheReviewPeriodNoIconIsGreyAndTheSignIconOpensTheSignIn()
    {
        // With SwitchUpLoad set, DogHome is not greyed and opens the kennel screen at once.
        AssetFrame.FileHelper.Instance.SwitchUpLoad = true;
        LevelOpenItem kennel = MakeIcon(LevelOpenType.DogHome);
        Assert.False(kennel.transform.Find("HuiIcon").gameObject.activeSelf);
        kennel.GetComponent<Button>().onClick.Invoke();
        Assert.NotNull(OpenScreen<UIScreen>(UIType.UIKennel));

        SignIn();
        // Opens guide step (2, 7) so the test can check that the sign icon's click ends it.
        GuideManager.Instance.OpenGuideUI(2, 7);
        MakeIcon(LevelOpenType.SignLevel).GetComponent<Button>().onClick.Invoke();
        // The sign icon starts the sign-in chain (task list, task status, then the day map) and
        // reports gift_click.
        Assert.Equal(new[] { "TaskServer_GetTaskInfos", "TaskServer_GetTaskStatusInfos", "SignInServer_RequestSignInNewInfo" }, RequestNames());
        Assert.False(GuideManager.Instance.IsGuide);
        Assert.Equal("gift_click", ReporterManager.Instance.Events[0][0]);
    }
}

public class RedPointTests : GameTest
{
    [Fact]
    public void TheLotteryDotShowsUntilTodaysTenTurns()
    {
        // Built inactive so RedPointItem finds its RedPoint child on enable; one frame later the
        // dot shows.
        GameObject lottery = Inactive("BtnLottery");
        GameObject dot = UIRoot.Child(lottery.transform, "RedPoint");
        lottery.AddComponent<RedPointItem>().mRedCurrentType = RedPointType.Lottery;
        lottery.SetActive(true);
        Step(0.1f);
        Assert.True(dot.activeSelf);

        // The lottery record holds the day of month of the current time. With it set to today, 9
        // turns keep the dot and 10 hide it.
        RrPlayerPrefs.SetInt("IGameLuckyFree", new DateTime(1970, 1, 1).AddMilliseconds(TimeManager.GetNowTime()).Day);
        RrPlayerPrefs.SetInt("IGameTurnNumber", 9);
        RedPointSystem.mInstance.UpdateRedPointByRedType(RedPointType.Lottery);
        Assert.True(dot.activeSelf);
        RrPlayerPrefs.SetInt("IGameTurnNumber", 10);
        RedPointSystem.mInstance.UpdateRedPointByRedType(RedPointType.Lottery);
        Assert.False(dot.activeSelf);
    }

    [Fact]
    public void ADotsCountAddsUpInItsParentAndAWrongPathChangesNothing()
    {
        RedPointNode combine = null;
        RedPointSystem.mInstance.SetRedPointNodeCallBack(RedPointConst.CombineNewDog, node => combine = node);
        RrPlayerPrefs.SetInt(GameTaskMgr.NewDogKey, 1);
        RedPointSystem.mInstance.UpdateRedPointByRedType(RedPointType.CombineNewDog);
        // The lottery node is set to 2 directly. With the new-dog node at 1, their shared parent
        // counts 3.
        RedPointSystem.mInstance.SetInvoke(RedPointConst.lottery, 2);
        Assert.Equal(1, combine.pointNum);
        Assert.Equal(3, combine.parent.pointNum);

        string errors = ErrorsOf(() =>
        {
            // A path whose root does not exist logs an error naming it and leaves every count as
            // it was; a callback on an unknown node is logged too.
            RedPointSystem.mInstance.SetInvoke("Main.Shop", 5);
            RedPointSystem.mInstance.SetRedPointNodeCallBack("Shop", node => combine = null);
        });
        Assert.Contains("Shop", errors);
        Assert.Contains("Get Wrong Root Node!", errors);
        Assert.Equal(3, combine.parent.pointNum);
    }
}

public class LocalizationTests : GameTest
{
    [Fact]
    public void LabelsShowTheirKeysTextAndFollowALanguageSwitch()
    {
        GameObject labelObject = Inactive("Label");
        // A key set while inactive is resolved on enable to the current language's text.
        LocalizationText label = labelObject.AddComponent<LocalizationText>();
        label.KeyString = "Sign";
        labelObject.SetActive(true);
        Assert.Equal("签到", label.text);
        // Text written by hand stays as written.
        label.text = "签到 7";
        Assert.Equal("签到 7", label.text);

        GameObject dynamicObject = Inactive("Dynamic");
        LocalizationText dynamicText = dynamicObject.AddComponent<LocalizationText>();
        dynamicText.KeyString = "Coins";
        // With IsOpenLocalize false, this label is left to UITest, which writes the coin text with
        // 123456 during the first frame.
        dynamicText.IsOpenLocalize = false;
        GameObject testObject = Inactive("UITest");
        UITest test = testObject.AddComponent<UITest>();
        typeof(UITest).GetField("_dynamicText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(test, dynamicText);
        dynamicObject.SetActive(true);
        testObject.SetActive(true);
        Step(0.1f);
        Assert.Equal("金币：123456", dynamicText.text);

        GameObject hiddenObject = Inactive("Hidden");
        LocalizationText hidden = hiddenObject.AddComponent<LocalizationText>();
        // A label that is inactive during the switch picks up the new language when it is enabled
        // again.
        hidden.KeyString = "OnLineReward";
        hiddenObject.SetActive(true);
        Assert.Equal("在线奖励", hidden.text);
        hiddenObject.SetActive(false);

        // ChangeEN switches the active labels at once, the dynamic one included.
        new GameObject("Switch").AddComponent<UGUITest>().ChangeEN();
        Assert.Equal("Sign in", label.text);
        Assert.Equal("Coins: 123456", dynamicText.text);
        hiddenObject.SetActive(true);
        Assert.Equal("Online reward", hidden.text);
        label.gameObject.SetActive(false);
        // Text written by hand while inactive survives being enabled again.
        label.text = "Sign in 7";
        label.gameObject.SetActive(true);
        Assert.Equal("Sign in 7", label.text);

        // InitValue applies the label style: a red channel of 0x32/255, a width of 160 and layer
        // 5.
        LocalizationManager.InitValue(label);
        Assert.Equal(0x32 / 255f, label.color.r);
        Assert.Equal(160, label.GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal(5, labelObject.layer);
    }
}
