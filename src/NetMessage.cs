/*
 * Holds the success and error handlers for one message type; NetManager passes the reply body to
 * OnSuccess or OnError. Public events wrap private ones so outside code can only add and remove
 * handlers, not invoke them.
 */
using System;
using UnityEngine;

public class NetMessage : INetMessage
{
    public NetMessage(SendMessageType MessageType)
    {
        mMessageType = MessageType;
    }

    private event Action<string> OnSuccessCallBack;
    public event Action<string> SuccessCallBack
    {
        add
        {
            this.OnSuccessCallBack += value;
        }
        remove
        {
            this.OnSuccessCallBack -= value;
        }
    }

    private event Action<string> OnErrorCallBack;
    public event Action<string> ErrorCallBack
    {
        add
        {
            this.OnErrorCallBack += value;
        }
        remove
        {
            this.OnErrorCallBack -= value;
        }
    }

    public void OnError(string errorInfo)
    {
        // With no handlers the event field is null, so returning here avoids invoking null.
        if (OnErrorCallBack == null)
        {
            return;
        }

        // Handlers run in the order they were added; if one throws, the later ones do not run.
        OnErrorCallBack(errorInfo);
    }

    public void OnSuccess(string jsonData)
    {
        if (OnSuccessCallBack == null)
        {
            return;
        }

        OnSuccessCallBack(jsonData);
    }

    public SendMessageType mMessageType = SendMessageType.Unknown;
}
