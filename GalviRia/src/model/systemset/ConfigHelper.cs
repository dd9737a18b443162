using System;
using System.IO;
using GalviRia.Common;
using GalviRia.Extend.HotKey;
using Newtonsoft.Json;
using PririVio.SeqNlog;

namespace GalviRia.model.systemset
{
    /// <summary>
    /// 截图设置保存在 config 目录下的 catchscreen.json
    /// </summary>
    public class ConfigHelper
    {
        private static string ConfigPath => Path.Combine(Global.getPath(ConstOperation.config), "catchscreen.json");

        public CatchScreenConfig LoadCatchScreenConfig()
        {
            try
            {
                if (File.Exists(ConfigPath))
                {
                    return JsonConvert.DeserializeObject<CatchScreenConfig>(File.ReadAllText(ConfigPath)) ?? CatchScreenConfig.DefaultConfig;
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
            return CatchScreenConfig.DefaultConfig;
        }

        public void SaveCatchScreenConfig()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.WriteAllText(ConfigPath, JsonConvert.SerializeObject(SystemSetPara.CatchScreenConfig));
        }
    }
}
