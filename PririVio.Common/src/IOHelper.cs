/*
 * Moves a directory tree by moving each file and recursing into each subfolder, then deleting the
 * emptied source folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PririVio.Common
{
    public class IOHelper
    {

        /// <summary>
        /// 移动文件夹(包括其中的文件和子文件夹).
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destPath"></param>
        /// <returns></returns>
        public static bool MoveFolder(string sourcePath, string destPath)
        {
            bool ret = false;
            // A missing source returns false without touching the destination.
            if (Directory.Exists(sourcePath))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(sourcePath);

                if (!Directory.Exists(destPath))
                {
                    try
                    {
                        // A failure to create the destination is rethrown as a plain Exception
                        // that carries only the original message.
                        Directory.CreateDirectory(destPath);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("创建目标目录失败：" + ex.Message);
                    }
                }

                List<string> filenames = new List<string>(Directory.GetFiles(sourcePath));
                filenames.ForEach(c =>
                {
                    string destfile = Path.Combine(new string[] { destPath, Path.GetFileName(c) });

                    // A file of the same name already at the destination is deleted first, so
                    // moved files overwrite.
                    if (File.Exists(destfile))
                    {
                        File.Delete(destfile);
                    }
                    File.Move(c, destfile);
                });
                //子文件夹迁移
                List<string> folders = new List<string>(Directory.GetDirectories(sourcePath));
                folders.ForEach(c =>
                {
                    string destdir = Path.Combine(new string[] { destPath, Path.GetFileName(c) });
                    // Each subfolder moves into a same-named folder under the destination and
                    // merges with it if that folder already exists.
                    MoveFolder(c, destdir);
                });

                // This delete is not recursive; it succeeds only because every file and subfolder
                // was moved out above. A move error propagates and leaves the source partly moved.
                Directory.Delete(sourcePath);   //删除已空文件夹
                ret = true;

            }
            else
            {
                ret = false;

            }

            return ret;
        }
    }
}
