/*
 * Modal confirmation window with a title, two text lines and up to two buttons. Show fills the
 * labels, blocks in ShowDialog until a button closes the window, then returns itself so the caller
 * can read Result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// ConfrimDialogMessage.xaml 的交互逻辑
    /// </summary>
    public partial class ConfrimDialogMessage : Window
    {
        /// <summary>
        /// 结果
        /// </summary>
        public bool Result { get; set; } = false;

        public ConfrimDialogMessage()
        {
            InitializeComponent();
        }

        public ConfrimDialogMessage Show(string title, string content, string content2, string btn1, string btn2)
        {
            TitleTB.Content = title;
            ContentTB.Content = content;
            ContentTBHand.Content = content2;

            // An empty first caption turns the window into a single-button notice: the cancel
            // button is hidden and the second line is painted black.
            if (btn1 == string.Empty)
            {
                ContentTBHand.Foreground = new SolidColorBrush(Colors.Black);
                BtnCanel.Visibility = Visibility.Collapsed;
            }
            BtnCanel.Content = btn1;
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

        private void BtnCanel_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            Close();
        }
    }
}
