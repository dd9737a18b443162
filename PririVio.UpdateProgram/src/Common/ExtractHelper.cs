/*
 * Installs an update package by unpacking a zip archive into the application folder, reporting
 * percent progress per chunk written and a completion flag through events. UnZipFile first moves
 * the existing webapp\Html folder aside to webapp\Html-temp. It then reads the archive twice: one
 * pass totals the entry sizes, and the second writes the files and divides bytes written by that
 * total. NewPcUnZipFile does not read the archive. It only checks that the file exists, swaps an
 * executable in the RdIbSaasNew folder and reports that folder's path.
 */
using ICSharpCode.SharpZipLib.Zip;
using PririVio.SeqNlog;
using System;
using System.IO;

namespace PririVio.UpdateProgram.Common
{
    class ExtractHelper
    {
        public event upZipEventHandler ZipAlarm;

        public event CompletZipEventHandler CompletZipAlarm;

        public event NewPcCompletZipEventHandler NewPcCompletZipAlarm;

        public delegate void upZipEventHandler(int process, string fileName);

        public delegate void CompletZipEventHandler(bool IsComplet);

        public delegate void NewPcCompletZipEventHandler(bool IsComplet, string path);

        public bool UnZipFile(string zipFilePath)
        {


            if (!File.Exists(zipFilePath))
            {
                return false;
            }
            // Total size of all file entries, used as the denominator for progress.
            long sumUnzipLocation = 0;

            string appFolder = AppDomain.CurrentDomain.BaseDirectory;
            string appDataPath = System.IO.Path.Combine(appFolder, "webapp\\Html");


            string appDataPathTemp = System.IO.Path.Combine(appFolder, "webapp\\Html-temp");

            try
            {
                try
                {
                    // Clears a leftover backup from an earlier run so the move below does not fail
                    // on an existing target. Errors here are only logged, and extraction still
                    // goes ahead.
                    if (Directory.Exists(appDataPathTemp))
                    {
                        Directory.Delete(appDataPathTemp, true);
                    }
                    if (Directory.Exists(appDataPath))
                    {
                        Directory.Move(appDataPath, appDataPathTemp);
                    }
                    else
                    {
                        Directory.CreateDirectory(appDataPath);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default.Error("删除旧webapp文件夹", ex);
                }

                using (ZipInputStream zipInput = new ZipInputStream(File.OpenRead(zipFilePath)))
                {
                    ZipEntry zoneFile;
                    while ((zoneFile = zipInput.GetNextEntry()) != null)
                    {
                        // Directory entries end in a separator and yield an empty file name, so
                        // only files add to the total.
                        string filename = Path.GetFileName(zoneFile.Name);
                        if (filename != string.Empty)
                            sumUnzipLocation += zipInput.Length;
                    }
                }
                long pos = 0;
                double process;
                using (ZipInputStream zipInput = new ZipInputStream(File.OpenRead(zipFilePath)))
                {

                    ZipEntry zoneFile;
                    while ((zoneFile = zipInput.GetNextEntry()) != null)
                    {
                        try
                        {
                            // Entry paths resolve against the application folder, not Html, so the
                            // archive's own folder layout decides where each file lands.
                            string zipName = Path.Combine(appFolder, zoneFile.Name).Replace("/", "\\");
                            // Entries whose full path would fall outside the application folder,
                            // such as ones with .. segments, are skipped without writing anything.
                            if (!IsInsideFolder(appFolder, Path.GetFullPath(zipName)))
                            {
                                continue;
                            }
                            var fileInfo = new FileInfo(zipName);
                            if (!fileInfo.Directory.Exists)
                            {
                                fileInfo.Directory.Create();
                            }
                            {
                                using (FileStream streamWriter = File.Create(zipName))
                                {
                                    int size = 1024;
                                    byte[] data = new byte[size];
                                    while (true)
                                    {
                                        size = zipInput.Read(data, 0, data.Length);
                                        if (size > 0)
                                        {
                                            streamWriter.Write(data, 0, size);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                        pos += size;
                                        // Percent of all bytes written so far. After 1024 of 4096
                                        // total bytes, pos / sum * 100 gives 25, which is passed
                                        // on truncated to an int.
                                        process = Convert.ToDouble(pos) / Convert.ToDouble(sumUnzipLocation) * 100;
                                        if (ZipAlarm != null)
                                        {
                                            this.ZipAlarm((int)process, zipName);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one entry is logged and the loop moves on, so
                            // completion is still reported as true.
                            Logger.Default.Error("更新解压过程发生异常:" + ex.Message, ex);
                        }
                    }
                }
                if (CompletZipAlarm != null)
                    CompletZipAlarm(true);
                return true;
            }
            catch (Exception)
            {
                // Failures outside the per-entry handler, such as opening the archive, return
                // false without raising the completion event.
                return false;
            }
        }

        /// <summary>
        /// Adds a trailing separator before the prefix test so a sibling such as C:\app2 does not
        /// count as inside C:\app. The comparison ignores case, as Windows paths do.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string fullPath)
        {
            string root = Path.GetFullPath(baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public bool NewPcUnZipFile(string zipFilePath)
        {
            if (!File.Exists(zipFilePath))
            {
                return false;
            }

            long sumUnzipLocation = 0;

            string path = AppDomain.CurrentDomain.BaseDirectory;
            string processPath = System.IO.Path.Combine(path, "RdIbSaasNew");
            if (!Directory.Exists(processPath))
                Directory.CreateDirectory(processPath);
            try
            {
                string newZipFilePath = System.IO.Path.Combine(processPath,"荣大智慧云1.exe");
                string newFilePath = System.IO.Path.Combine(processPath, "荣大智慧云.exe");
                // The file with the 1 suffix replaces the unsuffixed one. The old target is
                // deleted first because File.Move fails when the destination exists. If the
                // suffixed file is absent, nothing changes, yet completion is still reported.
                if (File.Exists(newZipFilePath))
                {
                    if (File.Exists(newFilePath))
                        File.Delete(newFilePath);
                    File.Move(newZipFilePath, newFilePath);
                }

                if (NewPcCompletZipAlarm != null)
                    NewPcCompletZipAlarm(true, processPath);
                return true;
            }
            catch (Exception)
            {
                
                return false;
            }

        }
    }
}
