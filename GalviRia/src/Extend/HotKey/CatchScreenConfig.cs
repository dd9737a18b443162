/*
 * Settings for the screenshot feature: the hotkey, the capture type and a DontWantShowAgain flag.
 */
using GalviRia.Extend.CatchScreen;
using GalviRia.Util;
using System.Windows.Forms;

namespace GalviRia.Extend.HotKey
{
    /// <summary>
    /// 截图配置信息
    /// </summary>
    public class CatchScreenConfig
    {
        /// <summary>
        /// 截图热键
        /// </summary>
        public HotKeyValuePair HotKey { get; set; }   

        /// <summary>
        /// 截图类型
        /// </summary>
        public CatchTypeChinese CatchType { get; set; }

        public bool DontWantShowAgain { get; set; } = false;

        /// <summary>
        /// Builds a new instance on every read, so changing the returned object never alters the
        /// default of Ctrl+Shift+A, labelled "A", with the capture type set below.
        /// </summary>
        public static CatchScreenConfig DefaultConfig => new CatchScreenConfig()
        {
            CatchType = CatchTypeChinese.截图并隐藏智慧云窗口,
            HotKey = new HotKeyValuePair("A", KeyModifiers.Ctrl | KeyModifiers.Shift, Keys.A)
        };
    }
}
