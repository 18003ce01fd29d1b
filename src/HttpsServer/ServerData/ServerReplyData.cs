using System.Collections.Generic;

namespace HttpsServer.ServerData
{
    /// <summary>
    /// Replies the game parses with LitJson, so the field names are the JSON keys.
    /// </summary>
    public class SuccessResultInfo
    {
        public string data;
    }

    public class TaskStatusServerInfo
    {
        public List<TaskStatusData> data;
    }

    public class TaskStatusData
    {
        public string task_id;
        public string num;
        public int status;
    }

    public class TaskListServerInfo
    {
        public List<TaskServerData> data;
    }

    public class TaskServerData
    {
        public int id;
        public int key;
        public int coin;
    }

    public class SignInNewServerInfo
    {
        public SignInNewData data;
    }

    /// <summary>
    /// key maps each sign-in day so far ("1" to "7") to its state: 1 can be signed today, 100 was
    /// missed and can be re-signed, any other value is signed.
    /// </summary>
    public class SignInNewData
    {
        public Dictionary<string, int> key;
    }

    /// <summary>The player's special dog info; kept whole in GlobalStaticData.SpecialDogData.</summary>
    public class SpecialDogData
    {
    }
}
