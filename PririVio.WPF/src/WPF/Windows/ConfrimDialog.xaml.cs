/*
 * Generic modal confirm dialog. Show fills the title, the text and both button captions, blocks in
 * ShowDialog, and returns itself so the caller can read Result, which is true only after Btn2 is
 * clicked.
 */
using System.Windows;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// 公共提示框
    /// </summary>
    public partial class ConfrimDialog : Window
    {


        /// <summary>
        /// 执行结果
        /// </summary>
        public bool Result { get; set; } = false;

        public ConfrimDialog()
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
        }

        public ConfrimDialog Show(string title, string content, string btn1, string btn2, int btn2With)
        {
            this.TitleTB.Text = title;
            this.ContentTB.Text = content;
            this.Btn1.Content = btn1;
            this.Btn2.Content = btn2;
            // Btn2's width comes from the caller, in WPF device-independent units.
            this.Btn2.Width = btn2With;

            this.Topmost = true;
            this.ShowDialog();
            return this;
        }

        private void Btn2_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            this.Close();
        }

        private void Btn1_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            this.Close();
        }

    }
}
