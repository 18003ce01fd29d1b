using System;
using System.Collections.Generic;

namespace GameFramework
{
    public delegate void MsgHandler(params object[] args);

    /// <summary>
    /// Named game messages: SendMessage calls, in order, the listeners added under that name. A
    /// handler added again under the same name stays one listener.
    /// </summary>
    public static class MsgDispatcher
    {
        private static readonly Dictionary<string, MsgHandler> _listeners = new Dictionary<string, MsgHandler>();

        public static void AddEventListener(string name, MsgHandler handler)
        {
            _listeners.TryGetValue(name, out MsgHandler listeners);
            if (listeners != null && Array.IndexOf(listeners.GetInvocationList(), handler) >= 0)
                return;
            _listeners[name] = listeners + handler;
        }

        public static void RemoveEventListener(string name, MsgHandler handler)
        {
            if (_listeners.TryGetValue(name, out MsgHandler listeners))
                _listeners[name] = listeners - handler;
        }

        public static void SendMessage(string name, params object[] args)
        {
            if (_listeners.TryGetValue(name, out MsgHandler listeners) && listeners != null)
                listeners(args);
        }
    }
}
