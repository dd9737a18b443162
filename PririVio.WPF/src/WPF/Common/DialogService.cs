using System.Collections.Generic;
using PririVio.Model.UpdateModel;
using PririVio.WPF.ViewModels;
using PririVio.WPF.Windows;

namespace PririVio.WPF.Common
{
    /// <summary>
    /// 公共提示框，返回是否点击了第二个按钮
    /// </summary>
    public static class DialogService
    {
        public static bool ShowConfrimDialog(string title, string content, string btn1, string btn2, int btn2Width = 96)
        {
            return new ConfrimDialog().Show(title, content, btn1, btn2, btn2Width).Result;
        }
    }

    /// <summary>
    /// 带标题的消息提示框（ConfrimDialogMessageTitle）
    /// </summary>
    public static class OpenFileDialogMessage
    {
        public static bool ShowConfrimDialog(string title, string content, string btn1, string btn2)
        {
            return new ConfrimDialogMessageTitle().Show(title, content, btn1, btn2).Result;
        }
    }

    /// <summary>
    /// 单按钮提示框（ConfrimDialogTips）
    /// </summary>
    public static class OpenFileDialogTips
    {
        public static bool ShowConfrimDialog(string title, string content, string btn1, string btn2)
        {
            return new ConfrimDialogTips().Show(title, content, btn1, btn2).Result;
        }
    }

    /// <summary>
    /// 升级提示框：带提醒次数时可选择稍后提醒，不带时为主动检查更新
    /// </summary>
    public static class OpenUpdateDialog
    {
        public static UpdateResultModel ShowConfrimDialog(string locationVersion, string sysVersion, string updateMsg, int count)
        {
            return new UpdateDialog().Show(locationVersion, sysVersion, updateMsg, count).updateResultModel;
        }

        public static UpdateResultModel ShowConfrimDialog(string locationVersion, string sysVersion, string updateMsg)
        {
            return new UpdateDialog().ShowActive(locationVersion, sysVersion, updateMsg).updateResultModel;
        }
    }

    /// <summary>
    /// 上传重名文件的处理选择框（UploadChecked）
    /// </summary>
    public static class FileCheckedDialog
    {
        /// <summary>
        /// UploadChecked.changeBoxTextEvent的消息：事件类型不是WPF窗口里的委托，订阅时不加载WPF，打开窗口时才转接
        /// </summary>
        public static event System.Action<string> changeBoxTextEvent;
        private static bool handedOn;

        public static List<FileCheckedViewModel> FileCheckedConfrimDialog(List<DataItemViewModel> dataItemViewList, string isShowTips)
        {
            if (!handedOn)
            {
                UploadChecked.changeBoxTextEvent += message => changeBoxTextEvent?.Invoke(message);
                handedOn = true;
            }
            return new UploadChecked().Show(dataItemViewList, isShowTips).Result;
        }
    }
}
