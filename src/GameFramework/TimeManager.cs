using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Server time and countdowns. Times are milliseconds since 1970; the server time moves on with
    /// the game's clock from the moment it was set. Countdowns run in the frame loop.
    /// </summary>
    public static class TimeManager
    {
        public delegate void CompleteHandler(int id);

        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);
        private static double s_RequestTime;
        private static float s_SetAt;
        private static int s_NextId;
        private static Countdowns s_Countdowns;

        public static void SetRequestTime(double milliseconds)
        {
            s_RequestTime = milliseconds;
            s_SetAt = Time.realtimeSinceStartup;
        }

        public static double GetRequestTime()
        {
            return s_RequestTime + (Time.realtimeSinceStartup - s_SetAt) * 1000d;
        }

        public static DateTime GetServerTime()
        {
            return Epoch.AddMilliseconds(GetRequestTime());
        }

        /// <summary>The local clock.</summary>
        public static double GetNowTime()
        {
            return (DateTime.UtcNow - Epoch).TotalMilliseconds;
        }

        /// <summary>
        /// Calls complete with the returned id once the seconds have passed, and onTick, if given,
        /// every frame before that with the seconds left.
        /// </summary>
        public static int SetCountDown(float seconds, CompleteHandler complete, Action<float> onTick)
        {
            if (!s_Countdowns)
            {
                GameObject go = new GameObject("[TimeManager]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Countdowns = go.AddComponent<Countdowns>();
            }
            int id = ++s_NextId;
            s_Countdowns.items[id] = new Countdown { end = Time.realtimeSinceStartup + seconds, complete = complete, onTick = onTick };
            return id;
        }

        public static void RemoveTime(int id)
        {
            if (s_Countdowns)
                s_Countdowns.items.Remove(id);
        }

        private class Countdown
        {
            public float end;
            public CompleteHandler complete;
            public Action<float> onTick;
        }

        private class Countdowns : MonoBehaviour
        {
            public readonly Dictionary<int, Countdown> items = new Dictionary<int, Countdown>();

            private void Update()
            {
                foreach (int id in new List<int>(items.Keys))
                {
                    if (!items.TryGetValue(id, out Countdown c))
                        continue;
                    float left = c.end - Time.realtimeSinceStartup;
                    if (left > 0)
                    {
                        c.onTick?.Invoke(left);
                        continue;
                    }
                    items.Remove(id);
                    c.complete?.Invoke(id);
                }
            }
        }
    }
}
