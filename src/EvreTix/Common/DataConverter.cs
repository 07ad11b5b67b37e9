/*
 * Converts loosely typed values from rows, requests and settings into ints, dates and bools,
 * falling back to a default instead of throwing.
 */
using System;

namespace EvreTix.Common
{
    public static class DataConverter
    {
        /// <summary>
        /// 转为整数, 空值或非数字为0
        /// </summary>
        public static int CLng(object input)
        {
            int result;
            // Because the text form is parsed, "12.5" or a number beyond int range also gives 0,
            // as does DBNull.
            if (input == null || input == DBNull.Value || !int.TryParse(input.ToString(), out result))
            {
                return 0;
            }
            return result;
        }
        /// <summary>
        /// 转为日期, 非日期为当前时间
        /// </summary>
        public static DateTime CDate(object input)
        {
            DateTime result;
            if (input is DateTime)
            {
                return (DateTime)input;
            }
            if (input == null || !DateTime.TryParse(input.ToString(), out result))
            {
                // DBNull reaches here as an empty string that fails to parse, so it also gives the
                // current time.
                return DateTime.Now;
            }
            return result;
        }
        /// <summary>
        /// "1" 或 "true" 为真
        /// </summary>
        public static bool CBool(string input)
        {
            return input == "1" || string.Equals(input, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
