/*
 * Starts an installed tool executable with a key argument, then waits about ten seconds in a modal
 * window for signs that it launched. Show starts the process and then WakeUp, whose polling runs
 * on a pool thread while ShowDialog blocks. Success is either a marker file appearing in the
 * executable's folder or a process with the expected name found on every check. WakeUp sets Result
 * to 1 for success, 2 for failure and 0 when the cancel button has set stop, then closes the
 * window.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Alphaleonis.Win32.Filesystem;
using PririVio.SeqNlog;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// 正在加载工具
    /// </summary>
    public partial class DiligenceToolLoading : Window
    {
        /// <summary>
        /// 执行结果
        /// </summary>
        public int Result { get; set; } = 0;
        /// <summary>
        /// 是否停止
        /// </summary>
        bool stop = false;
        string key = "";
        string directory = "";
        #region 外部调用
        public DiligenceToolLoading()
        {
            InitializeComponent();
        }

        public DiligenceToolLoading Show(string file, string version, string key, IntPtr formHandel)
        {
            this.key = key;
            this.txtVersion.Text = version;
            try
            {
                directory = Path.GetDirectoryName(file);
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.FileName = file;
                startInfo.Arguments = key;
                startInfo.WorkingDirectory = directory;
                System.Diagnostics.Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                Logger.Default.Warn(ex.Message, ex);
                // If the process cannot be started, the window is never shown and Result stays 0.
                return this;
            }
            WakeUp(file);
            new System.Windows.Interop.WindowInteropHelper(this).Owner = formHandel;
            this.ShowDialog();
            return this;
        }

        private void BtnCanel_Click(object sender, RoutedEventArgs e)
        {
            if (stop)
                return;
            Result = 0;
            stop = true;
        }
        #endregion

        /// <summary>
        /// 等待工具启动
        /// </summary>
        /// <param name="file"></param>
        private async void WakeUp(string file)
        {
            bool result = false;
            try
            {
                // A marker left from an earlier run is removed first so it cannot count as
                // success. Failures here are ignored.
                if (File.Exists(Path.Combine(directory, "abc.txt")))
                    File.Delete(Path.Combine(directory, "abc.txt"));
            }
            catch { }
            result = await Task.Run(async () =>
            {
                int i = 0;
                int times = 0;
                // Ten one-second checks, with pbjd showing the count from 1 to 10.
                while (i < 10)
                {
                    if (stop)
                        return false;
                    await Task.Delay(1000);
                    if (File.Exists(Path.Combine(directory,"abc.txt")))
                        return true;
                    var process = System.Diagnostics.Process.GetProcessesByName("Due Diligence Toolkit");
                    if(process.Length == 0)
                    {
                        // If the process goes missing after it was seen at least twice, the wait
                        // ends as a failure. Earlier misses are tolerated.
                        if (times > 1)
                            return false;
                    }
                    else
                    {
                        times++;
                    }
                    i++;
                    Dispatcher.Invoke(() =>
                    {
                        pbjd.Value = i;
                    });
                }
                // Without the marker, success needs the process to be found on all ten checks,
                // because times rises at most once per pass.
                if (times > 9)
                    return true;
                return false;
            });
            if (stop)
                Result = 0;
            else
                Result = result ? 1 : 2;
            try
            {
                File.Delete(Path.Combine(directory, "abc.txt"));
            }
            catch { }
            this.Close();
        }
    }
}
