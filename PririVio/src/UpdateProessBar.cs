/*
 * Drives an update run behind a borderless progress window. Construction loads proxy settings from
 * config\proxy.ini into static fields that every request reads, then asks the update endpoint
 * named in config\UserConfigSettings.config for a version record. On load, the background worker
 * downloads the record's package to rdupdate.zip and extracts it over the base directory, moving
 * webapp\Html aside first and restoring it on failure. Tagged progress reports drive the bar and
 * labels on the UI thread. Success starts the main executable and deletes the package; a cancelled
 * run is retried, and after four such runs the executable starts unchanged.
 */
using GalviRia.Common;
using GalviRia.Common.RequestArgs.outputArgs;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace PririVio
{
    public partial class UpdateProessBar : System.Windows.Forms.Form
    {
        /// <summary>
        /// Counts cancelled worker runs. RunWorkerCompleted starts another run while the count is 3
        /// or less and stops retrying at 4, so at most four runs happen: the first plus three
        /// retries.
        /// </summary>
        int Tryonload = 0;

        /// <summary>
        /// 是否启用代理
        /// </summary>
        public static bool isOpenProxy = false;


        /// <summary>
        /// 代理ip地址
        /// </summary>
        public static string Proxy_Ip = "";

        /// <summary>
        /// 代理端口
        /// </summary>
        public static string Proxy_Port = "";

        /// <summary>
        /// 代理账户
        /// </summary>
        public static string Proxy_Name = "";

        /// <summary>
        /// 代理密码
        /// </summary>
        public static string Proxy_Pwd = "";

        /// <summary>
        /// Replaced in ResourceInitialization by the server's answer, which is null when the
        /// request or the JSON parse fails. DoWork checks both this and its data before
        /// downloading, and every retry reuses this one result instead of asking the server again.
        /// </summary>
        private SelectVersionOutputArgs versioninfo = new SelectVersionOutputArgs();

        /// <summary>
        /// Folder under the base directory that holds both proxy.ini and UserConfigSettings.config;
        /// getPath joins it with the base directory before the file name is appended.
        /// </summary>
        private readonly string glo_config = "config";
        private readonly string proxy_config = "proxy.ini";
        private readonly string Appconfig = "UserConfigSettings.config";

        /// <summary>
        /// Does network I/O synchronously: the version request runs on the constructing thread,
        /// with up to a six-second timeout, before the window is shown.
        /// </summary>
        public UpdateProessBar()
        {
            InitializeComponent();

            ResourceInitialization();
        }

        /// <summary>
        /// Order matters: GetNetProxy fills the static proxy fields that GetSystemUpdateVersion
        /// reads when it builds its request, so loading the proxy afterwards would send the lookup
        /// without the configured proxy.
        /// </summary>
        public void ResourceInitialization()
        {
            //软件保存地址
            softZipPath = AppDomain.CurrentDomain.BaseDirectory + "rdupdate.zip";
            //获取网络代理
            GetNetProxy();
            //获取升级包
            versioninfo = GetSystemUpdateVersion();
        }

        /// <summary>
        /// Full path of the downloaded package; a base directory of D:\app\ gives
        /// D:\app\rdupdate.zip. The download, the extraction and the delete after a successful
        /// update all use it.
        /// </summary>
        public string softZipPath { get; set; }

        //执行线程
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so it touches no controls and talks to the UI only through
            // ReportProgress. Every failure path sets e.Cancel, which arrives in
            // RunWorkerCompleted as e.Cancelled and drives the retry logic.
            try
            {
                if (versioninfo != null && versioninfo.data != null)
                {
                    // The tag "false" matches none of the branches in ProgressChanged, so this
                    // report leaves the screen unchanged.
                    backgroundWorker.ReportProgress(0, "false");

                    // Exceptions other than WebException thrown by downloadFile, such as a
                    // FormatException from a proxy port that is not a number, land in the catch
                    // below and cancel the run as well.
                    bool downflag = downloadFile(versioninfo.data.url, softZipPath, backgroundWorker);
                    if (downflag)
                    {
                        //下载成功后解压文件
                        bool unzipflag = UnZipFile(softZipPath, backgroundWorker);
                        // UnZipFile returns false only after it has tried to move the backed-up
                        // webapp\Html back, so cancelling here leaves the old pages in place for
                        // the next attempt.
                        if (!unzipflag)
                        {
                            Logger.Default.Info("解压失败,无法进行更新，取消更新");
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    Logger.Default.Info("接口返回NULL,无法进行更新，取消更新");
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                // An exception here also becomes a cancelled run and counts toward the retry
                // limit, just like a failed download.
                Logger.Default.Error("backgroundWorker_DoWork", ex);
                e.Cancel = true;
            }
        }



        //线程进度
        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Raised on the UI thread, so controls can be changed directly. UserState carries
                // the tag passed to ReportProgress; a null UserState would throw here and be
                // logged by the catch.
                string handleType = e.UserState.ToString();
                if (handleType == "down")
                {
                    // ProgressBar.Value accepts only 0 up to its Maximum, which the designer
                    // leaves at the default 100. Percentages above that appear when the real
                    // download is larger than the assumed length, or when decompressed bytes
                    // outrun the archive size. They are dropped, so the bar keeps its last value
                    // instead of throwing.
                    if (e.ProgressPercentage > 100) { return; }
                    label1.Text = e.ProgressPercentage.ToString() + "%";
                    UpdateprogressBar.Show();
                    UpdateprogressBar.Value = e.ProgressPercentage;
                    LabMessage.Text = "下载中...";
                }
                if (handleType == "UnZip")
                {
                    if (e.ProgressPercentage > 100) { return; }
                    label1.Text = e.ProgressPercentage.ToString() + "%";
                    UpdateprogressBar.Show();
                    UpdateprogressBar.Value = e.ProgressPercentage;
                    LabMessage.Text = "正在解压更新...";
                }
                // "over" arrives once when the download loop ends, and again whenever the
                // extraction ratio reaches 1. It only changes the label and leaves the bar where
                // it was.
                if (handleType == "over")
                {
                    LabMessage.Text = "升级中";
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error("backgroundWorker_ProgressChanged", ex);
            }

        }




        //运行结束
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // DoWork catches every exception, so e.Error stays null and e.Cancelled alone, set
                // from DoWork's e.Cancel, decides the branch.
                if (!e.Cancelled)
                {
                    // versioninfo itself cannot be null on this branch, because DoWork cancels the
                    // run when it is null; only data still needs checking.
                    if (versioninfo.data != null)
                    {
                        setSysVersion(versioninfo);
                    }
                    LabMessage.Text = "更新成功启动中...";

                    // 操作成功执行新版WebApp
                    ProcessStartInfo pyprocessInfo = new ProcessStartInfo();
                    // The executable is started from the base directory, with that directory as
                    // its working directory, so its relative paths resolve against the freshly
                    // extracted files.
                    pyprocessInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalviRia.exe");
                    pyprocessInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    pyprocessInfo.UseShellExecute = false;
                    pyprocessInfo.CreateNoWindow = false;
                    // If the executable cannot be started, Process.Start throws and the catch
                    // below shows the failure text; the package then stays on disk.
                    Process.Start(pyprocessInfo);
                    //删除升级包
                    File.Delete(softZipPath);
                    Dispose();
                    Close();
                }
                else
                {
                    // Trace: the first three cancellations raise the counter to 1, 2 and 3, and
                    // each is followed by a new run. The fourth makes it 4, which is greater than
                    // 3, so the existing executable is started with no further attempts.
                    Tryonload++;
                    if (Tryonload > 3)
                    {
                        // 操作成功执行旧版WebApp
                        ProcessStartInfo pyprocessInfo = new ProcessStartInfo();
                        pyprocessInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalviRia.exe");
                        pyprocessInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                        pyprocessInfo.UseShellExecute = false;
                        pyprocessInfo.CreateNoWindow = false;
                        Process.Start(pyprocessInfo);
                        Close();
                    }
                    else
                    {
                        LabMessage.Text = "更新失败,正在重试...重试第" + Tryonload + "次";
                        // The pause runs on the UI thread, so the window stays unresponsive for
                        // these three seconds before the next run starts.
                        System.Threading.Thread.Sleep(3000);
                        // The worker is no longer busy once RunWorkerCompleted is raised, so it
                        // can be restarted from inside this handler. The new run reuses
                        // versioninfo and softZipPath.
                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error($"backgroundWorker_RunWorkerCompleted{ex.Message}", ex);
                // Reached when starting the executable, deleting the package or updating a label
                // throws.
                LabMessage.Text = "更新失败,您本地程序已经被更改，请联系客户人员处理！";
                System.Threading.Thread.Sleep(3000);
                Close();
            }
        }




        /// <summary>
        /// Returns true after the response body has been written to saveFileName; if a cancellation
        /// was requested, this is everything read up to that point. Returns false after a
        /// WebException, once the partial file has been removed. Other exceptions, for example from
        /// int.Parse or from file access, propagate to the caller.
        /// </summary>
        public bool downloadFile(string url, string saveFileName, BackgroundWorker bw)
        {
            try
            {
                // Clears an earlier package first. A failed delete is ignored, because
                // FileMode.Create below truncates the file anyway when it can be opened.
                if (File.Exists(saveFileName))
                {
                    File.Delete(saveFileName);
                }
            }
            catch (Exception)
            {

            }

            Stream stream = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));

                // With the proxy on, Proxy_Port must be an integer string, and the name/password
                // pair is attached only when a name is set. Otherwise Proxy is set to null, which
                // bypasses the system default proxy for this request.
                if (isOpenProxy)
                {
                    //开启代理
                    request.ServicePoint.Expect100Continue = false;
                    WebProxy proxy = new WebProxy(Proxy_Ip, int.Parse(Proxy_Port));
                    if (Proxy_Name != null && Proxy_Name.Length > 0)
                    {
                        proxy.Credentials = new NetworkCredential(Proxy_Name, Proxy_Pwd);
                    }

                    request.UseDefaultCredentials = true;
                    request.Proxy = proxy;
                }
                else
                {
                    request.Proxy = null;
                }

                // Timeout limits the wait for GetResponse and ReadWriteTimeout limits each Read on
                // the response stream, both to 10 seconds, so a stalled transfer ends in a
                // WebException instead of blocking the worker.
                request.Timeout = 10000;
                request.ReadWriteTimeout = 10000;

                var webres = (HttpWebResponse)request.GetResponse();

                var str = webres.GetResponseStream();


                long totalLength = webres.ContentLength;

                // Without a Content-Length the response reports -1, so progress is measured
                // against a fixed 7,340,032 bytes (7 MiB). A larger real file pushes the
                // percentage past 100, and ProgressChanged ignores those reports.
                if (totalLength <= 0)
                {
                    totalLength = 1024 * 1024 * 7;
                }

                Logger.Default.Info("下载文件存储地址" + saveFileName);
                stream = new FileStream(saveFileName, FileMode.Create, FileAccess.ReadWrite);
                long totalDownloadSize = 0;
                byte[] bArr = new byte[1024];
                int size = 0;
                double val = 0;
                if (bw != null)
                {
                    while ((size = str.Read(bArr, 0, bArr.Length)) > 0)
                    {
                        stream.Write(bArr, 0, size);
                        totalDownloadSize = (size + totalDownloadSize);

                        // Checked after each chunk is written, so a cancellation keeps everything
                        // read so far and leaves the loop. "over" is still reported afterwards and
                        // true returned.
                        if (bw.CancellationPending) { break; }

                        // Trace: 3,000,000 of 8,000,000 bytes gives 0.375. The "0%" format turns
                        // that into "38%", dropping the last character leaves "38", and int.Parse
                        // reports 38.
                        val = Convert.ToDouble(totalDownloadSize) / Convert.ToDouble(totalLength);
                        var downStr = val.ToString("0%");
                        downStr = downStr.Substring(0, downStr.Length - 1);
                        bw.ReportProgress(int.Parse(downStr), "down");
                    }

                    // Reported once the loop ends, whether it reached the end of the stream or
                    // stopped on cancellation. The value 100 is never shown, because "over" only
                    // changes the label.
                    bw.ReportProgress(100, "over");
                }
                else
                {
                    // Without a worker there is no progress reporting and no cancellation check;
                    // the body is copied straight through.
                    while ((size = str.Read(bArr, 0, bArr.Length)) > 0)
                    {
                        stream.Write(bArr, 0, size);
                    }
                }
                stream.Close();
                str.Close();

                return true;
            }
            catch (WebException ex)
            {
                // Logs the error, closes the file so it can be deleted, then deletes the partial
                // download so UnZipFile is never handed a truncated archive.
                Logger.Default.Warn(ex.Message, ex);
                try
                {
                    stream?.Close();
                    if (File.Exists(saveFileName))
                    {
                        File.Delete(saveFileName);

                        File.Delete(saveFileName);
                    }
                }
                catch (Exception exx)
                {
                    Logger.Default.Info(exx.Message, exx);
                }
                return false;
            }
        }




        //解压方法
        private bool UnZipFile(string zipFilePath, BackgroundWorker bw)
        {
            // Returns false without touching webapp\Html when the package is missing.
            if (!File.Exists(zipFilePath))
            {
                Logger.Default.Info("[zipFilePath error] not exist");
                return false;
            }

            Logger.Default.Info("解压目录为：" + zipFilePath);

            long zipLength = 0;

            // webapp\Html is replaced as a whole: it is moved aside as webapp\Html-temp before
            // extraction and moved back if extraction fails. htmlBackedUp records whether the move
            // happened, so no restore runs over a folder that was never moved.
            string htmlDirectory = getPath(@"webapp\Html");

            string htmlDirectoryTemp = getPath(@"webapp\Html-temp");

            bool htmlBackedUp = false;

            try
            {
                // Failures while preparing the backup are logged and extraction goes on anyway. In
                // that case htmlBackedUp stays false and no restore is attempted later.
                try
                {
                    //每次清空原来的webapp文件夹
                    if (Directory.Exists(htmlDirectoryTemp))
                    {
                        // A leftover Html-temp from an earlier run is removed first, since
                        // Directory.Move fails when the destination already exists.
                        Directory.Delete(htmlDirectoryTemp, true);
                    }

                    if (Directory.Exists(htmlDirectory))
                    {
                        Directory.Move(htmlDirectory, htmlDirectoryTemp);
                        htmlBackedUp = true;
                        Logger.Default.Info(htmlDirectory + "备份为:" + htmlDirectoryTemp + "成功！");
                    }
                    else
                    {
                        // With nothing to back up, an empty Html folder is created and
                        // htmlBackedUp stays false.
                        Directory.CreateDirectory(htmlDirectory);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default.Warn("删除旧webapp文件夹", ex);
                }

                #region 获取压缩包的总长度
                // The compressed size of the archive becomes the denominator for extraction
                // progress, while the numerator counts decompressed bytes, so the ratio can pass 1
                // well before the last entry.
                using (FileStream fileStream = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read))
                {
                    zipLength = fileStream.Length;
                }
                #endregion

                long deCompLength = 0;
                double val = 0;
                // The base directory is forced to end in a separator so the prefix test below
                // compares whole folder names. With D:\app\ as the base, D:\app2\x.dll does not
                // match, although it would match D:\app.
                string baseDirectory = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
                if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseDirectory += Path.DirectorySeparatorChar;
                }
                using (var s = new ZipInputStream(File.OpenRead(zipFilePath)))
                {

                    ZipEntry theEntry;
                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        // Entry names use forward slashes; they are joined to the base directory
                        // and switched to backslashes, so webapp/Html/index.html becomes
                        // <base>\webapp\Html\index.html. getPath returns a rooted entry name
                        // unchanged.
                        string entryDirectory = getPath(theEntry.Name).Replace("/", @"\");

                        try
                        {
                            // GetFullPath collapses .. segments, so an entry such as
                            // ..\other\a.dll resolves above the base directory. It then fails the
                            // prefix test and is skipped with a log entry instead of being
                            // written.
                            entryDirectory = Path.GetFullPath(entryDirectory);
                            if (!entryDirectory.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase))
                            {
                                Logger.Default.Info("跳过目录之外的条目：" + theEntry.Name);
                                continue;
                            }
                            Logger.Default.Info("解压指定文件目录或文件名：" + entryDirectory);
                            FileInfo directoryInfo = new FileInfo(entryDirectory);
                            // For a directory entry the name ends in a separator, so
                            // FileInfo.Directory is that folder itself. Creating it and then
                            // continuing below is all such an entry needs.
                            if (!directoryInfo.Directory.Exists)
                            {
                                directoryInfo.Directory.Create();
                                Logger.Default.Info("创建目录：" + entryDirectory);
                            }
                            if (theEntry.IsDirectory)
                            {
                                continue;
                            }
                            // File.Create truncates any existing file of that name, so each entry
                            // replaces the installed copy.
                            using (FileStream streamWriter = File.Create(entryDirectory))
                            {

                                int size = 1024;
                                byte[] fileBytes = new byte[size];
                                while (true)
                                {
                                    // ZipInputStream.Read returns bytes of the current entry only
                                    // and 0 at its end, which breaks this loop; GetNextEntry then
                                    // moves to the next entry.
                                    size = s.Read(fileBytes, 0, fileBytes.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(fileBytes, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    deCompLength += size;

                                    // Trace: with a 2,000,000-byte archive, 1,500,000 decompressed
                                    // bytes give 0.75 and a report of 75 tagged "UnZip". Once
                                    // 2,000,000 or more have been written, val is at least 1 and
                                    // every later chunk reports 100 tagged "over".
                                    val = Convert.ToDouble(deCompLength) / Convert.ToDouble(zipLength);

                                    var downStr = val.ToString("0%");
                                    downStr = downStr.Substring(0, downStr.Length - 1);
                                    if (val < 1)
                                    {
                                        bw.ReportProgress(int.Parse(downStr), "UnZip");
                                    }
                                    else
                                    {
                                        bw.ReportProgress(100, "over");
                                    }
                                }
                            }
                        }
                        catch (IOException e)
                        {
                            // A file the running launcher holds is skipped; the rest goes on.
                            Logger.Default.Info("发生异常:" + e.Message, e);
                        }
                        catch (Exception e)
                        {
                            // Any other exception aborts the whole extraction. It is rethrown to
                            // the outer catch, which restores the backup and returns false.
                            Logger.Default.Info("发生异常:" + e.Message, e);
                            throw;
                        }
                    }

                }

                // Also returned when entries were skipped, either for lying outside the base
                // directory or for an IOException.
                return true;
            }
            catch (Exception ex)
            {
                Logger.Default.Info("[unzip error] OpenRead(zipFilePath) ", ex);
                try
                {
                    // Deletes whatever was partly extracted into webapp\Html and moves the backup
                    // back. Files extracted outside webapp\Html are not rolled back.
                    if (htmlBackedUp && Directory.Exists(htmlDirectoryTemp))
                    {
                        if (Directory.Exists(htmlDirectory))
                        {
                            Directory.Delete(htmlDirectory, true);
                        }
                        Directory.Move(htmlDirectoryTemp, htmlDirectory);
                    }
                }
                catch (Exception rex)
                {
                    Logger.Default.Warn("恢复webapp文件夹", rex);
                }
                return false;
            }
        }

        /// <summary>
        /// Reads the sys_url app setting from config\UserConfigSettings.config under the base
        /// directory. Returns an empty string when the key is absent, which leaves every URL built
        /// from it relative, so new Uri rejects it.
        /// </summary>
        public string GetAppconfigIp()
        {

            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = Path.Combine(getPath(glo_config), Appconfig);

            var config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

            if (config.AppSettings.Settings["sys_url"] != null)
            {
                return config.AppSettings.Settings["sys_url"].Value;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the UpdateType key from the same file. Its value becomes the last path segment of
        /// the version query, and an empty string leaves that URL ending in a slash.
        /// </summary>
        public string GetAppconfig()
        {

            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = Path.Combine(getPath(glo_config), Appconfig);

            var config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

            if (config.AppSettings.Settings["UpdateType"] != null)
            {
                return config.AppSettings.Settings["UpdateType"].Value;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 查询更新补丁
        /// </summary>
        /// <returns></returns>
        public SelectVersionOutputArgs GetSystemUpdateVersion()
        {
            try
            {
                // Any failure while building the URL, sending the request or parsing the JSON ends
                // in the catch below, and the method returns null.
                string RequestString = GetAppconfigIp() + "/global/pc/selectPcVersion/" + GetAppconfig();

                //创建请求对象
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(RequestString));

                //创建POST请求
                request.ContentType = "application/json;charset=UTF-8";
                request.Accept = "text/html,application/xhtml+xml,*/*";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                request.KeepAlive = false;
                request.ServicePoint.Expect100Continue = false;
                // Sends an empty POST: ContentLength is 0 and no request stream is written, with a
                // six-second timeout for the response.
                request.Method = "Post";
                request.ContentLength = 0;
                request.Timeout = 6000;
                request.AllowWriteStreamBuffering = false;

                if (isOpenProxy)
                {
                    //开启代理
                    request.ServicePoint.Expect100Continue = false;
                    WebProxy proxy = new WebProxy(Proxy_Ip, int.Parse(Proxy_Port));

                    if (Proxy_Name != null && Proxy_Name.Length > 0)
                    {
                        proxy.Credentials = new NetworkCredential(Proxy_Name, Proxy_Pwd);
                    }

                    request.UseDefaultCredentials = true;
                    request.Proxy = proxy;
                }
                else
                {
                    request.Proxy = null;
                }

                // An error status (4xx or 5xx) makes GetResponse throw a WebException, so only
                // successful bodies are parsed. A JSON body without data yields an object whose
                // data is null, and DoWork treats that like a failed request.
                HttpWebResponse WebResponse = (HttpWebResponse)request.GetResponse();

                StreamReader responseReader = new StreamReader(WebResponse.GetResponseStream(), Encoding.UTF8);


                string strResult = responseReader.ReadToEnd();
                Logger.Default.Info("请求升级参数为：" + strResult);
                SelectVersionOutputArgs sbc = JsonConvert.DeserializeObject<SelectVersionOutputArgs>(strResult);

                return sbc;

            }
            catch (Exception ex)
            {
                Logger.Default.Warn("GetSystemUpdateVersion", ex);
                return null;
            }
        }

        /// <summary>
        /// Blocks the calling thread, polling every three seconds, until
        /// Precodition.LocalConnectionStatus returns true. It then posts
        /// {"data":{"type":"","crmId":crmId}} to &lt;sys_url&gt;/doc/getPcDownloadInfo and returns
        /// the response body, or an empty string if the request fails.
        /// </summary>
        public string submitRequest(string crmId)
        {
            Precodition precodition = new Precodition();

            while (!precodition.LocalConnectionStatus())
            {
                System.Threading.Thread.Sleep(3000);
            }

            string requestUrl = GetAppconfigIp() + "/doc/getPcDownloadInfo";

            string Content = "";

            HttpWebRequest webRequest = null;
            Stream dataStream = null;
            HttpWebResponse webResponse = null;
            StreamReader streamReader = null;

            string postdata = "";

            try
            {
                // Changes the process-wide connection limit for ServicePoints created afterwards,
                // not just for this request.
                ServicePointManager.DefaultConnectionLimit = 500;
                webRequest = (HttpWebRequest)WebRequest.Create(new Uri(requestUrl));

                webRequest.ContentType = "application/json;charset=UTF-8";
                webRequest.Accept = "text/html,application/xhtml+xml,*/*";
                webRequest.Headers.Add("orgId", "0");
                webRequest.Headers.Add("token", "0");
                webRequest.Headers.Add("userId", "0");
                webRequest.Headers.Add("projectId", "0");
                webRequest.Headers.Add("loginType", "pc");
                webRequest.Headers.Add("crmId", crmId);
                // Sends the local version without dots, so "2.1.5" becomes "215".
                webRequest.Headers.Add("v", Global.LocalVersion.Replace(".", string.Empty));
                webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                webRequest.KeepAlive = false;
                webRequest.ServicePoint.Expect100Continue = false;
                webRequest.Method = "POST";
                webRequest.Timeout = 60 * 1000;
                webRequest.AllowWriteStreamBuffering = false;

                if (isOpenProxy)
                {
                    //开启代理
                    webRequest.ServicePoint.Expect100Continue = false;
                    WebProxy proxy = new WebProxy(Proxy_Ip, int.Parse(Proxy_Port));
                    if (Proxy_Name != null && Proxy_Name.Length > 0)
                    {
                        proxy.Credentials = new NetworkCredential(Proxy_Name, Proxy_Pwd);
                    }

                    webRequest.UseDefaultCredentials = true;
                    webRequest.Proxy = proxy;
                }
                else
                {
                    webRequest.Proxy = null;
                }

                postdata = JsonConvert.SerializeObject(new
                {
                    data = new
                    {
                        type = "",
                        crmId = crmId
                    }
                });

                Logger.Default.Info("请求地址：" + requestUrl + " 请求参数:" + postdata);

                var data = Encoding.UTF8.GetBytes(postdata);

                webRequest.ContentLength = data.Length;

                // AllowWriteStreamBuffering is off, so ContentLength must be set before
                // GetRequestStream, and the body goes out as it is written.
                dataStream = webRequest.GetRequestStream();
                dataStream.Write(data, 0, data.Length);

                //返回值
                webResponse = (HttpWebResponse)webRequest.GetResponse();
                var responseStatus = webResponse.StatusCode;

                streamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);

                Content = streamReader.ReadToEnd();

            }
            catch (WebException webEx)
            {
                Logger.Default.Info("请求异常：HttpWebRequest WebException <PostRequest> url => " + requestUrl + " postData => " + postdata + "=>" + webEx.Message, webEx);
            }
            catch (Exception ex)
            {
                Logger.Default.Info("请求异常：HttpWebRequest Exception <PostRequest> url => " + requestUrl + " postData => " + postdata + "=>" + ex.Message, ex);
            }
            finally
            {
                // Runs on success and on failure alike. Errors while closing are logged and do not
                // change the returned Content.
                try
                {
                    if (streamReader != null) { streamReader.Close(); }
                    if (webResponse != null) { webResponse.Close(); }
                    if (dataStream != null) { dataStream.Close(); }
                    if (webRequest != null) { webRequest.Abort(); }
                }
                catch (Exception cex)
                {
                    Logger.Default.Info(cex.Message, cex);
                }
            }


            Logger.Default.Info("请求地址：" + requestUrl + " 返回参数:" + Content);

            return Content;
        }

        /// <summary>
        /// Sends the same request as submitRequest after the same connection wait, but never reads
        /// the body. It returns "false" once a response arrives and an empty string when the
        /// request throws.
        /// </summary>
        public string CheckedOpenNewPC(string crmId)
        {
            Precodition precodition = new Precodition();

            while (!precodition.LocalConnectionStatus())
            {
                System.Threading.Thread.Sleep(3000);
            }

            string requestUrl = GetAppconfigIp() + "/doc/getPcDownloadInfo";

            string Content = "";

            HttpWebRequest webRequest = null;
            Stream dataStream = null;
            HttpWebResponse webResponse = null;
            StreamReader streamReader = null;

            string postdata = "";

            try
            {
                ServicePointManager.DefaultConnectionLimit = 500;
                webRequest = (HttpWebRequest)WebRequest.Create(new Uri(requestUrl));

                webRequest.ContentType = "application/json;charset=UTF-8";
                webRequest.Accept = "text/html,application/xhtml+xml,*/*";
                webRequest.Headers.Add("orgId", "0");
                webRequest.Headers.Add("token", "0");
                webRequest.Headers.Add("userId", "0");
                webRequest.Headers.Add("projectId", "0");
                webRequest.Headers.Add("loginType", "pc");
                webRequest.Headers.Add("crmId", crmId);
                webRequest.Headers.Add("v", Global.LocalVersion.Replace(".", string.Empty));
                webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                webRequest.KeepAlive = false;
                webRequest.ServicePoint.Expect100Continue = false;
                webRequest.Method = "POST";
                webRequest.Timeout = 60 * 1000;
                webRequest.AllowWriteStreamBuffering = false;

                if (isOpenProxy)
                {
                    //开启代理
                    webRequest.ServicePoint.Expect100Continue = false;
                    WebProxy proxy = new WebProxy(Proxy_Ip, int.Parse(Proxy_Port));
                    if (Proxy_Name != null && Proxy_Name.Length > 0)
                    {
                        proxy.Credentials = new NetworkCredential(Proxy_Name, Proxy_Pwd);
                    }

                    webRequest.UseDefaultCredentials = true;
                    webRequest.Proxy = proxy;
                }
                else
                {
                    webRequest.Proxy = null;
                }

                postdata = JsonConvert.SerializeObject(new
                {
                    data = new
                    {
                        type = "",
                        crmId = crmId
                    }
                });

                Logger.Default.Info("请求地址：" + requestUrl + " 请求参数:" + postdata);

                var data = Encoding.UTF8.GetBytes(postdata);

                webRequest.ContentLength = data.Length;

                dataStream = webRequest.GetRequestStream();
                dataStream.Write(data, 0, data.Length);

                //返回值
                webResponse = (HttpWebResponse)webRequest.GetResponse();
                var responseStatus = webResponse.StatusCode;

                streamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);

                // The reader is opened only to be closed in finally; Content becomes the literal
                // "false" whatever the server sent.
                Content = "false";

            }
            catch (WebException webEx)
            {
                Logger.Default.Info("请求异常：HttpWebRequest WebException <PostRequest> url => " + requestUrl + " postData => " + postdata + "=>" + webEx.Message, webEx);
            }
            catch (Exception ex)
            {
                Logger.Default.Info("请求异常：HttpWebRequest Exception <PostRequest> url => " + requestUrl + " postData => " + postdata + "=>" + ex.Message, ex);
            }
            finally
            {
                try
                {
                    if (streamReader != null) { streamReader.Close(); }
                    if (webResponse != null) { webResponse.Close(); }
                    if (dataStream != null) { dataStream.Close(); }
                    if (webRequest != null) { webRequest.Abort(); }
                }
                catch (Exception cex)
                {
                    Logger.Default.Info(cex.Message, cex);
                }
            }


            Logger.Default.Info("请求地址：" + requestUrl + " 返回参数:" + Content);

            return Content;
        }

        /// <summary>
        /// Copies known keys from proxy.ini into the static fields, and absent keys leave earlier
        /// values in place. isOpenProxy is read last, so a value Convert.ToBoolean rejects throws
        /// after the address, port and credentials have been assigned. The catch then leaves
        /// isOpenProxy unchanged.
        /// </summary>
        public void GetNetProxy()
        {
            try
            {
                Dictionary<string, string> proxyconfig = GetProxyConfig();

                if (proxyconfig.Count > 0)
                {
                    if (proxyconfig.ContainsKey("Proxy_Address"))
                    {
                        Proxy_Ip = proxyconfig["Proxy_Address"];
                    }
                    if (proxyconfig.ContainsKey("Proxy_Port"))
                    {
                        Proxy_Port = proxyconfig["Proxy_Port"];
                    }
                    if (proxyconfig.ContainsKey("Proxy_Name"))
                    {
                        Proxy_Name = proxyconfig["Proxy_Name"];
                    }
                    if (proxyconfig.ContainsKey("Proxy_Password"))
                    {
                        Proxy_Pwd = proxyconfig["Proxy_Password"];
                    }
                    if (proxyconfig.ContainsKey("isOpenProxy"))
                    {
                        isOpenProxy = Convert.ToBoolean(proxyconfig["isOpenProxy"]);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 获取配置代理
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetProxyConfig()
        {
            // Returns an empty dictionary when proxy.ini is missing or when reading or parsing
            // throws. The text SysConfig.ReadValue returns for "System" and "Config" must
            // deserialize into a string-to-string dictionary.
            Dictionary<string, string> vListDic = new Dictionary<string, string>();
            try
            {
                string vConfiger = Path.Combine(getPath(glo_config), proxy_config);
                bool vPathexists = File.Exists(vConfiger);
                if (vPathexists)
                {
                    string vconfingValue = SysConfig.ReadValue(vConfiger, "System", "Config");
                    vListDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(vconfingValue);
                }
                return vListDic;
            }
            catch (Exception)
            {
                return vListDic;
            }
        }

        //下载成功后刷新配置文件
        public void setSysVersion(SelectVersionOutputArgs versioninfo)
        {
            // Only writes the old and new version to the log. A null data would throw a
            // NullReferenceException here, which is logged as a warning; the caller checks data
            // first.
            try
            {
                Logger.Default.Info(@"当前版本" + Global.LocalVersion + "升级后的版本" + versioninfo.data.version + "");
            }
            catch (Exception ex)
            {
                Logger.Default.Warn("setSysVersion", ex);
            }

        }

        /// <summary>
        /// 获取文件路径
        /// </summary>
        /// <param name="dirname"></param>
        /// <returns></returns>
        public string getPath(string dirname)
        {
            // Path.Combine returns dirname itself when it is rooted, so getPath(@"C:\x") is C:\x.
            // For archive entries, UnZipFile's prefix check catches such paths.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dirname);
        }


        /// <summary>
        /// Load follows the constructor's version lookup, so the worker starts with versioninfo
        /// already set or null. The IsBusy check keeps a second RunWorkerAsync from throwing
        /// InvalidOperationException.
        /// </summary>
        private void UpdateProessBar_Load(object sender, EventArgs e)
        {
            if (!backgroundWorker.IsBusy)
            {
                //启动后台异步任务
                backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Update_Close is created with Visible set to false, so this handler has no effect until
        /// the control is made visible.
        /// </summary>
        private void Update_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Minimizing also hides the taskbar button and shows the tray icon, so double-clicking
        /// that icon is the way back to the window.
        /// </summary>
        private void Update_Min_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
            notifyIcon1.Visible = true;
        }

        /// <summary>
        /// 双击托盘图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicks while the window is not minimized are ignored. Restoring undoes all
            // three changes made by Update_Min_Click.
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
                Activate();
                ShowInTaskbar = true;
                notifyIcon1.Visible = false;
            }
        }
    }
}
