using System.Collections.Generic;

namespace GameFramework
{
    public delegate void MsgHandler(params object[] args);

    /// <summary>
    /// Named game messages: SendMessage calls, in order, the listeners added under that name.
    /// </summary>
    public static class MsgDispatcher
    {
        private static readonly Dictionary<string, MsgHandler> s_Listeners = new Dictionary<string, MsgHandler>();

        public static void AddEventListener(string name, MsgHandler handler)
        {
            s_Listeners.TryGetValue(name, out MsgHandler listeners);
            s_Listeners[name] = listeners + handler;
        }

        public static void RemoveEventListener(string name, MsgHandler handler)
        {
            if (s_Listeners.TryGetValue(name, out MsgHandler listeners))
                s_Listeners[name] = listeners - handler;
        }

        public static void SendMessage(string name, params object[] args)
        {
            if (s_Listeners.TryGetValue(name, out MsgHandler listeners) && listeners != null)
                listeners(args);
        }
    }
}
