/*
 * Update prompt that shows the local and server versions with release notes, in two modes: Show
 * offers a drop-down of remind-later choices, and ShowActive hides it and shows a close label. The
 * user's choice is stored in updateResultModel, which the caller reads from the returned window
 * after ShowDialog returns. The update button sets IsUpdate, and picking a timed reminder sets
 * Timer and closes the window.
 */
using PririVio.Model.UpdateModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// UpdateDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateDialog : Window
    {
        /// <summary>
        /// 更新实体
        /// </summary>
        public UpdateResultModel updateResultModel = new UpdateResultModel();

        public UpdateDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 更新显示
        /// </summary>
        /// <param name="locationVersion">系统版本</param>
        /// <param name="sysVersion">服务器版本</param>
        /// <param name="updateMsg">更新消息</param>
        /// <returns></returns>
        public UpdateDialog Show(string locationVersion, string sysVersion, string updateMsg ,int count)
        {
            // The drop-down is reset to visible first, so only a count of exactly 3 hides it:
            // count 2 keeps it, and count 3 collapses it.
            selectDrop.Visibility = Visibility.Visible;
            if(count.Equals(3))
                selectDrop.Visibility = Visibility.Collapsed;

            labVersion.Content = string.Format("智慧云" + sysVersion + "版本可供下载，您现在的版本是" + locationVersion + "，要现在下载吗?");
            ShowMsg.Text = updateMsg;
            Topmost = true;
            ShowDialog();
            return this;
        }

        /// <summary>
        /// 更新显示
        /// </summary>
        /// <param name="locationVersion">系统版本</param>
        /// <param name="sysVersion">服务器版本</param>
        /// <param name="updateMsg">更新消息</param>
        /// <returns></returns>
        public UpdateDialog ShowActive(string locationVersion, string sysVersion, string updateMsg)
        {
            // Here the remind-later list is collapsed, so the user can only update or dismiss the
            // window through the close label.
            labClose.Visibility = Visibility.Visible;
            selectDrop.Visibility = Visibility.Collapsed;

            labVersion.Content = string.Format("智慧云" + sysVersion + "版本可供下载，您现在的版本是" + locationVersion + "，要现在下载吗?");
            ShowMsg.Text = updateMsg;
            Topmost = true;
            ShowDialog();
            return this;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            updateResultModel.IsUpdate = true;
            Close();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Takes the first newly selected item, so the match below depends on that item's
            // Content being exactly one of these strings.
            string str = (e.AddedItems[0] as ComboBoxItem).Content as string;
            switch (str)
            {
                // Choosing later records Later but returns without closing, so the window stays
                // open until another action.
                case "稍后更新":

                    updateResultModel.Timer = UpdateTimerType.Later;
                    return;
                case "1小时后提醒":
                    updateResultModel.Timer = UpdateTimerType.Hour;
                    break;
                case "2小时后提醒":
                    updateResultModel.Timer = UpdateTimerType.DoubleHour;
                    break;
                case "3小时后提醒":
                    updateResultModel.Timer = UpdateTimerType.ThreeHour;
                    break;
                default:
                    return;
            }
            Close();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Selecting the first item once the content has rendered goes through
            // ComboBox_SelectionChanged, so that item's option is recorded without any user input.
            selectDrop.SelectedIndex = 0;
        }

        private void labClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
