// Stand-ins for the game's plug-ins that no registry serves:
// - XLua: only the attribute that marks methods Lua may call.
// - LuaFramework.LuaHelper: the Lua runtime and the game's Lua scripts (a host, not rebuilt).
//   CallLuaFunction runs what the host registered under that module and function, nothing else.
// - SdkTools.ReporterManager: the analytics SDK; TrackEvent records the event.
// - AzhaoJson.Json: the game's JSON helper, handing on to LitJson's JsonMapper.
using System;
using System.Collections.Generic;
using LitJson;

namespace XLua
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class LuaCallCSharpAttribute : Attribute
    {
    }
}

namespace LuaFramework
{
    public class LuaHelper
    {
        private static LuaHelper _instance;
        private readonly Dictionary<string, Action> m_Functions = new Dictionary<string, Action>();

        public static LuaHelper GetInstance()
        {
            if (_instance == null)
            {
                _instance = new LuaHelper();
            }
            return _instance;
        }

        /// <summary>Host side: what a Lua function does when the game calls it.</summary>
        public void Register(string module, string function, Action body)
        {
            m_Functions[module + "." + function] = body;
        }

        public void CallLuaFunction(string module, string function)
        {
            if (m_Functions.TryGetValue(module + "." + function, out Action body))
                body();
        }
    }
}

namespace SdkTools
{
    public class ReporterManager
    {
        private static ReporterManager _instance;

        /// <summary>Each event as (name, first value, second value).</summary>
        public readonly List<string[]> Events = new List<string[]>();

        public static ReporterManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ReporterManager();
                }
                return _instance;
            }
        }

        public void TrackEvent(string eventName, string value1, string value2)
        {
            Events.Add(new[] { eventName, value1, value2 });
        }
    }
}

namespace AzhaoJson
{
    public static class Json
    {
        public static T ToObject<T>(string json)
        {
            return JsonMapper.ToObject<T>(json);
        }
    }
}
