/*
 * Reads site settings from appSettings on every property access, with no caching. DataConverter
 * turns a missing or malformed flag into false and a missing or malformed number into 0, while a
 * string setting comes back null when its key is absent.
 */
using System.Configuration;
using EvreTix.Common;

namespace EvreTix.Components
{
    /// <summary>
    /// 站点配置, 读自 web.config 的 appSettings
    /// </summary>
    public static class SiteConfig
    {
        public static class SiteOption
        {
            /// <summary>
            /// 是否保存远程图片
            /// </summary>
            public static bool IsSaveRemoteImage
            {
                // Only "1", or "true" in any letter case, turns remote image saving on.
                get { return DataConverter.CBool(ConfigurationManager.AppSettings["IsSaveRemoteImage"]); }
            }
        }
        public static class SiteInfo
        {
            public static string SiteUrl
            {
                // The value is returned exactly as written in the settings.
                get { return ConfigurationManager.AppSettings["SiteUrl"]; }
            }
        }
        public static class UserConfig
        {
            /// <summary>
            /// 发布信息增加的积分
            /// </summary>
            public static int InfoRule
            {
                // A missing or non-numeric value gives 0 points.
                get { return DataConverter.CLng(ConfigurationManager.AppSettings["InfoRule"]); }
            }
        }
    }
    public static class WaterModuleConfig
    {
        public static class WaterConfig
        {
            /// <summary>
            /// 水印图片在网站目录下的路径
            /// </summary>
            public static string imgLogo
            {
                get { return ConfigurationManager.AppSettings["WaterLogo"]; }
            }
        }
    }
}
