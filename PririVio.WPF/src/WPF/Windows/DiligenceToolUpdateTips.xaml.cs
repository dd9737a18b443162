/*
 * Modal update prompt. Show puts the current version into the question, and for a forced update
 * hides the cancel button, the BtnCurrnet button and chk3. Result is 1 from BtnDetermine, 0 from
 * cancel or from closing the window any other way, and 2 from BtnCurrnet.
 */
using System.Windows;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// 提示
    /// </summary>
    public partial class DiligenceToolUpdateTips : Window
    {
        /// <summary>
        /// 执行结果
        /// </summary>
        public int Result { get; set; } = 0;

        public DiligenceToolUpdateTips()
        {
            InitializeComponent();
        }

        public DiligenceToolUpdateTips Show(string content,bool isforce)
        {
            ContentTBText.Text = "检测到新版本，是否要更新？（当前版本：" + content + "）";
            if (isforce)
            {
                BtnCanel.Visibility = Visibility.Hidden;
                BtnCurrnet.Visibility = Visibility.Hidden;
                chk3.Visibility = Visibility.Hidden;
            }
            this.Topmost = true;
            this.ShowDialog();
            return this;
        }

        private void BtnDetermine_Click(object sender, RoutedEventArgs e)
        {
            Result = 1;
            this.Close();
        }

        private void BtnCanel_Click(object sender, RoutedEventArgs e)
        {
            Result = 0;
            this.Close();
        }

        private void BtnCurrnet_Click(object sender, RoutedEventArgs e)
        {
            Result = 2;
            this.Close();
        }
    }
}
