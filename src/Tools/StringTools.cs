using System;
using System.Text.RegularExpressions;

namespace Tools
{
    public static class StringTools
    {
        /// <summary>The first match of the pattern in the input, or "" when there is none.</summary>
        public static string GetFirstMatch(string input, string pattern)
        {
            return Regex.Match(input, pattern).Value;
        }
    }

    /// <summary>
    /// Amounts are kept as a value and a unit, the unit counting thousands: (1.5, 2) is 1.5M.
    /// </summary>
    public static class Helper
    {
        private static readonly string[] UnitNames = { "", "K", "M", "B", "T" };

        /// <summary>Adds value (in valueUnit) to coins (in unit), leaving coins under 1000 of its unit.</summary>
        public static void AddValue(ref double coins, ref int unit, double value, int valueUnit)
        {
            int max = Math.Max(unit, valueUnit);
            coins = coins / Math.Pow(1000, max - unit) + value / Math.Pow(1000, max - valueUnit);
            unit = max;
            while (coins >= 1000)
            {
                coins /= 1000;
                unit++;
            }
        }

        public static string Format(double value, int unit)
        {
            return Math.Round(value, 2) + (unit < UnitNames.Length ? UnitNames[unit] : "e" + unit * 3);
        }
    }
}
