/*
 * Polls the update service in the background and keeps update packages on disk. RdUpdate runs an
 * endless loop that waits ten minutes and calls XbUpdate to refresh the add-in package. It then
 * compares the server's main version and package hash with the local version and the MD5 of
 * rdupdate.zip. A differing hash triggers DownFile. A matching hash, with no edits or transfers in
 * progress, shows the update dialog on the main form's thread through FrmUpdateTips and ends the
 * loop. MoveFolder is a separate recursive move helper.
 */
using Polly;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Forms;
using GalviRia.model.fileinfo;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Model.UpdateModel;
using PririVio.SeqNlog;
using PririVio.Utils;
using PririVio.WPF.Common;
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;

namespace GalviRia.UpdateChecked
{

    public class TimingDetection
    {
        /// <summary>
        /// This is the signature used to marshal FrmUpdateTips onto the UI thread with
        /// Control.Invoke, since the loop runs on a pool thread.
        /// </summary>
        private delegate void FemShowDelegate(SelectVersionOutputArgs version, int count);

        private readonly string WordAddinBack = AppDomain.CurrentDomain.BaseDirectory + "WordAddinBack";

        private readonly string WordAddin = AppDomain.CurrentDomain.BaseDirectory + "WordAddin";

        public void RdUpdate()
        {
            string softZipPath = AppDomain.CurrentDomain.BaseDirectory + "rdupdate.zip";
            Task.Run(async () =>
            {
                int num = 0;
                int count = 0;
                string HashCode = string.Empty;
                while (true)
                {

                    // 600000 ms is ten minutes, and the wait also comes before the first check.
                    await Task.Delay(600000);
                    // XbUpdate catches its own exceptions, so an add-in failure does not skip the
                    // rest of this pass.
                    XbUpdate();
                    try
                    {
                        // num counts 1..10, and reaching 11 resets it to 0. The zip hash is
                        // therefore recomputed on passes 1, 12, 23 and so on, and on the pass
                        // right after a download resets num.
                        if (++num > 10)
                        {
                            num = 0;
                        }
                        var version = ConstOperation.LocalVersion;
                        // HashCode persists between passes, so the other passes reuse the last
                        // computed hash.
                        if (File.Exists(softZipPath) && num == 1)//防止多次读取文件所以后面log在加hashcode，让逻辑层真正的去重复比较是否需要下载
                        {
                            HashCode = HashFileUtil.HashFile(softZipPath, HashFileUtil.Md5Type);
                        }
                        SelectVersionOutputArgs returnValue = ServerOperation.GetSystemUpdateVersion();
                        // A missing response, data or hash leaves nothing to compare, so the check
                        // waits for the next pass.
                        if (returnValue == null || returnValue.data == null || returnValue.data.HashCode == null)
                        {
                            continue;
                        }

                        if (returnValue.data.version.Equals(version))
                        {
                            continue;
                        }

                        //有可能服务器的原始版本一直就是这个值进行做比较如果一样的话就直接退出执行
                        if (!returnValue.data.HashCode.Equals(HashCode))
                        {
                            // A download happens whenever the stored hash differs, including the
                            // empty initial value when no zip existed. Setting num = 0 makes the
                            // next pass rehash the new file before prompting.
                            DownFile(softZipPath, returnValue.data.url);
                            num = 0;
                            continue;
                        }

                        //判断用户正在操作
                        if (FilePreview.ModifyFileLifeDic.Count != 0 || FilePreview.ModifyFileLifeDicToPersion.Count != 0 || FrmMain.Instance.Value.UploadCount + FrmMain.Instance.Value.DownloadCount != 0 || UpdateTimer.IsTimer)
                        {
                            // The prompt is skipped while files are being edited, transfers are
                            // running or UpdateTimer.IsTimer is set, and the check repeats on the
                            // next pass.
                            continue;
                        }
                        // count is incremented once, right before the loop exits, so this method
                        // always hands 1 to the dialog.
                        count++;
                        var showDelegate = new FemShowDelegate(FrmUpdateTips);
                        // Control.Invoke blocks this thread until the dialog and startUpdateTimer
                        // have returned.
                        FrmMain.Instance.Value.Invoke(showDelegate, new object[] { returnValue, count });
                        break;
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and the loop continues; num keeps its value.
                        Logger.Default.Error(ex.Message, ex);
                    }

                }
            });
        }

