using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace PririVio.XbrlUpdate
{
    /// <summary>
    /// 安装窗口：查找Word，提示关闭Word，然后重新注册XB插件
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly Progress progress = new Progress();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = progress;
            Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            List<WordExeInfo> words = WordHelper.GetAllInstalledWord();
            if (words.Count == 0)
            {
                progress.Text = "安装XB程序前需要安装 Office Word(2010及以上版本)";
                return;
            }
            if (Process.GetProcessesByName("WINWORD").Length > 0)
            {
                // 注册前需要关闭Word
                MessageDailog dailog = new MessageDailog();
                dailog.Owner = this;
                if (dailog.ShowDialog() != true)
                {
                    Close();
                    return;
                }
                foreach (Process word in Process.GetProcessesByName("WINWORD"))
                {
                    word.Kill();
                    word.WaitForExit();
                }
            }
            string addinPath = AppDomain.CurrentDomain.BaseDirectory + "WordAddin\\TorreLor.WordAddin.dll";
            bool isBit64 = words.First().Is64bit.Value;
            progress.Value = 50;
            progress.Text = "正在注册插件...";
            AddinHelper.UnRegisterAddIn(addinPath, isBit64);
            bool registered = AddinHelper.RegisterAddIn(addinPath, isBit64);
            progress.Value = 100;
            progress.Text = registered ? "插件安装完成" : "插件注册失败";
        }
    }
}
