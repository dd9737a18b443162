/*
 * Confirmation dialog whose body is a single text block. Show fills it, blocks modally and returns
 * the window, and Result stays false unless the confirm button was pressed.
 */
using System.Windows;
using System.Windows.Controls;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// ConfrimDialogMessageTitle.xaml 的交互逻辑
    /// </summary>
    public partial class ConfrimDialogMessageTitle : Window
    {
        /// <summary>
        /// 结果
        /// </summary>
        public bool Result { get; set; } = false;

        public ConfrimDialogMessageTitle()
        {
            InitializeComponent();
        }

        public ConfrimDialogMessageTitle Show(string title, string content, string btn1, string btn2)
        {
            TitleTB.Content = title;
            ContentTBText.Text = content;

            // Passing an empty first caption leaves only the confirm button visible.
            if (btn1 == string.Empty)                         
                 BtnCanel.Visibility = Visibility.Collapsed; 
            BtnCanel.Content = btn1;
            BtnDetermine.Content = btn2;
            // Set before ShowDialog so the dialog opens above other windows.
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