        /// <summary>
        /// 增宝里的word插件升级
        /// </summary>
        public void XbUpdate()
        {
            // This performs the same check as one RdUpdate pass, but for xbrl.zip. The local
            // version is the assembly version of the add-in executable, or empty when the
            // executable is absent.
            string softZipPath = AppDomain.CurrentDomain.BaseDirectory + "xbrl.zip";
            // num is local and incremented once, so the zip hash is computed on every call.
            int num = 0;
            string HashCode = string.Empty;
            try
            {
                num++;
                var chromePath = AppDomain.CurrentDomain.BaseDirectory + @"WordAddin\RdDmsDataCenterClient.exe";
                var version = string.Empty;
                if (File.Exists(chromePath))
                {
                    version = AssemblyName.GetAssemblyName(chromePath).Version.ToString();
                }
                if (num == 1)
                {
                    HashCode = HashFileUtil.HashFile(softZipPath, HashFileUtil.Md5Type);
                }
                SelectVersionOutputArgs returnValue = ServerOperation.GetSystemXBUpdateVersion();

                if (returnValue == null || returnValue.data == null || returnValue.data.HashCode == null)
                {
                    return;
                }
                if (returnValue.data.version.Equals(version))
                {
                    return;
                }
                //有可能服务器的原始版本一直就是这个值进行做比较如果一样的话就直接退出执行
                if (!returnValue.data.HashCode.Equals(HashCode))
                {
                    DownFile(softZipPath, returnValue.data.url);
                    num = 0;
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }



        /// <summary>
        /// Streams url into saveFileName in 1 KB chunks and returns true. On a WebException it
        /// logs, removes any partial file and returns false; other exceptions reach the caller.
        /// </summary>
        public bool DownFile(string saveFileName, string url)
        {
            try
            {
                if (File.Exists(saveFileName))
                {
                    File.Delete(saveFileName);
                }
                var request = (HttpWebRequest)WebRequest.Create(new Uri(url));
                // With the proxy option on, the global proxy is used with default credentials;
                // otherwise Proxy = null bypasses any system proxy.
                if (FrmProxy.isOpenProxy)
                {
                    request.UseDefaultCredentials = true;
                    request.Proxy = Global.proxy;
                }
                else
                {
                    request.Proxy = null;
                }
                // Timeout covers getting the response and ReadWriteTimeout covers each stream
                // read, both set to 10 seconds.
                request.Timeout = 10000;
                request.ReadWriteTimeout = 10000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream response_Stream = response.GetResponseStream()) //获取响应的流
                using (Stream stream_File = new FileStream(saveFileName, FileMode.Create, FileAccess.ReadWrite))  //创建本地文件写入流
                {
                    byte[] bArr = new byte[1024];
                    int size = 0;
                    while ((size = response_Stream.Read(bArr, 0, bArr.Length)) > 0)
                    {
                        stream_File.Write(bArr, 0, size);
                    }
                    stream_File.Close();
                    response_Stream.Close();
                }
                return true;
            }
            catch (WebException ex)
            {
                Logger.Default.Info(ex.Message, ex);
                try
                {
                    if (File.Exists(saveFileName))
                    {
                        File.Delete(saveFileName);

                    }
                }
                catch (Exception iex)

                {
                    Logger.Default.Info(ex.Message, iex);

                }

                return false;
            }

        }

        /// <summary>
        /// Runs on the UI thread via Invoke and passes the user's choice from the confirm dialog to
        /// UpdateTimer, which updates now or schedules a reminder.
        /// </summary>
        private void FrmUpdateTips(SelectVersionOutputArgs version, int count)
        {
            UpdateResultModel updateResult = OpenUpdateDialog.ShowConfrimDialog(ConstOperation.LocalVersion, version.data.version, version.data.descr, count);

            UpdateTimer.startUpdateTimer(updateResult);
        }


        /// <summary>
        /// 文件夹移动
        /// </summary>
        /// <param name="sourcePath">原始路径</param>
        /// <param name="destPath">目标路径</param>
        /// <returns></returns>
        public bool MoveFolder(string sourcePath, string destPath)
        {
            var result = false;
            try
            {
                if (Directory.Exists(sourcePath))
                {
                    //源文件夹里的所有文件
                    var sdir = new DirectoryInfo(sourcePath);
                    if (!Directory.Exists(destPath))
                    {
                        try
                        {
                            // A create failure is rethrown as a new exception and lands in the
                            // outer catch, so the method returns false.
                            Directory.CreateDirectory(destPath);
                        }
                        catch (Exception ex)
                        {
                            Logger.Default.Error(ex.Message, ex);
                            throw new Exception("创建目标目录失败：" + ex.Message);
                        }
                    }
                    //先复制源文件夹下的所有源文件到目的路径下（先复制所有文件在递归子目录）
                    var sFiles = new System.Collections.Generic.List<string>(Directory.GetFiles(sourcePath));
                    sFiles.ForEach(c =>
                    {
                        // Any existing file of the same name at the destination is deleted first,
                        // so File.Move does not throw.
                        string destFile = Path.Combine(destPath, Path.GetFileName(c));
                        if (File.Exists(destFile))
                            File.Delete(destFile);
                        File.Move(c, destFile); //移动文件
                    });
                    //源文件夹下的所有子文件夹
                    var sFolders = new System.Collections.Generic.List<string>(Directory.GetDirectories(sourcePath));
                    sFolders.ForEach(c =>
                    {
                        //目的路径 sourcePath换成destPath
                        string destFolder = Path.Combine(destPath, Path.GetFileName(c));
                        // Each recursive call catches its own errors and only returns false. A
                        // failed child therefore leaves entries behind, Directory.Delete below
                        // throws on the non-empty folder, and this level returns false too.
                        MoveFolder(c, destFolder);//递归，每次传进去的都是这个子文件夹的名字和新目标文件夹的名字
                    });
                    // Directory.Delete without recursion succeeds only when the moves above have
                    // emptied the folder.
                    Directory.Delete(sourcePath);//删除已经复制的原文件夹
                    result = true; //文件夹移动成功
                }
                else//如果sourcePath不是一个存在目录，直接返回false
                {
                    result = false;
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return result;
            }
        }
    }
}
