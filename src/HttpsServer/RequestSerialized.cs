/*
 * Each request body is a plain class of public fields, all strings, numbers such as coin and
 * status included. The same token, task_id and lid fields recur across bodies, and each request
 * fills in only the fields its class declares.
 */
namespace HttpsServer
{
    /// <summary>
    /// Bodies of the HTTP requests, sent as JSON with the field names as keys.
    /// </summary>
    public class RequestNormalTokenSerialized
    {
        public string token;
    }

    public class RequestEnvelopePrizeListSerialized
    {
        public string app_id;
    }

    /// <summary>
    /// The store-list body carries the app id, the player's token and lid together.
    /// </summary>
    public class RequestEnvelopeStoreListSerialized
    {
        public string app_id;
        public string token;
        public string lid;
    }

    public class RequestGetEnvelopeSerialized
    {
        public string lid;
    }

    public class RequestRewardTaskSerialized
    {
        public string token;
        public string task_id;
        public string status;
        public string coin;
    }

    /// <summary>
    /// This is the reward-task body without the coin field.
    /// </summary>
    public class RequestRewardTaskNotCoinSerialized
    {
        public string token;
        public string task_id;
        public string status;
    }

    public class RequestWorkingStatusSerialized
    {
        public string token;
        public string task_id;
        public string type;
    }
}
