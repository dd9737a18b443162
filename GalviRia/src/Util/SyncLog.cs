/*
 * Appends timestamped log entries to numbered, size-capped log files in the application's log
 * directory. The four-argument error method does all the work: it formats an optional description
 * and an optional exception's message and stack trace, picks the first numbered file still under
 * maxSize, and writes the text. The error and info overloads only choose the file base name and
 * the level tag. Any exception raised while logging is caught and ignored.
 */
using GalviRia.Common;
using System;
using System.Text;
using System.Windows.Forms;

#region usings
using Alphaleonis.Win32.Filesystem;
#endregion

namespace GalviRia.Util
{
    public class SyncLog
    {
        public static string infofilename = "syncinfo";
        public static string errorfilename = "syncerror";

        /// <summary>
        /// Rollover limit in bytes. A file is reused while it is strictly smaller than this, and
        /// the size is checked before writing, so one entry can carry a file past the limit.
        /// </summary>
        public static long maxSize = 5242880;//5M

        /// <summary>
        /// 获取应用程序可执行文件的路径，不包括可执行文件名
        /// </summary>
        /// <returns></returns>
        public static string getPath()
        {
            return System.IO.Path.GetDirectoryName(Application.ExecutablePath);
        }
         
        /// <summary>
        /// If desc is empty and ex is null, a file is still opened or created, but nothing is
        /// written to it.
        /// </summary>
        public static void error(string desc, Exception ex, string logfilename, string type)
        { 
            System.IO.FileStream fs = null;
            System.IO.StreamWriter sw = null; 
            try
            {
                StringBuilder sb = new StringBuilder(); 
                if (desc != null && desc.Length>0)
                {
                    sb.Append(DateTime.Now.ToString() + " " + desc + "\r\n");
                }

                if (ex != null)
                {
                    // type goes straight after the timestamp, so it must carry its own spaces, as
                    // " [ ERROR ] " does.
                    sb.Append(DateTime.Now.ToString() + type + " " + ex.Message.ToString() + "\r\n");
                    sb.Append(DateTime.Now.ToString() + type + " " + ex.StackTrace + "\r\n"); 
                }

                string s_path = Global.getPath(ConstOperation.log);
                string logfilepath = "";

                int i = 1;
                long filesize = 0;
                // Tries name1.log, name2.log and so on. For example, if syncerror1.log holds
                // 5242880 bytes and syncerror2.log does not exist, the entry goes to a new
                // syncerror2.log.
                while (true)
                {
                    logfilepath = s_path + "\\" + logfilename + i.ToString() + ".log";
                    if (File.Exists(logfilepath))
                    {
                        FileInfo fileInfo = new FileInfo(logfilepath);
                        //文件大小，单位：字节
                        filesize = fileInfo.Length;
                        if (filesize < maxSize)
                        {
                            fs = File.Open(logfilepath, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                            break;
                        }
                    }
                    else 
                    {
                        fs = File.Open(logfilepath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                        break;
                    }

                    i++;
                }


                sw = new System.IO.StreamWriter(fs);
                //开始写入
                sw.Write(sb.ToString());
            }
            catch (Exception)
            {

            }
            finally
            {
                try
                {
                    //关闭流
                    sw.Close();
                    fs.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public static void error(Exception ex)
        {
            error("", ex, errorfilename, " [ ERROR ] ");
        }

        public static void error(string desc,Exception ex)
        {
            error(desc, ex, errorfilename, " [ ERROR ] ");
        }

        public static void info(Exception ex)
        {
            error("", ex, infofilename, " [ INFO ] ");
        }

        public static void info(string desc, Exception ex)
        {
            error(desc, ex, infofilename, " [ INFO ] ");
        }

        #region 创建文件夹



        /// <summary>
        /// Creates the directory only when it does not already exist.
        /// </summary>
        public static void createDir(string s_path)
        {
            if (!Directory.Exists(s_path))
            {
                Directory.CreateDirectory(s_path);
            }
        }

        #endregion
    }
}
