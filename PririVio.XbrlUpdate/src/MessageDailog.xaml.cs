/*
 * Code-behind for a dialog: OK sets DialogResult to true, which closes a window opened with
 * ShowDialog, while the cancel and close buttons simply close it.
 */
using System.Windows;

namespace PririVio.XbrlUpdate
{
    /// <summary>
    /// MessageDailog.xaml 的交互逻辑
    /// </summary>
    public partial class MessageDailog : Window
    {
        public MessageDailog()
        {
            InitializeComponent();
        }

        private void BtnCel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
