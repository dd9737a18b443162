using System;
using System.Configuration;
using System.IO;

namespace GalviRia.Common
{
    /// <summary>
    /// 读取程序目录下 config\UserConfigSettings.config 的 appSettings
    /// </summary>
    public class UserLocalConfigSettings
    {
        public static UserLocalConfigSettings Instance { get; } = new UserLocalConfigSettings();

        private readonly Configuration configuration;

        private UserLocalConfigSettings()
        {
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "UserConfigSettings.config");
            configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
        }

        /// <summary>
        /// 读取配置项，不存在时返回空字符串
        /// </summary>
        public string ReadSetting(string key)
        {
            KeyValueConfigurationElement element = configuration.AppSettings.Settings[key];
            return element == null ? string.Empty : element.Value;
        }
    }
}
