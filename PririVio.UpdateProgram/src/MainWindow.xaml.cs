using GalviRia.Common.RequestArgs.outputArgs;
using PririVio.SeqNlog;
using PririVio.UpdateProgram.Client;
using PririVio.UpdateProgram.Common;
using PririVio.UpdateProgram.View;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace PririVio.UpdateProgram
{
    /// <summary>
    /// 升级窗口：查询新版本，下载并解压升级包，然后启动主程序
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly Progress progress = new Progress();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = progress;
            Loaded += (s, e) => Task.Run(() => RunUpdate());
        }

        private void RunUpdate()
        {
            string zipPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rdupdate.zip");
            try
            {
                SendClient client = new SendClient();
                SelectVersionOutputArgs version = client.GetSystemUpdateVersion("/global/pc/selectPcVersion/");
                if (version != null && version.data != null)
                {
                    client.Alarm += (process, fileName) =>
                    {
                        progress.Value = process;
                        progress.Text = "下载中...";
                    };
                    client.EventFileCompletedEvent += completed => progress.Text = "正在解压更新...";
                    client.DownloadFile(version.data.url, zipPath);

                    ExtractHelper extractHelper = new ExtractHelper();
                    extractHelper.ZipAlarm += (process, fileName) => progress.Value = process;
                    extractHelper.CompletZipAlarm += isComplet => progress.Text = "更新成功启动中...";
                    extractHelper.UnZipFile(zipPath);
                    File.Delete(zipPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error("升级失败", ex);
            }
            // 启动主程序
            ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalviRia.exe"));
            startInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            startInfo.UseShellExecute = false;
            Process.Start(startInfo);
            Dispatcher.Invoke(() => Application.Current.Shutdown());
        }
    }
}
