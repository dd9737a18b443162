using System.Windows.Forms;

namespace GalviRia.Forms
{
    /// <summary>
    /// 系统设置
    /// </summary>
    public class FrmSystemSet : Form
    {
        /// <summary>
        /// 本机浏览器：Key 为浏览器标识（chrome、msedge ...），Path 为程序路径，ToString 为显示名称
        /// </summary>
        public class BrowserItem
        {
            public string Key { get; }
            public string Path { get; }

            public BrowserItem(string key, string path)
            {
                Key = key;
                Path = path;
            }

            public override string ToString()
            {
                switch (Key)
                {
                    case "chrome": return "谷歌浏览器";
                    case "msedge": return "Edge浏览器";
                    case "firefox": return "火狐浏览器";
                    case "se360se": return "360安全浏览器";
                    case "chrome360": return "360极速浏览器";
                    case "QQBrowser": return "QQ浏览器";
                    case "Safari": return "Safari浏览器";
                    case "SogouExplorer": return "搜狗浏览器";
                    default: return Key;
                }
            }
        }
    }
}
