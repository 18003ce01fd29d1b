using UnityEngine;
using System;

namespace GameFramework
{
    /// <summary>
    ///  时间工具类
    /// </summary>
    public class TimeUtil
    {

        /// <summary>
        /// The epoch is shifted 8 hours, so a time 8 hours ahead of UTC maps to the plain Unix
        /// count. For example, _dtStart.AddSeconds(60) gives 60.
        /// </summary>
        private static DateTime _dtStart = new DateTime(1970, 1, 1, 8, 0, 0);

        /// <summary>
        /// 获取总秒数 DateTime类型转TimeStamp
        /// </summary>
        /// <param name="dateTime">北京时间</param>
        /// <returns></returns>
        public static int GetTimeStamp(DateTime dateTime)
        {
            // Convert.ToInt32 rounds to the nearest second and throws OverflowException outside
            // the int range.
            return Convert.ToInt32((dateTime.Subtract(_dtStart)).TotalSeconds);
        }

        /// <summary>
        /// TimeStamp转DateTime
        /// </summary>
        /// <param name="timeStamp">北京时间的总秒数</param>
        /// <returns></returns>
        public static DateTime TimeStampToDateTime(string timeStamp)
        {
            // The string must be an integer or FormatException is thrown. Null converts to 0 and
            // returns _dtStart.
            return _dtStart.AddSeconds(Convert.ToInt64(timeStamp));
        }

        /// <summary>
        /// TimeStamp to DateTime
        /// </summary>
        /// <param name="timeStamp">北京时间的总秒数</param>
        /// <returns></returns>
        public static DateTime TimeStampToDateTime(long timeStamp)
        {
            // Zero or negative returns DateTime.MinValue rather than _dtStart.
            if (timeStamp > 0)
                return _dtStart.AddSeconds(timeStamp);
            return DateTime.MinValue;
        }

     
    }

}
