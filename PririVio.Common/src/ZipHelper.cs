/*
 * Extracts every entry of a zip file into a target folder using SharpZipLib's forward-only
 * ZipInputStream. Subfolders are recreated from entry names and each file's data is copied in 2 KB
 * blocks. Any I/O or zip exception propagates, so true is returned whenever the loop finishes.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace PririVio.Common
{
    public class ZipHelper
    {
        /// <summary>  
        /// 解压文件`  
        /// </summary>  
        /// <param name="zipFilePath">压缩文件路径</param>  
        /// <param name="zipToPath">解压到文件夹路径</param>  
        public bool UnZipFile(string zipFilePath, string zipToPath)
        {
            using (var unZipStream = new ZipInputStream(File.OpenRead(zipFilePath)))
            {
                ZipEntry theEntry;
                while ((theEntry = unZipStream.GetNextEntry()) != null)
                {
                    // This is the parent of zipToPath, e.g. C:\app for C:\app\WordAddin. The
                    // target folder itself is created per file on the line that builds the entry's
                    // folder.
                    string directoryName = Path.GetDirectoryName(zipToPath);
                    string fileName = Path.GetFileName(theEntry.Name);
                    //生成解压目录
                    Directory.CreateDirectory(directoryName);
                    // Directory entries end with a slash, so GetFileName is empty and nothing is
                    // written for them.
                    if (fileName != string.Empty)
                    {
                        if (theEntry.CompressedSize == 0)
                        {
                            // This ends the whole loop, so entries after a zero-size compressed
                            // entry are not extracted.
                            break;
                        }
                        // For an entry bin/a.dll this creates C:\app\WordAddin\bin before the file
                        // is written.
                        directoryName = Path.GetDirectoryName(zipToPath + "\\" + theEntry.Name);
                        Directory.CreateDirectory(directoryName);
                        using (System.IO.FileStream streamWriter = System.IO.File.Create(zipToPath + "\\" + theEntry.Name))
                        {
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                // Read returns 0 at the end of the current entry, not the end of
                                // the archive.
                                size = unZipStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                } // while
            }
            return true;
        }//UnZipFile
    }
}
