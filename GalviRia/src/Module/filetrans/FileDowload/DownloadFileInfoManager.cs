/*
 * Drives one file download. DownloadFile validates the request with Check, then picks a per-user
 * temporary directory under a static lock, then hands the chunked transfer to MutiPartDownload;
 * failures are reported through DownloadFileStatusHadler. Speed is sampled once a second, either
 * by the timer wired in the second constructor or by the StartFreshSpeed loop while the timer is
 * off. Both read and reset MutiPartDownload.currentsize and updateByteData. Progress comes back
 * from MutiPartDownload, or from DownloadHistoricalVersion's own HTTP loop, through
 * SetProgressAndSpeed, which throttles events to one per second, and StopTime ends both speed
 * sources.
 */
namespace GalviRia.Module.filetrans.FileDowload
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Aliyun.OSS;
    using Newtonsoft.Json.Linq;
    using Util;
    using System.Windows.Forms;
    using PririVio.Model;
    using Common;
    using UC;
    using PririVio.SeqNlog;
    using GalviRia.Module.filetrans.FileDownload;

    public class DownloadFileInfoManager
    {
        /// <summary>
        /// Static, so every constructor overwrites it for all instances; GetOssFileUrl uses it as
        /// the base of the URL it builds.
        /// </summary>
        private static string interfaceUrl = null;
        public DownloadInfo DownloadInfo;
        public EventHandler<DownloadFileSatusEventArgs> DownLoadSpeedHandler;
        public EventHandler<DownloadFileSatusEventArgs> DownloadFileStatusHadler;
        //下载存储的路径
        private readonly string saveAsFilePath;
        /// <summary>
        /// Set only by the single-argument constructor; the two-argument constructor sets
        /// saveAsFilePath instead, and that is the path Check and DownloadFile use.
        /// </summary>
        private readonly string saveAsFileDir;
        public EventHandler<DownloadFileProgressEventArgs> DownloadFileProgressSpeedHandler;
        public DownloadFileInfoException DownloadFileInfoException
        {
            get { return downloadFileInfoException; }
        }

        public string SaveAsFilePath
        {
            get { return saveAsFilePath; }
        }

        public string DownloadType
        {
            get { return downloadType; }
        }

        //具体分片下载迷你段对象
        public MutiPartDownload MutiPartDownload = new MutiPartDownload();

        /// <summary>
        /// Read by TriggerFileDownloadStatusExceptionHandler; it stays NotExistException until
        /// Check records a reason, and Check leaves it unchanged when it fails through an
        /// exception.
        /// </summary>
        private DownloadFileInfoException downloadFileInfoException = DownloadFileInfoException.NotExistException;
        public UpdateDataBaseInfo DataBaseInfoOperate = new UpdateDataBaseInfo();
        /// <summary>
        /// Static, so it serializes temp-directory selection in DownloadFile across every manager
        /// instance, not just this one.
        /// </summary>
        private readonly static object cobjLock = new object();

        /// <summary>
        /// 上一次读取的时间
        /// </summary>
        private DateTime _lastTime;

        /// <summary>
        /// Set by StopTime so the speed loop started by StartFreshSpeed ends.
        /// </summary>
        private volatile bool speedStopped;

        readonly string downloadType = "download";
        public DataGridViewRow DataGridViewRow;
        public UserDataInfo UserData;

        /// <summary>
        /// 定时器周期刷新下载速度
        /// </summary>
        readonly System.Timers.Timer t = new System.Timers.Timer(1000);
        //构造函数
        public DownloadFileInfoManager(string saveFileDir)
        {
            interfaceUrl = ConstOperation.DOC_URL;
            saveAsFileDir = saveFileDir;
        }

        public DownloadFileInfoManager(DownloadInfo downloadInfo, string saveFilePath)
        {
            interfaceUrl = ConstOperation.DOC_URL;
            this.DownloadInfo = downloadInfo;
            this.saveAsFilePath = saveFilePath;
            // Routes progress reported by MutiPartDownload into SetProgressAndSpeed, which
            // throttles it before raising DownloadFileProgressSpeedHandler.
            MutiPartDownload.ReportProgressAndSpeed = SetProgressAndSpeed;
            t.Elapsed += new System.Timers.ElapsedEventHandler(dowork);
            t.AutoReset = true; //设置是执行一次（false）还是一直执行(true)；
            // Enabling the timer here starts dowork ticks every second as soon as the object
            // exists, and it makes StartFreshSpeed's loop exit at once, since that loop only runs
            // while the timer is off.
            t.Enabled = true; 
        }
                /// <summary>
        /// 刷新速度
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public void dowork(object source, System.Timers.ElapsedEventArgs e)
        {

            // Elapsed is raised on a thread-pool thread because no SynchronizingObject is set, so
            // DownLoadSpeedHandler runs off the UI thread; currentsize is treated as the bytes of
            // one second.
            if (MutiPartDownload.updateByteData) {
                string speed = getDownloadSpeed(1, MutiPartDownload.currentsize);
                if (DownLoadSpeedHandler != null) {
                    DownLoadSpeedHandler(this, new DownloadFileSatusEventArgs {
                        guid = DownloadInfo.Guid,
                        Speed = speed
                    });
                }
                // Resetting both after reporting makes the next tick measure only new bytes; a
                // tick with no new data raises nothing.
                MutiPartDownload.currentsize = 0;
                MutiPartDownload.updateByteData = false;
            }
            return;
        }


        /// <summary>
        /// 开启刷新速度的线程
        /// </summary>
        public void StartFreshSpeed()
        {
            // This loop runs only while the timer is off and ends once StopTime is called, so it
            // never reads and resets the counters alongside the timer.
            Action asyncWork = () => {
                for (; !speedStopped && !t.Enabled; ) {

                    System.Threading.Thread.Sleep(1000);
                    // Checked again after the sleep, so a StopTime call or a timer restart during
                    // that second ends the loop before it touches the counters.
                    if (speedStopped || t.Enabled) break;
                    if (MutiPartDownload.updateByteData) {
                        string speed = getDownloadSpeed(1, MutiPartDownload.currentsize);
                        if (DownLoadSpeedHandler != null) {
                            DownLoadSpeedHandler(this, new DownloadFileSatusEventArgs {
                                guid = DownloadInfo.Guid,
                                Speed = speed
                            });
                        }
                        MutiPartDownload.currentsize = 0;
                        MutiPartDownload.updateByteData = false;
                    }
                }
            };
            // Runs on a background task, so the speed event is raised off the UI thread.
            System.Threading.Tasks.Task.Factory.StartNew(asyncWork);
        }


        /// <summary>
        ///  计算下载速度
        /// </summary>
        /// <param name="seconds">时间秒数</param>
        /// <param name="increaseSize">增加的大小</param>
        /// <returns>相对应的格式速度</returns>
        private string getDownloadSpeed(double seconds, long increaseSize) {
            string type = string.Empty;
            double size = increaseSize;
            // The unit is chosen by thresholds of 1024 and 1048576: 500 bytes over 1 s gives
            // 500B/s, 1536 gives 1.5KB/s, 3145728 gives 3MB/s, with at most two decimals kept by
            // the 0.## format.
            double speed = size / seconds;
            //判断类型
            if (speed < 1024) {
                type = "B/s";
            } else if (speed >= 1024 && speed < 1048576) {
                type = "KB/s";
                speed /= 1024;
            } else if (speed >= 1048576) {
                type = "MB/s";
                speed /= 1048576;
            }
            string speedStr = speed.ToString("0.##");
            speedStr = string.Format(speedStr + type);
            return speedStr;
        }

        /// <summary>
        /// 获取时间间隔
        /// </summary>
        /// <returns></returns>
        private double GetTimeSpan()
        {
            // _lastTime starts at DateTime.MinValue, so the first call always passes; a later call
            // within one second returns 0 without moving _lastTime, so the window runs from the
            // last accepted call.
            var now = DateTime.Now;
            var ts = now - _lastTime;
            //总秒数   
            var intSeconds = ts.TotalSeconds;
            if (intSeconds < 1)//1秒之内的忽略
            {
                return 0;
            }
            _lastTime = now;

            return intSeconds;
        }


        private void SetProgressAndSpeed(int progress, String speed = "", String guid = "")
        {
            // Any report arriving within a second of the last accepted one is dropped, whatever
            // its progress value.
            if (GetTimeSpan() < 1) return;
            if (DownloadFileProgressSpeedHandler != null)
            {
                // The event carries the progress, the save path given to the constructor, and
                // guid, which is empty when the caller omits it, as DownloadHistoricalVersion
                // does.
                DownloadFileProgressSpeedHandler(this, new DownloadFileProgressEventArgs
                {
                    Progress = progress,
                    SaveFilePath = saveAsFilePath,
                    Guid = guid
                });
            }
        }


        /// <summary>
        /// 获取文件的元数据
        /// </summary>
        /// <param name="objectname"></param>
        /// <returns></returns>
        public string GetDownloadFileOssMeta(string objectname)
        {
            return MutiPartDownload.GetOssMetaDatas(objectname);
        }

        //获取对应的文件的对象名称
        public string GetObjectName(DownloadInfo info, ref string code)
        {
            string objectname = string.Empty;
            // Reset to "0" before lookup; GetOssFilePath may overwrite it by reference.
            code = "0";
            try
            {
                // Source picks the lookup key: empty uses the global chat path by rfsId, "8"
                // resolves rfsId, anything else resolves FileId. Only the last two branches turn
                // an empty result into null; the first returns it as is.
                if (string.IsNullOrEmpty(info.Source))
                {
                    objectname = MutiPartDownload.GetGlobalChatOssFilePath(info.rfsId);
                }
                else if (info.Source.Equals("8"))
                {
                    objectname = MutiPartDownload.GetOssFilePath(info.rfsId.ToString(), ref code, info.userdata, info);
                    if (string.IsNullOrEmpty(objectname)) return null;
                }
                else
                {
                    objectname = MutiPartDownload.GetOssFilePath(info.FileId.ToString(), ref code, info.userdata, info);
                    if (string.IsNullOrEmpty(objectname)) return null;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed; the method then returns whatever objectname
                // held, normally an empty string.
                Logger.Default.Error(e.Message, e);
            }
            return objectname;
        }

        public long GetDownloadFileSize(ObjectMetadata metadata)
        {
            var allsize = MutiPartDownload.GetOssObjectSize(metadata);
            return allsize;
        }

        /// <summary>
        /// 判断本地目录是否有足够的位置
        /// </summary>
        /// <returns>true=空间不足</returns>
        private bool isLowDiskSpace(ObjectMetadata metadata) {

            //本地剩余空间大小（byte）
            double localFreeSpace = Util.ToolUtils.getFreeSpace(DownloadInfo.LocalFileFloder);
            //文件大小 byte
            long sizeOfFile = GetDownloadFileSize(metadata);

            // Compares free bytes in DownloadInfo.LocalFileFloder with the object size from
            // metadata; equal sizes count as enough space.
            return localFreeSpace < sizeOfFile;

        }

        public bool Check(DownloadInfo info)
        {
            try
            {
                // Runs the local checks before the remote request: special characters in
                // info.FileName, then the length of saveAsFilePath from the constructor, then OSS
                // metadata for info.objectname. Each failure records its own reason.
                if (Doc.hasSpecialStr(info.FileName))
                {
                    downloadFileInfoException = DownloadFileInfoException.HaveSpecialChar;
                    return false;
                }

                if (ToolUtils.IsPathTooLong(saveAsFilePath))
                {
                    downloadFileInfoException = DownloadFileInfoException.IsPathTooLong;
                    return false;
                }

                string metadata = GetDownloadFileOssMeta(info.objectname);
                if (string.IsNullOrEmpty(metadata)) {
                    downloadFileInfoException = DownloadFileInfoException.FailedToGetFileMetaInfo;
                    return false;
                }
            }
            catch (Exception e) {
                Logger.Default.Error(e.Message, e);
                return false;
            }
            return true;

        }

        public void TriggerFileDownloadStatusExceptionHandler()
        {
            if (DownloadFileStatusHadler != null)
            {
                // Always reports this manager's DownloadInfo.Guid, not that of the info passed to
                // DownloadFile, together with the last reason Check recorded.
                DownloadFileStatusHadler(this,
                    new DownloadFileSatusEventArgs { DownloadFileInfoException = downloadFileInfoException, guid = DownloadInfo.Guid });
            }

        }


        public bool DownloadFile(DownloadInfo info, string saveAspath)
        {
            try
            {
                // A failed check is reported through the status event before returning false, so
                // callers need not raise it themselves.
                if (!Check(info))
                {
                    TriggerFileDownloadStatusExceptionHandler();
                    return false;
                }

                //增加指向用户id 机构id和项目Id的路径

                string clientPath = string.Empty;
                string userTemppath = string.Empty;
                bool result;
                // The static lock makes checking and choosing a temp directory one step across
                // instances; the transfer itself runs outside the lock.
                lock (cobjLock) {
                    // Missing userdata is filled from the logged-in session and written back into
                    // info, so later uses of info see it too.
                    if (info.userdata == null) {
                        info.userdata = new UserDataInfo();
                        info.userdata.userId = Global.loginout.data.userinfo.id;
                        info.userdata.orgId = Global.orgid;
                        info.userdata.projectId = Global.loginout.data.projectId;
                    }

                    // The ids are concatenated without separators: userId 12, orgId 3, projectId
                    // 45 and FileId 678 give the final segment 12345678.
                    userTemppath = Global.getPath(ConstOperation.file + "\\" + ConstOperation.temp + "\\" +
                        info.userdata.userId + info.userdata.orgId + info.userdata.projectId + info.FileId.ToString());

                    //判断该临时目录是否存在
                    if (Alphaleonis.Win32.Filesystem.Directory.Exists(userTemppath))
                    {

                        //获取临时目录中临时文件，只有判断文件是否可以使用，
                        string[] filenames = Alphaleonis.Win32.Filesystem.Directory.GetFiles(userTemppath);
                        if (filenames.Length != 0)
                        {
                            string filepath = filenames[0];
                            // Only the first file is probed; if it cannot be locked, the directory
                            // is taken as in use and a new GUID is appended to the path, giving a
                            // fresh directory name.
                            if (!Doc.canLockLocalFile(filepath))
                            {
                                userTemppath += Guid.NewGuid().ToString();
                            }
                        }

                    }
                }

                //如果检查通过开启分片下载
                result = this.MutiPartDownload.OssDownloadChunkedCutFile(saveAsFilePath, userTemppath, DownloadInfo.Guid, info.objectname, info);
                // The transfer result is returned as is; an exception anywhere above is logged and
                // becomes false without raising the status event.
                return result;
            }
            catch (Exception exception)
            {
                Logger.Default.Error("下载文件出现异常" + exception.Message + "  " + exception.StackTrace, exception);
                return false;
            }
        }

        /// <summary>
        /// 获取oss文件临时下载url
        /// </summary>
        /// <param name="docId"></param>
        /// <param name="rfsId"></param>
        /// <returns></returns>
        public string GetOssFileUrl(int docId, string rfsId)
        {
            Request request = new Request();
            string param = string.Format("?docId={0}&rfsId={1}", docId, rfsId);

            string url = interfaceUrl + ConstOperation.DownloadHistoricalVersionUrl + param;
            //原URL(url)；requestType（请求类型)；requestBody (body信息或参数信息)；token；超时时间（一般默认6000）；平台都传空null；
            string result = request.submitRequest(url, null, null, null, 60000, false);
            string code = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
            string msg = ToolUtils.getJson(result, ConstOperation.KeyOfMsg);
            string saveat = string.Empty;
            // On status "0" the url field inside the data object is returned; on any other status
            // the server's msg comes back in its place, so one string result holds either a URL or
            // a message. 301 and -501 are only written to the console.
            if (code == "0")
            {
                string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
                saveat = ToolUtils.getJson(datas, "url");
                return saveat;
            }
            else
            {
                if (code == "301")
                {
                    Console.WriteLine("网络异常");
                }

                if (code == "-501")
                {
                    Console.WriteLine("系统异常");
                }
                return msg;

            }
        }

        public int GetDownloadProcess(long currentSize, long allSize)
        {
            double value = 0;
            // If either size is zero or negative, the ratio stays 0. The 0% format rounds it and
            // the percent sign is cut off: 512 of 2048 gives "25%" and then 25, 0.996 rounds to
            // 100, and a currentSize above allSize yields more than 100.
            if (currentSize > 0 && allSize > 0)
            {
                value = Convert.ToDouble(currentSize) / Convert.ToDouble(allSize);
            }
            int process = 0;
            var valueStr = value.ToString("0%");
            valueStr = valueStr.Substring(0, valueStr.Length - 1);
            process = int.Parse(valueStr);
            return process;
        }

        public string DownloadHistoricalVersion(string saveFileDir, string url, string fileName, int fileSize = 0)
        {
            System.Net.HttpWebResponse myResp = null;
            System.Net.HttpWebRequest request = null;
            FileStream writer = null;
            Stream networkStream = null;
            Stream httpStream = null;
            try
            {
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                //设置请求方式post/get
                request.Method = "Get";
                //版本
                request.Headers.Add("v", ConstOperation.LocalVersion.Replace(".", string.Empty));
                myResp = request.GetResponse() as System.Net.HttpWebResponse;

                long lStartPos = 0;
                string headers = myResp.Headers.ToString();

                //下载路径是${资源物理路径}+上传时文件的对象名或用户指定的文件名
                string localName = Path.GetFileName(fileName.Replace("\"", ""));
                // Quotes are stripped and Path.GetFileName drops any directory part, so the file
                // lands directly in saveFileDir; empty, "." and ".." are rejected before anything
                // is written.
                if (string.IsNullOrEmpty(localName) || localName == "." || localName == "..")
                {
                    throw new ArgumentException("Invalid file name.", "fileName");
                }
                string newFile = saveFileDir + "\\" + localName;
                var tempath = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.temp);
                Directory.CreateDirectory(tempath);
                // Data goes to name.temp in the buffer temp directory and is moved to the final
                // name only after the stream ends, so an interrupted download never appears under
                // that name.
                var tpath = tempath + "\\" + localName + ".temp";
                writer = new FileStream(tpath, FileMode.Create, FileAccess.Write);
                var fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(tpath);

                if (fileInfo.Exists)
                {
                    lStartPos = fileInfo.Length;
                    writer.Seek(lStartPos, SeekOrigin.Current);
                }
                request.AddRange(lStartPos);
                // 获取响应的文件流
                httpStream = request.GetResponse().GetResponseStream();
                //网络超时时间设置:写入30秒而不是默认的5秒,可以避免大文件下载时间太长，自动断开的问题
                httpStream.ReadTimeout = 30000;
                // 本地文件写入流
                // 一个block大小
                byte[] btArray = new byte[1024];
                // 下载字节数
                int lSize = 0;
                //获取当前时间
                DateTime nowTime = DateTime.Now;
                long size = lSize;
                // 当前进度
                int process = 0;
                // Each block of up to 1024 bytes is written and flushed before progress is
                // computed; with the default fileSize of 0, GetDownloadProcess returns 0
                // throughout.
                while ((lSize = httpStream.Read(btArray, 0, btArray.Length)) != 0)
                {
                    // 写文件
                    writer.Write(btArray, 0, lSize);
                    writer.Flush();
                    // 计算进度
                    size += lSize;
                    process = GetDownloadProcess(size, fileSize);

                    SetProgressAndSpeed(process);

                }

                // 关闭流
                writer.Close();
                httpStream.Close();

                var directory = Path.GetDirectoryName(newFile);
                if (!Directory.Exists(directory)) {
                    Directory.CreateDirectory(directory);
                }
                //如果已经存在的历史版本文件替换之前的文件
                if (System.IO.File.Exists(newFile)) {
                    // IndexOf not below zero means newFile lies inside the buffer file directory.
                    // There an existing copy is deleted and replaced; elsewhere the new file gets
                    // a numbered name from RenameFile.
                    if (!(newFile.IndexOf(Global.getBufferPath(ConstOperation.file)) < 0)) {
                        System.IO.File.Delete(newFile);
                    } else {
                        newFile = RenameFile(newFile);//文件名重命名
                   }
                }
                System.IO.File.Move(tpath, newFile);

                return newFile;
            }
            catch (Exception ex)
            {
                // BeginInvoke queues the alert onto the main form's UI thread, and the caller
                // receives an empty string.
                FrmMain.GetInstance().BeginInvoke(new Action(() =>
                {
                    ExAlert.GetInstance().ShowAlert("下载失败 !", FrmMain.GetInstance());
                }));
                return string.Empty;

            }
            finally
            {
                // 关闭请求
                if (request != null)
                {
                    // The finally block closes whatever was opened; writer and httpStream may
                    // already be closed by the success path, and closing a stream again has no
                    // further effect.
                    request.Abort();
                }
                // 关闭响应
                if (myResp != null)
                {
                    myResp.Close();
                }
                if (writer != null)
                {
                    // 关闭流
                    writer.Close();
                }
                if (httpStream != null)
                {
                    // 关闭流
                    httpStream.Close();
                }
                if (networkStream != null)
                {
                    // 关闭流
                    networkStream.Close();
                }
            }
        }

        /// <summary>
        /// 重命名文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string RenameFile(string path)
        {
            string directory = Alphaleonis.Win32.Filesystem.Path.GetDirectoryName(path);
            string fileNmaeWithoutExtension = Alphaleonis.Win32.Filesystem.Path.GetFileNameWithoutExtension(path);
            string extension = Alphaleonis.Win32.Filesystem.Path.GetExtension(path);
            if (extension.Length > 0)
            {
                // The leading dot is removed so the format string can put it back after the
                // counter.
                extension = extension.Substring(1, extension.Length - 1);
            }

            int index = 1;
            string renamefile;

            do
            {
                // Counts up from 1 until no file exists: report.docx becomes report(1).docx, or
                // report(2).docx if that exists, and a name without extension becomes notes(1).
                string fileName = string.Format(extension.Length > 0 ? "{0}({1}).{2}" : "{0}({1})", fileNmaeWithoutExtension, index.ToString(), extension);
                renamefile = Alphaleonis.Win32.Filesystem.Path.Combine(directory, fileName);
                index++;
            } while (File.Exists(renamefile));

            return renamefile;
        }

        /// <summary>
        /// 终止定时器
        /// </summary>
        public void StopTime()
        {
            // speedStopped is set first because the StartFreshSpeed loop keeps running while the
            // timer is off, so disabling the timer alone would not end it.
            speedStopped = true;
            t.Enabled = false;
            t.Stop();
        }
    }


}
