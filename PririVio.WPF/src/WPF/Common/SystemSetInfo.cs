using System.Collections.Generic;
using System.Windows.Forms;

namespace PririVio.WPF.Common
{
    /// <summary>
    /// 系统设置界面与主程序之间传递的设置项
    /// </summary>
    public class SystemSetInfo
    {
        public bool IsAutoStart { get; set; }
        public bool IsAutoCheckUpdate { get; set; }
        public bool IsAutoChearCache { get; set; }
        public bool IsMessagePlay { get; set; }
        public string UpdeteDesc { get; set; }
        public bool UpdateButtonVisible { get; set; }

        /// <summary>
        /// 浏览器列表：显示名，类型
        /// </summary>
        public List<KeyValuePair<string, string>> Browsers { get; set; }
        public string DefaultBrowser { get; set; }
        public string NewBrowser { get; set; }
        public string DefaultScreen { get; set; }
        public Keys? DefaultHotKey { get; set; }

        /// <summary>
        /// 快捷键，格式为 "组合键+按键"
        /// </summary>
        public string ScreenShort { get; set; }
        public string SendProjectChat { get; set; }
        public string SendChat { get; set; }
        public string GloablSearch { get; set; }

        public bool FileUnLockNotify { get; set; }
        public bool FileEditSuccessNotify { get; set; }
        public bool Daliy { get; set; }

        public bool PdfClientLocationPreview { get; set; }
        public bool PdfClientLocationEdit { get; set; }
        public bool PdfClientWebPreview { get; set; }
        public bool PdfClientWebEidt { get; set; }
        public bool PdfWebLocationPreview { get; set; }
        public bool PdfWebPreview { get; set; }
        public bool PdfWebEidt { get; set; }

        public bool WordClientLocationPreview { get; set; }
        public bool WordClientLocationEdit { get; set; }
        public bool WordClientWebPreview { get; set; }
        public bool WordClientWebEidt { get; set; }
        public bool WordWebLocationPreview { get; set; }
        public bool WordWebPreview { get; set; }
        public bool WordWebEidt { get; set; }

        public bool ExlClientLocationPreview { get; set; }
        public bool ExlClientLocationEdit { get; set; }
        public bool ExlClientWebPreview { get; set; }
        public bool ExlClientWebEidt { get; set; }
        public bool ExlWebLocationPreview { get; set; }
        public bool ExlWebPreview { get; set; }
        public bool ExlWebEidt { get; set; }
    }
}
