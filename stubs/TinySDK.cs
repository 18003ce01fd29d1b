// Stand-in for the phone's Java/ObjC SDK, the game server behind it, its sign-in and its ads
// (none is rebuilt). It records every request and answers one with the reply the host registered
// for it, as the wire string "id;code;json" handed to NetManager.OnHttpReceive; a request with no
// registered reply gets none. RequestUserInfo fills UserInfoData from the user the host signed
// in; RewardShow ends the ad at once, watched as the host set AdWatched.
using System;
using System.Collections.Generic;
using GameFramework;
using HttpsServer.ServerData;

namespace TinySDK
{
    public class UserInfoData
    {
        public string coin;
        public string code;
        public string mobile;
        public string token;
        public int id;
        public int app;
    }

    public static class GlobalStaticData
    {
        public static UserInfoData UserInfoData;
        public static SpecialDogData SpecialDogData;
    }

    public enum IAdsPoolTypes
    {
        Other,
        NewUserGift
    }

    /// <summary>One request as the SDK received it: a bridge method or an HTTP path.</summary>
    public class SdkRequest
    {
        public string Name;
        public object[] Args;
        public string Json;
        public string ReplyId;

        public override string ToString()
        {
            return Name + "(" + string.Join(", ", Args) + ")" + (Json == null ? "" : " #" + ReplyId + " " + Json);
        }
    }

    public class ToAndroidJavaClass
    {
        public static readonly ToAndroidJavaClass Instance = new ToAndroidJavaClass();

        public void CallJavaFunction(string method, params object[] args)
        {
            string replyId = null;
            if (method == "SignInServer_GetSignNewReward" || method == "SignInServer_GetReSignReward")
                replyId = ((int)SendMessageType.TaskServer_GetRewardTaskInfo).ToString();
            else if (Enum.TryParse(method, out SendMessageType type))
                replyId = ((int)type).ToString();
            TinySDKMgr.Receive(new SdkRequest { Name = method, Args = args, ReplyId = replyId });
        }
    }

    public static class TinySDKMgr
    {
        private static readonly Dictionary<string, string[]> _replies = new Dictionary<string, string[]>();

        /// <summary>Every request so far, in order.</summary>
        public static readonly List<SdkRequest> Requests = new List<SdkRequest>();

        /// <summary>The user the host signed in; null until then.</summary>
        public static UserInfoData SignedInUser;

        /// <summary>Whether the player watches an ad to its end. Unwatched unless the host says so.</summary>
        public static bool AdWatched;

        /// <summary>Host side: the reply (code, json) to each later request of that method or path.</summary>
        public static void SetReply(string request, string json, string code = "0")
        {
            _replies[request] = new[] { code, json };
        }

        public static void RemoveReply(string request)
        {
            _replies.Remove(request);
        }

        public static void Reset()
        {
            _replies.Clear();
            Requests.Clear();
            SignedInUser = null;
            AdWatched = false;
            GlobalStaticData.UserInfoData = null;
            GlobalStaticData.SpecialDogData = null;
        }

        internal static void Receive(SdkRequest request)
        {
            Requests.Add(request);
            if (request.ReplyId != null && _replies.TryGetValue(request.Name, out string[] reply))
                NetManager.Instance.OnHttpReceive(request.ReplyId + ";" + reply[0] + ";" + reply[1]);
        }

        public static void RequestUserInfo()
        {
            Receive(new SdkRequest { Name = "RequestUserInfo", Args = new object[0] });
            GlobalStaticData.UserInfoData = SignedInUser;
        }

        public static void RequestHttpInfo(string mode, string path, string msgId, string json)
        {
            Receive(new SdkRequest { Name = path, Args = new object[] { mode }, Json = json, ReplyId = msgId });
        }

        public static void UpdateCoinCount(string taskId)
        {
            Receive(new SdkRequest { Name = "UpdateCoinCount", Args = new object[] { taskId } });
        }

        public static void RewardShow(string adsType, string placement, IAdsPoolTypes poolType)
        {
            Receive(new SdkRequest { Name = "RewardShow", Args = new object[] { adsType, placement, poolType } });
            MsgDispatcher.SendMessage("AdsRewardComponet", adsType, AdWatched);
        }
    }
}

namespace TinySDK.IOS
{
    public static class TinySDK_IOS
    {
        public static void UpdateUserInfoAndGetCoins()
        {
            TinySDKMgr.Receive(new SdkRequest { Name = "UpdateUserInfoAndGetCoins", Args = new object[0] });
        }
    }
}
