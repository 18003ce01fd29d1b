/// <summary>
/// The callbacks of one message id: a reply's body goes to OnSuccess or OnError.
/// </summary>
public interface INetMessage
{
    void OnSuccess(string jsonData);

    void OnError(string errorInfo);
}

/// <summary>
/// A reply in the JSON envelope form: its id, its body and, on failure, an error.
/// </summary>
public class ReceiveBaseStruct
{
    public string msgId;
    public string data;
    public string error;
}
