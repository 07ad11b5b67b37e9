/*
 * Turns Base64 text back into a string, returning the input when it cannot.
 */
using System;
using System.Text;

namespace EvreTix.Common
{
    public static class StringHelper
    {
        /// <summary>
        /// Base64 解码为 UTF-8 文本, 不是 Base64 时原样返回
        /// </summary>
        public static string Base64StringDecode(string input)
        {
            try
            {
                // Invalid UTF-8 bytes throw here rather than becoming replacement characters, so
                // they also return the input.
                return new UTF8Encoding(false, true).GetString(Convert.FromBase64String(input));
            }
            catch (Exception)
            {
                return input;
            }
        }
    }
}
