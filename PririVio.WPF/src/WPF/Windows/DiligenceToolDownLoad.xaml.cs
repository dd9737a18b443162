/*
 * Downloads an installer into a DiligenceTool folder under the application base directory and
 * launches it, showing progress in a modal window. Show starts WakeUp before ShowDialog. WakeUp
 * runs the download on a pool thread, where downloadFile streams into a .temp file, updates the
 * progress bar through the Dispatcher and renames the file when done. On an error, WakeUp shows
 * DiligenceToolErrMessage and either retries or gives up, depending on its Result. The cancel
 * button only sets the shared stop flag; downloadFile polls it per chunk, and WakeUp then deletes
 * the temp file, sets Result and closes the window.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PririVio.SeqNlog;
using File = Alphaleonis.Win32.Filesystem.File;
using Directory = Alphaleonis.Win32.Filesystem.Directory;
using Path = System.IO.Path;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// 正在下载工具
    /// </summary>
    public partial class DiligenceToolDownLoad : Window
    {
        /// <summary>
        /// 执行结果
        /// </summary>
        public int Result { get; set; } = 0;
        /// <summary>
        /// 是否停止
        /// </summary>
        bool stop = false;
        /// <summary>
        /// Native handle of the caller's window, used as the owner of this window and of any error
        /// dialog.
        /// </summary>
        private IntPtr fHandel;

        public DiligenceToolDownLoad()
        {
            InitializeComponent();
        }

        public DiligenceToolDownLoad Show(string url, string version, IntPtr formHandel)
        {
            this.fHandel = formHandel;
            this.txtVersion.Text = version;
            var path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "DiligenceTool");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            // WakeUp is async void, so it returns at its first await. ShowDialog below then blocks
            // until WakeUp closes the window.
            WakeUp(url, Path.Combine(path, "DiligenceToolInstall.exe"));
            new System.Windows.Interop.WindowInteropHelper(this).Owner = formHandel;
            this.ShowDialog();
            return this;
        }

        private void BtnCanel_Click(object sender, RoutedEventArgs e)
        {
            if (stop)
                return;
            Result = 0;
            // Only raises the flag. The window stays open until the download loop sees the flag
            // and WakeUp closes the window.
            stop = true;
        }

        /// <summary>
        /// 唤起下载
        /// </summary>
        /// <param name="url"></param>
        /// <param name="saveFileName"></param>
        private async void WakeUp(string url, string saveFileName)
        {
            bool result = false;
            result = await Task.Run(() =>
            {
                while (true)
                {
                    // Each attempt, including a retry, starts by removing any file left at the
                    // target path.
                    if (File.Exists(saveFileName))
                        File.Delete(saveFileName);
                    string err = "";
                    try
                    {
                        downloadFile(url, saveFileName);
                    }
                    catch (Exception e)
                    {
                        err = e.Message;
                    }
                    if (!string.IsNullOrEmpty(err))
                    {
                        int ret = 0;
                        Dispatcher.Invoke(() =>
                        {
                            DiligenceToolErrMessage error = new DiligenceToolErrMessage();
                            error.DownErrShow(err, fHandel);
                            ret = error.Result;
                        });
                        // A Result of 0 (cancel, or closing the error dialog) gives up with false.
                        // A Result of 1 repeats the whole download.
                        if (ret == 0)
                        {
                            break;
                        }
                        else if (ret == 1)
                        {
                            continue;
                        }
                    }
                    try
                    {
                        // Also reached when downloadFile returned early on cancel. A failure to
                        // start is only logged, and true is still returned.
                        System.Diagnostics.Process.Start(saveFileName);
                    }
                    catch(Exception e)
                    {
                        Logger.Default.Warn(e.Message, e);
                    }
                    return true;
                }
                return false;
            });
            // stop overrides the outcome: a cancelled run always yields 0, and its partial .temp
            // file is deleted.
            if (stop)
            {
                try
                {
                    string tempFile = saveFileName + ".temp";
                    File.Delete(tempFile);
                }
                catch(Exception ex)
                {
                    Logger.Default.Warn(ex.Message, ex);
                }
                Result = 0;
            }
            else
                Result = result ? 1 : 0;
            this.Close();
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="saveFileName"></param>
        public void downloadFile(string url, string saveFileName)
        {
            // The download is written to saveFileName plus .temp and renamed only after the stream
            // has been read to its end, so a partial download never sits under the final name.
            Stream read = null;
            Stream fs = null;
            var tempFile = saveFileName + ".temp";
            try
            {
                HttpWebRequest Myrq = (HttpWebRequest)WebRequest.Create(new Uri(url));
                // Both the connect timeout and the per-read timeout are 10 seconds. A stalled
                // server surfaces as an exception, which WakeUp turns into a retry prompt.
                Myrq.Timeout = 1000 * 10;
                Myrq.ReadWriteTimeout = 1000 * 10;
                HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse();
                read = myrp.GetResponseStream();
                long length = myrp.ContentLength;
                fs = new FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite);
                long offset = 0;
                byte[] buffer = new byte[1024];
                int i = 0;
                double percent = 0.0;
                while ((i = read.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // Cancellation is checked once per 1024-byte chunk. Returning here skips the
                    // rename below, leaving only the .temp file for WakeUp to delete.
                    if (stop)
                        return;
                    fs.Write(buffer, 0, i);
                    fs.Flush();
                    offset = i + offset;
                    // Fraction of ContentLength received so far, assigned directly to the progress
                    // bar. For example, 512 KB of 2 MB gives 0.25.
                    percent = Convert.ToDouble(offset) / Convert.ToDouble(length);

                    this.Dispatcher.Invoke(() =>
                    {
                        pbjd.Value = (double)percent;
                        // offset and length are long, so the division truncates to whole
                        // megabytes. For example, 1,572,864 bytes shows as 1M.
                        txtjd.Text = $"{(offset / 1024 / 1024):0.#}M / {(length / 1024 / 1024):0.#}M";
                    });
                }
            }
            catch (Exception e)
            {
                Logger.Default.Error(e.Message, e);
                // Rethrown so that WakeUp records the message and offers a retry.
                throw e;
            }
            finally
            {
                fs?.Close();
                read?.Close();
            }
            try
            {
                // A failed rename is only logged, and WakeUp still tries to start saveFileName.
                File.Move(tempFile, saveFileName);
            }
            catch(Exception e)
            {
                Logger.Default.Warn(e.Message, e);
            }
        }
    }
}
