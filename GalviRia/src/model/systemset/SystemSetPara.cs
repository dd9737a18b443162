using GalviRia.Extend.HotKey;

namespace GalviRia.model.systemset
{
    /// <summary>
    /// 系统设置参数（运行时）
    /// </summary>
    public class SystemSetPara
    {
        /// <summary>
        /// 截图设置
        /// </summary>
        public static CatchScreenConfig CatchScreenConfig { get; set; } = new ConfigHelper().LoadCatchScreenConfig();

        /// <summary>
        /// 截图快捷键（"1+键" 或页面给出的快捷键文本）
        /// </summary>
        public static string CatchScreenNew { get; set; } = string.Empty;

        public static bool canAutoupdate { get; set; }

        public static bool canRunPlay { get; set; }

        public static bool canRunPop { get; set; }

        public static bool canAutoCache { get; set; } = true;
    }
}
