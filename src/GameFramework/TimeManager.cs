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
        private static double _requestTime;
        private static float _setAt;
        private static int _nextId;
        private static Countdowns _countdowns;

        public static void SetRequestTime(double milliseconds)
        {
            _requestTime = milliseconds;
            _setAt = Time.realtimeSinceStartup;
        }

        public static double GetRequestTime()
        {
            return _requestTime + (Time.realtimeSinceStartup - _setAt) * 1000d;
        }

        /// <summary>The server time in Beijing time (UTC+8), as TimeUtil reads stamps.</summary>
        public static DateTime GetServerTime()
        {
            return Epoch.AddHours(8).AddMilliseconds(GetRequestTime());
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
            if (!_countdowns)
            {
                GameObject go = new GameObject("[TimeManager]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _countdowns = go.AddComponent<Countdowns>();
            }
            int id = ++_nextId;
            _countdowns.items[id] = new Countdown { end = Time.realtimeSinceStartup + seconds, complete = complete, onTick = onTick };
            return id;
        }

        public static void RemoveTime(int id)
        {
            if (_countdowns)
                _countdowns.items.Remove(id);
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
