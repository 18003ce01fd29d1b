// The host's part, for a run by hand: signs a user in on the SDK stand-in, answers the game's
// requests from a data file (replies.txt, or the file given as the first argument), starts Main
// as Unity starts it and steps frames, printing each request, until SceneDev loads.
using System;
using System.IO;
using TinySDK;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    private static int _printed;

    public static int Main(string[] args)
    {
        string replies = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "replies.txt");
        foreach (string line in File.ReadAllLines(replies))
        {
            string[] parts = line.Split('|', 3);
            if (!line.StartsWith("#") && parts.Length == 3)
                TinySDKMgr.SetReply(parts[0].Trim(), parts[2].Trim(), parts[1].Trim());
        }
        TinySDKMgr.SignedInUser = new UserInfoData { id = 1001, app = 20, mobile = "13800000000", token = "example-token", code = "EX1001", coin = "0" };
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            PrintRequests();
            Console.WriteLine(Time.realtimeSinceStartup.ToString("0.0") + "s scene loaded: " + scene.name);
        };

        new GameObject("Main").AddComponent<global::Main>();
        for (int frame = 0; frame < 100; frame++)
        {
            EngineHost.Step(0.1f);
            PrintRequests();
            if (SceneManager.GetActiveScene().name == "SceneDev")
                return 0;
        }
        Console.WriteLine("SceneDev did not load within 10 s");
        return 1;
    }

    private static void PrintRequests()
    {
        for (; _printed < TinySDKMgr.Requests.Count; _printed++)
            Console.WriteLine(Time.realtimeSinceStartup.ToString("0.0") + "s request: " + TinySDKMgr.Requests[_printed]);
    }
}
