/*
 * Tests start-up and a few small helpers. Main asks the SDK for the user, server time, dog info
 * and task status, then claims task 1698 when its status calls for it, loads the player's saves
 * and switches to SceneDev. ServeStart prepares the user and the canned replies that this chain
 * needs. Further tests cover the singleton base, background fitting, time-stamp conversion and the
 * empty raycast graphic.
 */
using System;
using System.Linq;
using System.Reflection;
using GameFramework;
using TinySDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartupTests : GameTest
{
    private static void ServeStart(string taskStatus)
    {
        // The user's mobile prefixes the player's save keys, as the saved LastLevelUnlocked below
        // shows.
        TinySDKMgr.SignedInUser = new UserInfoData { id = 7, mobile = "13900000000", token = "tok" };
        // The server time arrives in seconds, and the time manager holds it in milliseconds:
        // 1765700000000, up to one second later.
        TinySDKMgr.SetReply("UserServer_ServerNowTimestamp", "{\"data\":\"1765700000\"}");
        TinySDKMgr.SetReply("UserServer_GetSpecialDogInfoSelf", "{}");
        TinySDKMgr.SetReply("TaskServer_GetTaskStatusInfos", taskStatus);
    }

    [Fact]
    public void MainAsksTimeAndDogThenLoadsThePlayersDataAndSceneDev()
    {
        ServeStart("{\"data\":[]}");
        PlayerPrefs.SetInt("13900000000_LastLevelUnlocked", 6);
        new GameObject("Main").AddComponent<Main>();

        // Nothing is requested in the first 0.9 s; by 1.3 s the whole chain has run.
        Step(0.9f);
        Assert.Empty(TinySDKMgr.Requests);
        Step(0.4f);

        Assert.Equal(new[] { "RequestUserInfo", "UserServer_ServerNowTimestamp", "UserServer_GetSpecialDogInfoSelf", "TaskServer_GetTaskStatusInfos", "TaskServer_GetRewardNormal" }, RequestNames());
        // The dog request carries the user id 7.
        Assert.Equal("UserServer_GetSpecialDogInfoSelf(7)", TinySDKMgr.Requests[2].ToString());
        Assert.Equal("TaskServer_GetRewardNormal(1698)", LastRequest());
        Assert.InRange(TimeManager.GetRequestTime(), 1765700000000d, 1765700001000d);
        Assert.Equal(6, PlayerData.LastLevelUnlocked);
        Assert.Equal("SceneDev", SceneManager.GetActiveScene().name);
        Assert.True(Main.Instance);
    }

    /// <summary>
    /// A claim is sent when no status is listed, or when task 1698 has num 0 and status 0. A status
    /// of 1, a num of 1, another task's entry or a reply without data sends none, and the scene
    /// loads either way.
    /// </summary>
    [Theory]
    [InlineData("{\"data\":[]}", true)]
    [InlineData("{\"data\":[{\"task_id\":\"1698\",\"num\":\"0\",\"status\":0}]}", true)]
    [InlineData("{\"data\":[{\"task_id\":\"1698\",\"num\":\"0\",\"status\":1}]}", false)]
    [InlineData("{\"data\":[{\"task_id\":\"1698\",\"num\":\"1\",\"status\":0}]}", false)]
    [InlineData("{\"data\":[{\"task_id\":\"1700\",\"num\":\"0\",\"status\":0}]}", false)]
    [InlineData("{}", false)]
    public void Task1698IsClaimedOnlyWhenItsStatusCallsForIt(string taskStatus, bool claimed)
    {
        ServeStart(taskStatus);
        new GameObject("Main").AddComponent<Main>();
        Step(1.3f);
        Assert.Equal(claimed, RequestNames().Contains("TaskServer_GetRewardNormal"));
        Assert.Equal("SceneDev", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithoutATimeReplyTheLocalClockIsTakenAfterFourSeconds()
    {
        ServeStart("{\"data\":[]}");
        // With no time reply the request is repeated, twice by 4.5 s, and the dog request waits
        // for the time.
        TinySDKMgr.RemoveReply("UserServer_ServerNowTimestamp");
        new GameObject("Main").AddComponent<Main>();

        Step(4.5f);
        Assert.Equal(2, RequestNames().Count(n => n == "UserServer_ServerNowTimestamp"));
        Assert.DoesNotContain("UserServer_GetSpecialDogInfoSelf", RequestNames());
        // By 6 s the local clock, shifted to UTC+8, is taken as server time and the chain goes on.
        Step(1.5f);

        Assert.Contains("UserServer_GetSpecialDogInfoSelf", RequestNames());
        Assert.InRange(TimeManager.GetServerTime(), DateTime.UtcNow.AddHours(8).AddMinutes(-1), DateTime.UtcNow.AddHours(8).AddMinutes(1));
        Assert.Equal("SceneDev", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ASecondSingletonDestroysItselfAndTheFirstStays()
    {
        SoundManager first = new GameObject("A").AddComponent<SoundManager>();
        SoundManager second = new GameObject("B").AddComponent<SoundManager>();

        // Unity's object test is false because the second copy's game object is destroyed; the
        // first stays as Instance and InstanceAwake.
        Assert.False(second.gameObject);
        Assert.Same(first, Singleton<SoundManager>.Instance);
        Assert.Same(first, Singleton<SoundManager>.InstanceAwake());

        // A persistent one, once destroyed, gives way to its next copy.
        UnityEngine.Object.Destroy(first.gameObject);
        GameObject kept = Inactive("Kept");
        SoundManager persistent = kept.AddComponent<SoundManager>();
        // This copy is marked persistent before its first enable; once it is destroyed, a new copy
        // becomes Instance.
        typeof(Singleton<SoundManager>).GetField("_IsPersistent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(persistent, true);
        kept.SetActive(true);
        UnityEngine.Object.Destroy(kept);
        SoundManager next = new GameObject("C").AddComponent<SoundManager>();
        Assert.True(next.gameObject);
        Assert.Same(next, Singleton<SoundManager>.Instance);
    }

    [Theory]
    [InlineData(1080, 2340, 1f, 1.21875f)]
    [InlineData(1440, 1920, 1.3333334f, 1f)]
    public void ScreenFitBgStretchesTheBackgroundAlongTheLongerSide(int width, int height, float scaleX, float scaleY)
    {
        // Each expected scale is the screen's shape over a 1080 by 1920 shape along the longer
        // side: (2340/1080)/(1920/1080) = 1.21875 in height, and (1440/1920)/(1080/1920) = 1.3333
        // in width.
        Screen.SetResolution(width, height, true);
        GameObject camera = Inactive("Camera");
        ScreenFitBg fit = camera.AddComponent<ScreenFitBg>();
        Transform background = new GameObject("BackGroud").transform;
        typeof(ScreenFitBg).GetField("BackGroup", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fit, background);
        camera.SetActive(true);
        Step(0.1f);
        Assert.Equal(scaleX, background.localScale.x, 4);
        Assert.Equal(scaleY, background.localScale.y, 4);
    }

    [Fact]
    public void TimeUtilCountsSecondsFromBeijingMidnight1970()
    {
        // 08:01 on the first day of 1970 gives 60 s, so counting starts at 08:00; stamp 0 converts
        // to DateTime.MinValue, not to that start.
        DateTime oneMinute = new DateTime(1970, 1, 1, 8, 1, 0);
        Assert.Equal(60, TimeUtil.GetTimeStamp(oneMinute));
        Assert.Equal(oneMinute, TimeUtil.TimeStampToDateTime(60L));
        Assert.Equal(oneMinute, TimeUtil.TimeStampToDateTime("60"));
        Assert.Equal(DateTime.MinValue, TimeUtil.TimeStampToDateTime(0L));
    }

    /// <summary>
    /// The subclass exists only to reach the protected OnPopulateMesh.
    /// </summary>
    private class EmptyProbe : Empty4Raycast
    {
        public void Populate(VertexHelper vh)
        {
            OnPopulateMesh(vh);
        }
    }

    [Fact]
    public void Empty4RaycastDrawsNoVertices()
    {
        EmptyProbe area = new GameObject("ClickArea").AddComponent<EmptyProbe>();
        VertexHelper mesh = new VertexHelper();
        mesh.AddVert(new Vector3(1, 1, 0));
        area.Populate(mesh);
        // The vertex added beforehand is cleared, and the component comes with a RectTransform.
        Assert.Equal(0, mesh.currentVertCount);
        Assert.IsType<RectTransform>(area.transform);
    }
}
