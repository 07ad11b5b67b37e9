namespace EvreTix.Common
{
    public static class BaseClass
    {
        /// <summary>
        /// 左起 length 个字符
        /// </summary>
        public static string Left(string input, int length)
        {
            return input.Length <= length ? input : input.Substring(0, length);
        }
        /// <summary>
        /// 右起 length 个字符
        /// </summary>
        public static string Right(string input, int length)
        {
            return input.Length <= length ? input : input.Substring(input.Length - length);
        }
    }
}
