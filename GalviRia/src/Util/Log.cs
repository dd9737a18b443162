/*
 * Writes timestamped messages and exception details to numbered log files in the program's log
 * directory. Each file is capped at about 5 MiB, and a full file is skipped in favour of the next
 * number. The info and error overloads differ only in the base file name and the tag they pass to
 * the core method. Any failure while writing is swallowed, so logging never throws.
 */
using System;
using System.Text;
using PririVio.SeqNlog;
using System.IO;
using GalviRia.Common;
using File = Alphaleonis.Win32.Filesystem.File;
using FileInfo = Alphaleonis.Win32.Filesystem.FileInfo;
using Directory = Alphaleonis.Win32.Filesystem.Directory;

namespace GalviRia.Util
{
    public class Log
    {
        /// <summary>
        /// Returns the folder that holds the running executable.
        /// </summary>
        public static string getPath()
        {

            String path = System.Windows.Forms.Application.ExecutablePath;

            return Path.GetDirectoryName(path);
        }

        public static string infofilename = "info";
        public static string errorfilename = "error";
        /// <summary>
        /// 5 × 1024 × 1024 = 5,242,880 bytes. A file at or above this size is no longer appended
        /// to.
        /// </summary>
        public static long maxSize = 5 * 1024 * 1024;//日志，最大为5M

        //产生错误
        public static void error(string desc, Exception ex, String logfilename, string type)
        {
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                StringBuilder builder = new StringBuilder();
                if (desc != null && desc.Length > 0)
                {
                    builder.Append(DateTime.Now.ToString() + " " + desc + "\r\n");
                }

                if (ex != null)
                {
                    // The type tag comes right after the timestamp, for example " [ ERROR ] " for
                    // the error overloads.
                    builder.Append(DateTime.Now.ToString() + type + " " + ex.Message.ToString() + "\r\n");
                    builder.Append(DateTime.Now.ToString() + type + " " + ex.StackTrace.ToString() + "\r\n");
                }

                string path = Global.getPath(ConstOperation.log);

                //循环一直到一个可以存储的文件出现
                String filename = "";
                int i = 1;
                long length = 0;
                // Tries error1.log, error2.log and so on, stopping at the first file under maxSize
                // or the first name that does not exist. If error1.log is full and error2.log
                // holds 1 MiB, the entry goes to error2.log. The size is checked before writing,
                // so one entry can push a file past the cap.
                while (true)
                {
                    filename = path + "\\" + logfilename + i + ".log";
                    if (File.Exists(filename))
                    {
                        FileInfo fi = new FileInfo(filename);
                        length = fi.Length;
                        if (length < maxSize)
                        {
                            fs = File.Open(filename, FileMode.Append, FileAccess.Write);
                            break;
                        }
                    }
                    else
                    {  //生成一个新的文件
                        fs = File.Open(filename, FileMode.Create, FileAccess.Write);
                        break;
                    }
                    i++;
                }

                sw = new StreamWriter(fs);
                sw.Write(builder.ToString());
            }
            catch (Exception)
            {
            }
            finally
            {
                // Errors while closing are ignored as well.
                try
                {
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
        public static void error(string desc, Exception ex)
        {
            error(desc, ex, errorfilename, " [ ERROR ] ");
        }

        /// <summary>
        /// The info overloads reuse the core writer but target info*.log with the INFO tag.
        /// </summary>
        public static void info(Exception ex)
        {
            error("", ex, infofilename, " [ INFO ] ");
        }
        public static void info(string desc, Exception ex)
        {
            error(desc, ex, infofilename, " [ INFO ] ");
        }

        /// <summary>
        /// Creates the directory only when it is missing.
        /// </summary>
        public static void createDir(String s_path)
        {
            if (!Directory.Exists(s_path))
            {
                Directory.CreateDirectory(s_path);
            }
        }
    }
}
