/*
 * A single shared manager keeps one NetMessage per SendMessageType and routes each server reply to
 * the matching one. Holders are created in bulk by OnInitNetManager or one at a time by
 * AddUpdateServer, and callers attach success and error handlers through AddOneReceiveCallBack.
 * OnHttpReceive takes the raw reply text; DispatcherMsg splits it into a message number, a result
 * code and a JSON body, and the body goes to the holder's success handlers when the code is "0"
 * and to its error handlers otherwise. A type must be registered before subscribing, because
 * subscribing to an unregistered type silently does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinySDK.IOS;
using LuaFramework;
using Tools;
using HttpsServer.ServerData;
using LitJson;
using XLua;

public class NetManager
{
    static private NetManager m_Instance;
    /// <summary>
    /// The first read creates both the manager and the static NetRequest that RequestServer
    /// returns, so the request object exists as soon as Instance has been touched.
    /// </summary>
    public static NetManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new NetManager();
                mServerRequest = new NetRequest();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// C#初始化网络
    /// </summary>
    public void OnInitNetManager()
    {
        // Enum.GetValues can list the same value twice when members share a number; the
        // ContainsKey check keeps Add from throwing on that and on a repeated call. Unknown never
        // gets a holder.
        foreach (SendMessageType m in System.Enum.GetValues(typeof(SendMessageType)))
        {
            if (!mServerMessageDic.ContainsKey(m) && (m != SendMessageType.Unknown))
            {
                mServerMessageDic.Add(m, new NetMessage(m));
            }
        }
    }

    /// <summary>
    ///  C#初始化Lua网络
    /// </summary>
    public void OnInitLuaNetManager()
    {
        LuaHelper.GetInstance().CallLuaFunction("CtrlMgr", "RegistProtoList");
    }

    /// <summary>
    /// The int is cast without a range check, so a number with no declared member still gets its
    /// own holder. Unlike OnInitNetManager, Unknown is not excluded here, but GetOneReceive never
    /// returns that holder.
    /// </summary>
    public void AddUpdateServer(int LuaMessageIndex)
    {
        SendMessageType m = (SendMessageType)LuaMessageIndex;
        if (!mServerMessageDic.ContainsKey(m))
        {
            mServerMessageDic.Add(m, new NetMessage(m));
        }
    }

    public NetRequest RequestServer
    {
        get { return mServerRequest; }
    }

    /// <summary>
    /// Handlers are multicast, so adding the same delegate twice makes it run twice per reply;
    /// Request_TaskInfo removes before adding for that reason.
    /// </summary>
    [LuaCallCSharp]
    public void AddOneReceiveCallBack(SendMessageType serverNum, Action<string> successAction, Action<string> errorAction = null)
    {
        NetMessage messageInfo = GetOneReceive(serverNum);
        if (messageInfo != null)
        {
            messageInfo.SuccessCallBack += successAction;
            if (errorAction != null)
            {
                messageInfo.ErrorCallBack += errorAction;
            }
        }
    }

    [LuaCallCSharp]
    public void RemoveOneReceiveCallBack(SendMessageType serverNum, Action<string> successAction, Action<string> errorAction = null)
    {
        NetMessage messageInfo = GetOneReceive(serverNum);
        if (messageInfo != null)
        {
            messageInfo.SuccessCallBack -= successAction;
            if (errorAction != null)
            {
                messageInfo.ErrorCallBack -= errorAction;
            }
        }
    }

    /// <summary>
    /// Returns null for Unknown or for a type that was never registered; both callback methods then
    /// do nothing.
    /// </summary>
    NetMessage GetOneReceive(SendMessageType serverNum)
    {
        if (serverNum != SendMessageType.Unknown)
        {
            if (mServerMessageDic.ContainsKey(serverNum))
            {
                return mServerMessageDic[serverNum];
            }
        }
        return null;
    }

    /// <summary>
    /// Reply ids arrive as text, e.g. "12" becomes type 12. int.TryParse accepts surrounding
    /// spaces. Text that is not a number, including null, logs an error; a number with no holder
    /// returns null without logging.
    /// </summary>
    NetMessage GetOneReceive(string serverNum)
    {
        int resultNum = -1;
        if (int.TryParse(serverNum, out resultNum))
        {
            SendMessageType type = (SendMessageType)resultNum;
            if (type != SendMessageType.Unknown)
            {
                if (mServerMessageDic.ContainsKey(type))
                {
                    return mServerMessageDic[type];
                }
            }
        }
        else
        {
            Debug.LogError("协议错误：" + serverNum);
        }
        return null;
    }

    /// <summary>
    /// 返回到客户端的数据
    /// </summary>
    /// <param name="msg">Message.</param>
    public void OnHttpReceive(string msg)
    {
        // Every reply is parsed in the id;code;json text form handled by ParseServerData_Android.
        ParseServerData_Android(msg);
    }

    /// <summary>
    /// 解析服务器的数据
    /// </summary>
    /// <param name="msg">Message.</param>
    void ParseServerData_IOS(string msg)
    {
        // This form is a JSON object with msgId, data and error fields; an empty error means
        // success. After success, a msgId found in CoinUpdateList makes the iOS SDK refresh the
        // user info and coins once.
        ReceiveBaseStruct brs = JsonMapper.ToObject<ReceiveBaseStruct>(msg);
        string infoId = brs.msgId;
        string jsonData = brs.data;
        string errorInfo = brs.error;
        NetMessage messageInfo = GetOneReceive(infoId);
        if (messageInfo != null)
        {
            if (string.IsNullOrEmpty(errorInfo))
            {
                messageInfo.OnSuccess(jsonData);

                for (int i = 0; i < CoinUpdateList.Count; i++)
                {
                    if (CoinUpdateList[i] == infoId)
                    {
                        TinySDK_IOS.UpdateUserInfoAndGetCoins();
                        break;
                    }
                }
            }
            else
            {
                messageInfo.OnError(jsonData);
            }
        }
    }

    /// <summary>
    /// 解析服务器的数据
    /// </summary>
    /// <param name="msg">Message.</param>
    void ParseServerData_Android(string msg)
    {
        string serverNum = null;

        string errorCode = null;

        string jsonData = null;

        // DispatcherMsg fills the three locals through ref.
        DispatcherMsg(msg, ref serverNum, ref errorCode, ref jsonData);

        NetMessage messageInfo = GetOneReceive(serverNum);

        if (messageInfo != null)
        {
            // Only the exact text "0" counts as success; both paths pass on the body with the
            // header removed.
            if (errorCode == "0")
            {
                messageInfo.OnSuccess(jsonData);
            }
            else
            {
                messageInfo.OnError(jsonData);
            }
        }
    }

    /// <summary>
    /// 对信息进行分类
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="serverNum">Server number.</param>
    /// <param name="errorCode">Error code.</param>
    /// <param name="jsonData">Json data.</param>
    void DispatcherMsg(string msg, ref string serverNum, ref string errorCode, ref string jsonData)
    {
        // A reply looks like id;code;json. For "12;0;{"a":1}" the match is "12;0;", which gives
        // serverNum "12", errorCode "0" and jsonData {"a":1}. Only that match is cut, and without
        // one serverNum stays null, so the reply is logged and dropped.
        string  firstMatchString    = StringTools.GetFirstMatch(msg, "[\\s0-9_]+[;]+[\\s0-9_]+[;]");

        // The first occurrence of the header text is cut with an ordinal search, so everything
        // else in the reply, including any text before the header, stays in the body.
        string fixString            = msg.Remove(msg.IndexOf(firstMatchString, StringComparison.Ordinal), firstMatchString.Length);

        // "12;0;" splits into "12", "0" and "". The pattern also allows repeated semicolons:
        // "12;;0;" splits into "12", "", "0", "", which gives an empty code and so goes to the
        // error handlers.
        string[] msgAry             = firstMatchString.Split(';');

        if (msgAry != null && msgAry.Length > 1)
        {
            serverNum               = msgAry[0];
            errorCode               = msgAry[1];
        }
        jsonData                    = fixString;
    }

    /// <summary>
    /// The four reward types are stored as decimal strings because the iOS msgId is compared as
    /// text.
    /// </summary>
    private static List<string> CoinUpdateList = new List<string>() { ((int)SendMessageType.TaskServer_GetRewardMore).ToString(),
    ((int)SendMessageType.TaskServer_GetRewardNormal).ToString(),
    ((int)SendMessageType.TaskServer_GetLevelRewardMore).ToString(),
    ((int)SendMessageType.TaskServer_GetLevelRewardNormal).ToString()};

    /// <summary>
    /// 是否显示打印
    /// </summary>
    private bool IsShowLog = true;
    private static NetRequest mServerRequest;
    /// <summary>
    /// One holder per type, filled by OnInitNetManager and AddUpdateServer.
    /// </summary>
    private Dictionary<SendMessageType, NetMessage> mServerMessageDic = new Dictionary<SendMessageType, NetMessage>();
}
