/*
 * Small modal prompt reused for several installer-tool situations. Each entry method fills the
 * title and text, reveals one button panel (open, down or install), and blocks in ShowDialog; the
 * caller then reads Result. The button handlers set 0 for cancel or decline, 1 for confirm, retry
 * or install, and 2 for uninstall. Closing the window any other way leaves Result at 0.
 * OpenErrShow and installErrShow store a path in file, which the uninstall and install handlers
 * use.
 */
using System;
using System.Windows;
using Alphaleonis.Win32.Filesystem;
using PririVio.SeqNlog;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// 提示
    /// </summary>
    public partial class DiligenceToolErrMessage : Window
    {
        /// <summary>
        /// 执行结果
        /// </summary>
        public int Result { get; set; } = 0;

        /// <summary>
        /// Set by OpenErrShow or installErrShow. BtnUninst_Click uses its folder to look for
        /// uninst.exe, and BtnInstall_Click starts it as a program.
        /// </summary>
        string file;
        public DiligenceToolErrMessage()
        {
            InitializeComponent();
        }

        public DiligenceToolErrMessage Show(string title, string content, string btn1, string btn2)
        {
            this.TitleTB.Content = title;
            this.ContentTBText.Text = content;
            // An empty first caption hides the cancel button, but the caption is still assigned.
            if (btn1 == string.Empty)
            {
                BtnCanel.Visibility = Visibility.Hidden;
            }
            this.BtnCanel.Content = btn1;
            this.BtnDetermine.Content = btn2;
            this.Topmost = true;
            this.ShowDialog();
            return this;
        }

        /// <summary>
        /// Unlike Show, this is owned by the caller's native window rather than made topmost.
        /// </summary>
        public DiligenceToolErrMessage OpenErrShow(string file, IntPtr formHandel)
        {
            this.file = file;
            this.TitleTB.Content = "加载失败";
            this.ContentTBText.Text = "请检查网络后重试或卸载后重装，若均无法解决，请联系售后";
            this.open.Visibility = Visibility.Visible;
            new System.Windows.Interop.WindowInteropHelper(this).Owner = formHandel;
            this.ShowDialog();
            return this;
        }

        public DiligenceToolErrMessage DownErrShow(string errMsg,IntPtr formHandel)
        {
            this.TitleTB.Content = "下载失败";
            this.ContentTBText.Text = "下载失败，请检查网络后重试或联系售后";
            this.down.Visibility = Visibility.Visible;
            new System.Windows.Interop.WindowInteropHelper(this).Owner = formHandel;
            this.ShowDialog();
            return this;
        }

        public DiligenceToolErrMessage installErrShow(string filepath, IntPtr formHandel)
        {
            this.file = filepath;
            this.TitleTB.Content = "提示";
            this.ContentTBText.Text = "已存在安装包，是否要直接安装？";
            this.install.Visibility = Visibility.Visible;
            new System.Windows.Interop.WindowInteropHelper(this).Owner = formHandel;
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

        private void BtnUninst_Click(object sender, RoutedEventArgs e)
        {
            Result = 2;
            // Result becomes 2 even when uninst.exe is missing or fails to start, so the caller
            // sees the uninstall choice either way.
            var dir = Path.GetDirectoryName(file);
            var uninst = Path.Combine(dir, "uninst.exe");
            if (File.Exists(uninst))
            {
                try
                {
                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                    startInfo.FileName = uninst;
                    startInfo.WorkingDirectory = dir;
                    System.Diagnostics.Process.Start(startInfo);
                    
                }catch(Exception ex)
                {
                    Logger.Default.Warn(ex.Message, ex);
                }
            }
            this.Close();
        }

        private void BtnDownCanel_Click(object sender, RoutedEventArgs e)
        {
            Result = 0;
            this.Close();
        }

        private void BtnDownAgain_Click(object sender, RoutedEventArgs e)
        {
            // 1 is the value DiligenceToolDownLoad treats as a request to download again.
            Result = 1;
            this.Close();
        }

        private void BtnNoInstall_Click(object sender, RoutedEventArgs e)
        {
            Result = 0;
            this.Close();
        }

        private void BtnInstall_Click(object sender, RoutedEventArgs e)
        {
            Result = 1;
            try
            {
                // Result is already 1 before the start attempt, so a start failure is only logged.
                System.Diagnostics.Process.Start(file);
            }
            catch (Exception ex)
            {
                Logger.Default.Warn(ex.Message, ex);
            }
            this.Close();
        }
    }
}
