/*
 * Static helpers for local files and path strings: they turn separators into forward slashes,
 * split out names, extensions and parent paths, check existence, access and locks, copy files and
 * delete folder trees. getFullName runs parsePath itself, while getParentPath expects a path that
 * already uses forward slashes. Locking keeps an open exclusive FileStream for each key in the
 * shared lockListFiles dictionary: lockLocalSystemFileOnModify stores it and
 * unlockLocalSystemFileOnModify closes it. localFileIsLockeds and localFileIsLocked keep calling
 * canLockLocalFile in a loop while the current time is within five minutes of a given time.
 * DeleteDir keeps its progress in two static fields that every call shares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alphaleonis.Win32.Filesystem;
using GalviRia.model.fileinfo;
using GalviRia.Common.FileListenerManger;
using GalviRia.Common.RequestArgs.inputArgs;
using System.Threading;
using Microsoft.Win32;
using PririVio.SeqNlog;
using System.Security.AccessControl;

namespace GalviRia.Util
{
    class Doc
    {
        /// <summary> 不可用在文件名中的字符 </summary>
        public static string SpecialStr = "\\/:*?”<>|";
        /// <summary>
        /// File specific access rights 
        /// </summary>
        private const int OF_READWRITE = 0x2;
        private const int OF_SHARE_DENY_NONE = 0x40;
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern IntPtr _lopen(string lpPathName, int iReadWrite);
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);
        private static readonly IntPtr HFILE_ERROR = new IntPtr(-1);
        #region 取得文件名
        /// <summary>
        /// Cuts the normalized path after its last slash, so C:\dir\f.txt first becomes
        /// C:/dir/f.txt and then f.txt. A path that ends in a separator gives an empty string, and
        /// null or empty input gives null.
        /// </summary>
        public static String getFullName(String path)
        {
            if (path == null || path.Length == 0)
                return null;

            // The root alone is returned unchanged, because cutting after its only slash would
            // leave an empty name.
            if (path.Equals("/"))
            {
                return path;
            }
            path = parsePath(path);

            int p = path.LastIndexOf("/");
            if (p >= 0)
                return path.Substring(path.LastIndexOf("/") + 1);
            return path;
        }
        #endregion

        #region 取得文件名唯一标示
        /// <summary>
        /// Drops only the last extension, so a.b.c gives a.b. The dot must be past index 0, so a
        /// name such as .config comes back whole, and a name without a dot comes back unchanged.
        /// </summary>
        public static String getName(String filename)
        {
            if (filename == null || filename.Length == 0)
                return null;
            //字符串中出现最后一次（
            //区分大小写）指定Unicode 字符或字符串的索引位置。
            int p = filename.LastIndexOf(".");

            if (p > 0)
                return filename.Substring(0, p);
            return filename;
        }
        #endregion
        #region 取得文件类型
        /// <summary>
        /// Returns the text after the last dot, without the dot, so a.txt gives txt. With no dot
        /// LastIndexOf is -1 and Substring(0) returns the whole input. A dot that appears only in a
        /// folder name, as in d.x/f, gives x/f.
        /// </summary>
        public static String getDocType(String path)
        {
            if (path == null || path.Length == 0)
            {
                return null;
            }
            int p = path.LastIndexOf(".");
            return path.Substring(p + 1);
        }
        #endregion

        public static long GetFileSize(string filePath)
        {
            Alphaleonis.Win32.Filesystem.FileInfo fi = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
            return fi.Length;
        }

        #region 格式化路径
        /// <summary>
        /// Collapses doubled forward slashes first and turns backslashes into slashes second; each
        /// loop searches again from the start after every change. Because of this order, a///b
        /// becomes a/b, but C:\d\\f becomes C:/d//f, since its doubled backslashes only become
        /// slashes after the collapse step. A null path throws.
        /// </summary>
        public static String parsePath(String path)
        {
            int i = 0;
            //去除"//"
            while ((i = path.IndexOf("//")) >= 0)
            {
                //从0到//之前截取一段，并且从第二个/后面开始截取，将两段连接起来
                path = path.Substring(0, i) + path.Substring(i + 1);
            }
            //将"\\"转换成"/"
            while ((i = path.IndexOf("\\")) >= 0)
            {
                path = path.Substring(0, i) + "/" + path.Substring(i + 1);
            }
            return path;
        }
        #endregion


        /// <summary>
        /// 传入的文件，辨别是路径的话 替换
        /// </summary>
        /// <returns></returns>
        public static string parseStr(string text)
        {
            // Text that contains :\ or file: is normalized with parsePath, unless it also contains
            // a colon followed by backslash-n. Real CR LF pairs are then removed. The
            // two-character sequences backslash-n, backslash-r and backslash-quote, and every
            // single quote, get an extra backslash, so C:\a'b becomes C:/a\'b. A null text makes
            // IndexOf throw; the error is logged and null is returned.
            try
            {
                if (text.IndexOf(@":\") >= 0 || (text.IndexOf("file:")) >= 0)
                {
                    if (text.IndexOf(@":\n") < 0)
                        text = parsePath(text);
                }
                //正则对应的字符串
                text = text.Replace("\r\n", "");
                text = text.Replace(@"\n", @"\\n");
                text = text.Replace(@"\r", @"\\r");
                text = text.Replace("\\\"", "\\\\\"");
                text = text.Replace("'", @"\'");
                return text;
            }
            catch (Exception e)
            {
                Logger.Default.Error(e.Message, e);
                return text;
            }

        }

        #region 文件/文件夹是否存在
        /// <summary>
        /// True when the path names an existing file or an existing folder. Any exception from the
        /// checks is reported as false instead of thrown.
        /// </summary>
        public static bool existPath(String path)

        {
            try
            {
                if (Alphaleonis.Win32.Filesystem.File.Exists(path))
                {
                    return true;
                }
                if (Alphaleonis.Win32.Filesystem.Directory.Exists(path))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        #endregion

        #region 判断是否为文件夹
        /// <summary>
        /// The file check runs first, so a path that exists as a file is never reported as a
        /// folder. Missing paths and exceptions give false.
        /// </summary>
        public static bool isDir(String path)
        {
            try
            {
                if (Alphaleonis.Win32.Filesystem.File.Exists(path))
                {
                    return false;
                }
                if (Alphaleonis.Win32.Filesystem.Directory.Exists(path))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                return false;
            }

        }
        #endregion

        #region 创建文件夹(单层)
        /// <summary>
        /// Any existing path, even a file, counts as success without a create call. Otherwise the
        /// Exists flag of the new folder decides, and exceptions from CreateDirectory reach the
        /// caller.
        /// </summary>
        public static bool createDir(String path)
        {
            if (existPath(path))
            {
                return true;
            }
            return Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(path).Exists ? true : false;

        }
        #endregion
        #region 创建文件夹(多层)
        /// <summary>
        /// CreateDirectory also builds any missing parent folders. Exceptions are not caught here.
        /// </summary>
        public static bool createDirs(String path)
        {
            //路径不存在，创建文件夹
            return Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(path).Exists ? true : false;
        }
        #endregion

        #region 取父文件夹
        /// <summary>
        /// Works on forward slashes only, so pass the path through parsePath first. a/b/c gives a/b
        /// and /a gives the root /. A name without a slash, the root itself and empty input all
        /// give an empty string.
        /// </summary>
        public static String getParentPath(String path)
        {
            if (path == null || path.Length == 0)
                return "";
            if (path.Equals("/"))
                return "";
            //搜索某指定字符在某字符串中的最后一次出现的位置
            int p = path.LastIndexOf("/");
            if (p < 0)
            {
                return "";
            }
            //是根目录，则返回根目录
            if (p == 0)
            {
                return "/";
            }
            return path.Substring(0, p);
        }
        #endregion

        #region  是否可以锁定本地文件
        /// <summary>
        /// Checks whether the file can be opened for read/write with FileShare.None. The stream is
        /// closed again at once, so no lock stays in place. A missing file, or any exception during
        /// the open, gives false; errors while closing are ignored.
        /// </summary>
        public static bool canLockLocalFile(String fileName)
        {
            if (!Alphaleonis.Win32.Filesystem.File.Exists(fileName))
            {
                return false;
            }

            Boolean bIsOpen = false;
            FileStream fs = null;
            try
            {
                try
                {
                    fs = Alphaleonis.Win32.Filesystem.File.Open(fileName, FileMode.Append, FileAccess.ReadWrite, FileShare.None);
                    bIsOpen = true;
                }
                catch
                {
                    bIsOpen = false;
                }
            }
            finally
            {
                try
                {
                    if (fs != null)
                        fs.Close();
                }
                catch (Exception e)
                {

                }
            }
            if (bIsOpen)
            {
                return true;
            }
            return bIsOpen;
        }



        #endregion

        #region  是否可以读文件
        /// <summary>
        /// Opens for reading with FileShare.None, so the result is false not only when reading is
        /// denied but also whenever another handle on the file is open. The stream is closed right
        /// away.
        /// </summary>
        public static bool canReadFile(String fileName)
        {
            //文件是否存在
            if (!Alphaleonis.Win32.Filesystem.File.Exists(fileName))
            {
                return false;
            }

            Boolean bIsOpen = false;
            FileStream fs = null;
            try
            {
                try
                {
                    fs = Alphaleonis.Win32.Filesystem.File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                    bIsOpen = true;
                }
                catch
                {
                    bIsOpen = false;
                }
            }
            finally
            {
                try
                {
                    if (fs != null)
                        fs.Close();
                }
                catch (Exception e)
                {

                }
            }
            if (bIsOpen)
            {
                return true;
            }
            return bIsOpen;
        }

        #endregion

        #region 判断文件是否为只读
        /// <summary>
        /// Reads the read-only attribute. A missing file or any other error is logged and reported
        /// as not read-only.
        /// </summary>
        public static bool IsFileReadonly(string fileName)
        {
            try
            {
                Alphaleonis.Win32.Filesystem.FileInfo fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(fileName);
                if (fileInfo.IsReadOnly)
                    return true;
            }
            catch (System.IO.FileNotFoundException e)
            {
                Logger.Default.Error(e.Message, e);
            }
            catch (Exception e)
            {
                Logger.Default.Error(e.Message, e);
            }
            return false;
        }

        /// <summary>
        /// 判断文件是否没有权限
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>无权限则true,有权限则false</returns>
        public static bool IsFileNoPermission(string fileName)
        {
            // The open shares read, write and delete, so other open handles seldom make it fail.
            // An IOException while the file still exists, such as a sharing conflict, counts as
            // having permission. Any other exception counts as no permission.
            // FileNotFoundException is an IOException, but its filter fails when the file is
            // missing, so a missing file falls through to the last catch and returns true.
            try
            {
                using (FileStream fs = Alphaleonis.Win32.Filesystem.File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                }
                return false;
            }
            catch (System.IO.IOException e) when (Alphaleonis.Win32.Filesystem.File.Exists(fileName))
            {
                Logger.Default.Info($"文件操作权限问题：文件名：{fileName}---------------错误日志：{e.Message}------------------------");
                return false;
            }
            catch (Exception e)
            {
                Logger.Default.Info($"文件操作权限问题：文件名：{fileName}---------------错误日志：{e.Message}------------------------");
                return true;
            }
        }

        #endregion 判断文件是否为只读

        /// <summary> 验证文件名是否包含非法字符  true包含,false不包含 </summary>
        /// <param name="s_Name"></param>
        /// <returns></returns>
        public static bool hasSpecialStr(string s_Name)
        {
            //true不包含
            return !check_reName(s_Name, "1");
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        public static Boolean copyFile(String srcPath, String descPath, Boolean isOverWrite)
        {
            // Null or empty paths and any copy failure, such as an existing target when
            // isOverWrite is false, return false instead of throwing.
            if (srcPath == null || srcPath.Length == 0)
            {
                return false;
            }
            if (descPath == null || descPath.Length == 0)
            {
                return false;
            }
            try
            {
                Alphaleonis.Win32.Filesystem.File.Copy(srcPath, descPath, isOverWrite);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        #region 删除文件夹及其子文件夹
        /// <summary>
        /// Root folder of the current DeleteDir run; _delete moves folders with long paths directly
        /// under it.
        /// </summary>
        static String m_strRoot;
        /// <summary>
        /// Number of folders moved under m_strRoot so far in the current run; it gives the name of
        /// the next moved folder.
        /// </summary>
        static int longDirNum = 0;
        /// <summary>
        /// Both static fields are reset before the recursive delete begins, because _delete reads
        /// and advances them and every call shares them.
        /// </summary>
        public static void DeleteDir(string strPath)
        {
            m_strRoot = strPath;
            longDirNum = 0;
            _delete(strPath);
        }


        /// <summary>
        /// Deletes a folder tree depth first. Each file has its attributes reset to Normal before
        /// deletion so read-only files can be removed. Each subfolder is then handled by recursion,
        /// and last the now empty folder itself is deleted.
        /// </summary>
        private static void _delete(string strFolder)
        {
            // At 160 characters or more, the folder is moved to root\N, when that is shorter, and
            // then deleted from there. Example: the third long folder becomes strPath + "\3".
            if (strFolder.Length >= 160 && (m_strRoot + "\\" + (longDirNum + 1).ToString()).Length < 160)
            {
                // A long path without any backslash is skipped entirely; nothing in it is moved or
                // deleted.
                int findIndex = strFolder.LastIndexOf(@"\");
                if (findIndex == -1)
                {
                    return;
                }

                longDirNum++;
                string strRoot = m_strRoot + "\\" + longDirNum.ToString();
                // The moved folder's new path is shorter than 160 characters, so the recursive
                // call goes straight to the delete branch.
                Alphaleonis.Win32.Filesystem.Directory.Move(strFolder, strRoot);
                _delete(strRoot);
            }
            else
            {
                string[] files = Alphaleonis.Win32.Filesystem.Directory.GetFiles(strFolder);

                if (files.Length != 0)
                {
                    for (int i = 0; i < files.Length; ++i)
                    {
                        Alphaleonis.Win32.Filesystem.FileInfo fInfo = new Alphaleonis.Win32.Filesystem.FileInfo(files[i]);
                        fInfo.Attributes = System.IO.FileAttributes.Normal;
                        Alphaleonis.Win32.Filesystem.File.Delete(files[i]);
                    }
                }

                string[] dirs = Alphaleonis.Win32.Filesystem.Directory.GetDirectories(strFolder);

                if (dirs.Length != 0)
                {
                    for (int i = 0; i < dirs.Length; ++i)
                    {
                        _delete(dirs[i]);
                    }
                }
                // Delete without recursion succeeds here only because the loops above have already
                // emptied the folder.
                Alphaleonis.Win32.Filesystem.Directory.Delete(strFolder);
            }

        }
        #endregion


        #region 判断文件名是否合法,合法为 True 不合法为 false
        /// <summary>
        /// 判断文件名是否合法,合法为 True 不合法为 false
        /// </summary>
        public static bool check_reName(string checkName, string type)
        {
            // A name is valid when it contains none of the characters from
            // Path.GetInvalidFileNameChars; a null name throws.
            if (checkName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }

            return true;
        }


        #endregion

        
        /// <summary>
        /// 检测本地文件是否锁定
        /// </summary>
        //  選項用戶比較數據庫時，如果檢測到本地是打開的狀態，還需要判斷數據庫是否處於編輯狀態，
        //  如果是編輯狀態（解除編輯前優先），決定是否可以編輯，如果用於處於數據庫扣掛編輯狀態，
        // 則要彈出提示框，如果用戶不解除編輯，就是只讀，
        //  手動選擇：（用戶手動解除鎖定之後，可以進行編輯）
        /// <param name="filepath">文件路径</param>
        /// <param name="dateTimes">锁定的时间</param>
        /// <param name="otherparams">异常情况，0,此文档业务编号，1业务所属公司</param>
        /// <returns>
        /// 0:无法锁定 
        /// 1：正常锁定
        /// 2：5分钟之后无法锁定  需要手动解锁
        /// </returns>
        public static int localFileIsLockeds(string sky, string filepath, DateTime dateTimes,params int[] otherparams)
        {

            // Loops until a result is known. It returns 1 once the key sky is missing from
            // FilePreview.ModifyFileLifeDic, or when its listener exists but no longer listens.
            // While now is within five minutes of dateTimes, failed exclusive opens are counted
            // and the sixth failure returns 0. A successful open only waits and loops again.
            // Example: with dateTimes three minutes ago and the file held by another program, 0
            // comes back after five waits of 400 ms.
            int nLock = 0;
            while (true)
            {
                
                if (!FilePreview.ModifyFileLifeDic.ContainsKey(sky))
                {
                    return 1;
                }
                FileListener pf = FileListenerManger.Instance.Find(sky);
                if (pf != null)
                {
                    if (!pf.IsListener)
                    {
                        return 1;
                    }
                }
                // Duration makes the difference absolute, so a dateTimes in the future is treated
                // the same as one in the past.
                TimeSpan Tt = new TimeSpan(dateTimes.Ticks);
                TimeSpan Ts = new TimeSpan(DateTime.Now.Ticks);
                double MOfl;
                MOfl = Tt.Subtract(Ts).Duration().TotalMinutes;
                if (MOfl <= 5)
                {
                    bool isModifyLock = !canLockLocalFile(filepath);
                    if (isModifyLock)
                    {
                        //如果超过5次还不能获取编辑权，就提示用户手动解除锁定
                        nLock = nLock + 1;
                        if (nLock > 5)    
                        {
                            return 0;
                        }
                       Thread.Sleep(200);
                    }
                    Thread.Sleep(200);
                }
                else
                {
                    //锁超过5分钟之后，非人为锁定了,并进行记录
                    if(otherparams.Length != 0)
                    {
                        // The first two extra values are sent to the server as docId and orgId
                        // with exceptionFlag 1 before the manual result is returned.
                        UpdateLockExceptionFlagInputArgs ulef = new UpdateLockExceptionFlagInputArgs();
                        ulef.data = new UpdateLockExceptionFlagInfo()
                        {
                            docId = otherparams[0],
                            orgId = otherparams[1],
                            exceptionFlag = 1
                        };
                        Common.ServerOperation.UpdateLockExceptionFlag(ulef);
                    }
                    // Manual is the third member of UnlockMessage, so this returns 2.
                    return (int)UnlockMessage.Manual;
                }
            }
        }
        /// <summary>
        /// 是否可以锁定本地文件
        /// </summary>
        /// <returns></returns>
        //  選項用戶比較數據庫時，如果檢測到本地是打開的狀態，還需要判斷數據庫是否處於編輯狀態，
        //  如果是編輯狀態（解除編輯前優先），決定是否可以編輯，如果用於處於數據庫扣掛編輯狀態，
        // 則要彈出提示框，如果用戶不解除編輯，就是只讀，
        //  手動選擇：（用戶手動解除鎖定之後，可以進行編輯）
        public static bool localFileIsLocked(string filepath, DateTime dateTimes)
        {
           
            // Uses the same five-minute window as localFileIsLockeds but without the preview and
            // listener checks. It returns true on the eleventh failed exclusive open and false as
            // soon as dateTimes is more than five minutes from now. Successful opens do not reset
            // the failure count. Every pass waits 200 ms, so a file that stays unlockable gives
            // true after about 2 s.
            int nLock = 0;
            while (true)
            {
                TimeSpan Tt = new TimeSpan(dateTimes.Ticks);
                TimeSpan Ts = new TimeSpan(DateTime.Now.Ticks);
                double MOfl;
                MOfl = Tt.Subtract(Ts).Duration().TotalMinutes;
                if (MOfl <= 5)
                {
                    bool isModifyLock = !canLockLocalFile(filepath);
                    if (isModifyLock)
                    {
                        //如果超过10次还不能获取编辑权，就提示用户手动解除锁定
                        nLock = nLock + 1;
                        if (nLock > 10)
                        {
                            return true;
                        }
                        Thread.Sleep(200);
                    }
                    else
                    {
                        Thread.Sleep(200);
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Keeps the file open for exclusive read/write and stores the stream in lockListFiles
        /// under pi_id + fileid, so other programs cannot open the file until
        /// unlockLocalSystemFileOnModify closes it. The key is a plain concatenation, so different
        /// id pairs whose joined text is equal share one entry.
        /// </summary>
        public static bool lockLocalSystemFileOnModify(string pi_id,string fileid,string filepath)
        {
            if (!Alphaleonis.Win32.Filesystem.File.Exists(filepath))
            {
                return false;
            }
            FileStream fs = null;
            string key = pi_id + fileid;
            bool isAppend = false;
            if (lockListFiles.ContainsKey(key))
            {
                // A previous entry has its stream closed before it is dropped.
                object[] oldLocker = lockListFiles[key];
                FileStream oldFs = (oldLocker != null && oldLocker.Length > 1) ? oldLocker[1] as FileStream : null;
                if (oldFs != null)
                {
                    oldFs.Close();
                }
                lockListFiles.Remove(key);
            }
            object[] locker = new object[2];
            int tmpCount = 0;
            // Makes up to 301 open attempts, 200 ms apart. A file held by another program
            // therefore gets about a minute before false is returned and nothing is stored.
            while (true)
            {
                if (tmpCount > 300)
                    break;
                try
                {
                    fs = Alphaleonis.Win32.Filesystem.File.Open(filepath, FileMode.Append, FileAccess.ReadWrite, FileShare.None);
                    isAppend = true;
                    locker[0] = filepath;
                    locker[1] = fs;
                    break;
                }
                catch (Exception exp)
                {
                }
                Thread.Sleep(200);
                tmpCount = tmpCount + 1;
            }
            if (!isAppend)
            {
                return false;
            }
            // Removing any earlier entry for this key above keeps Add from throwing on a duplicate
            // key.
            lockListFiles.Add(key, locker);
            return true;
        }
        /// <summary>
        /// Closes the stored stream but leaves the entry in lockListFiles; a later lock call for
        /// the same key closes it again and replaces it. Returns true when there is no entry or the
        /// close succeeds, and false when the entry has no stream or closing throws.
        /// </summary>
        public static bool unlockLocalSystemFileOnModify(string pi_id,string fileid)
        {
            string key = pi_id + fileid;
            if (!lockListFiles.ContainsKey(key))
            {
                return true;
            }
            try
            {
                object[] locker = lockListFiles[key];
                if (locker != null && locker.Length > 1)
                {
                    FileStream fs = locker[1] as FileStream;
                    if (fs != null)
                    {
                        fs.Close();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        /// <summary>
        /// Maps pi_id + fileid to a two-element array: the file path at index 0 and, at index 1,
        /// the open FileStream that holds the lock.
        /// </summary>
        public static Dictionary<string, object[]> lockListFiles = new Dictionary<string, object[]>();

        /// <summary>
        /// 根据文件后缀，判断是否允许打印，转换
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public static bool FileExtensionIsSupport(string fileType)
        {
            // The extension is matched with a comma on each side, so js is refused but json is
            // not. The match is case-sensitive and expects no leading dot, so JSP or .jsp are
            // reported as supported.
            string notAllow = ",jsp,php,asp,js,aspx,htm,chm,";
            if (notAllow.IndexOf("," + fileType + ",") >= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 异常锁定记录类型返回
        /// </summary>
        public enum UnlockMessage
        {
            /// <summary>
            /// 正常（整个过程单一未执行到锁定异常记录这一步）
            /// </summary>
            normal,
            /// <summary>
            /// 无法锁定
            /// </summary>
            Unabletolock,
            /// <summary>
            /// 人工解锁
            /// </summary>
            Manual

        }
    }
}
