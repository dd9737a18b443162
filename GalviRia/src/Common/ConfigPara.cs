/*
 * Holds the key names used to look up configuration entries, such as URLs, profile, update type
 * and the remote debugging port; it stores no configuration values itself.
 */
namespace GalviRia.Common
{
    /// <summary>
    /// 配置文件参数管理
    /// </summary>
    class ConfigPara
    {
        public ConfigPara() { }
        public static string DOC_URL = "doc_url";
        public static string SYS_URL = "sys_url";
        public static string INFO_URL = "info_url";
        public static string PROFILE = "profile";
        public static string TEST_URL = "test_url";
        public static string UpdateType = "UpdateType";
        public static string Openplatform = "Openplatform";

        public static string RemoteDebuggingPort = "RemoteDebuggingPort";
    }
}
