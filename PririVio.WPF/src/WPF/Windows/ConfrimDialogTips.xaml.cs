/*
 * Tip dialog kept out of the taskbar. Show sets the title, message and confirm caption, then
 * blocks modally and returns itself so Result can be read after it closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// ConfrimDialogTips.xaml 的交互逻辑
    /// </summary>
    public partial class ConfrimDialogTips : Window
    {
        /// <summary>
        /// 结果
        /// </summary>
        public bool Result { get; set; } = false;

        public ConfrimDialogTips()
        {
            InitializeComponent();
            ShowInTaskbar = false;
        }

        public ConfrimDialogTips Show(string title, string content ,string btn1, string btn2)
        {
            TitleTB.Content = title;
            ContentTBText.Text = content;
            BtnDetermine.Content = btn2;
            Topmost = true;
            ShowDialog();
            return this;
        }

        private void BtnDetermine_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        /// <summary>
        /// Result is also false when the window is closed any other way, because it keeps its
        /// initial value.
        /// </summary>
        private void BtnCanel_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            Close();
        }
    }
}
