global using DataDefinition.UI;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using GameFramework;
using TinySDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine (no objects, time 0, empty PlayerPrefs), an SDK with no
/// user and no replies, and the game's singletons and static state as at start-up.
/// </summary>
public abstract class GameTest
{
    private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    protected GameTest()
    {
        EngineHost.Reset();
        TinySDKMgr.Reset();
        foreach (Type type in typeof(Main).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters)
                continue;
            if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>))
                type.BaseType.GetField("Instance").SetValue(null, null);
            foreach (FieldInfo field in type.GetFields(Statics))
            {
                if (field.FieldType == type && !field.IsInitOnly && !field.IsLiteral)
                    field.SetValue(null, null);
            }
        }
        typeof(RrPlayerPrefs).GetField("_userKey", Statics).SetValue(null, string.Empty);
        typeof(SignSevenDayMgr).GetField("m_SignInTaskId", Statics).SetValue(null, -1);
        ((IDictionary)typeof(MsgDispatcher).GetField("_listeners", Statics).GetValue(null)).Clear();
        PlayerData.LastLevelUnlocked = 1;
        PlayerData.Coins = 0;
        PlayerData.CoinUnit = 0;
        UISignSeven.currentDay = null;
        UISignSeven.CurrentID = 0;
        TimeManager.SetRequestTime(0);
        LocalizationManager.OnLocalize = null;
        Localization.SwitchLanguage("ch");
    }

    protected static void Step(float seconds, float frame = 0.1f)
    {
        for (int i = (int)Math.Round(seconds / frame); i > 0; i--)
            EngineHost.Step(frame);
    }

    /// <summary>The SDK's user is known, and the game's message slots exist, as after start-up.</summary>
    protected static void SignIn()
    {
        GlobalStaticData.UserInfoData = TinySDKMgr.SignedInUser = new UserInfoData { id = 7, app = 20, mobile = "13900000000", token = "tok", code = "C7", coin = "0" };
        NetManager.Instance.OnInitNetManager();
    }

    /// <summary>The singletons that live in SceneDev, as the host builds them there.</summary>
    protected static GameManager BuildSceneDev()
    {
        new GameObject("UserModel").AddComponent<UserModel>();
        new GameObject("SoundManager").AddComponent<SoundManager>();
        new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        new GameObject("UIGameManager").AddComponent<UIGameManager>();
        return new GameObject("GameManager").AddComponent<GameManager>();
    }

    protected static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    protected static T OpenScreen<T>(UIType type) where T : MonoBehaviour
    {
        return UIRoot.Instance.GetUIByType(type) as T;
    }

    protected static void Click(Component parent, string button)
    {
        parent.transform.Find(button).GetComponent<Button>().onClick.Invoke();
    }

    protected static string LastRequest()
    {
        return TinySDKMgr.Requests.Last().ToString();
    }

    protected static string[] RequestNames()
    {
        return TinySDKMgr.Requests.Select(r => r.Name).ToArray();
    }

    /// <summary>Milliseconds since 1970 at noon (UTC) of that day of December 2026.</summary>
    protected static double Noon(int day)
    {
        return (new DateTime(2026, 12, day, 12, 0, 0) - new DateTime(1970, 1, 1)).TotalMilliseconds;
    }

    protected static string ErrorsOf(Action action)
    {
        TextWriter old = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(old);
        }
        return errors.ToString();
    }
}
