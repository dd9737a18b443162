/*
 * Finds installed Word executables and a WPS version on this machine. GetAllInstalledOfficeDirs
 * gathers candidate folders from two sources: MSI products whose name contains "Office", and the
 * Winword.exe App Paths keys in HKLM and HKCU. GetAllInstalledWord then searches each folder
 * recursively for winword.exe. It drops repeated paths and records each file's version info and
 * its PE optional-header magic from GetPEArchitecture. GetNewWordInstallPath picks the entry with
 * the greatest ProductVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using PririVio.Model;

namespace PririVio.Common
{
    public class WordInstallInfoHelper
    {

        /// <summary>
        /// len is passed in as the buffer size in characters, and the call writes back the length
        /// of the value.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern Int32 MsiGetProductInfo(string product, string property, [Out] StringBuilder valueBuf, ref Int32 len);
        /// <summary>
        /// Returns 0 while the index names a product and writes the product code into the buffer. A
        /// product code takes 38 characters plus a terminator, hence the buffer of 39.
        /// </summary>
        [DllImport("msi.dll", SetLastError = true)]
        private static extern int MsiEnumProducts(int iProductIndex, StringBuilder lpProductBuf);

        /// <summary>
        /// 查找最新的word安装位置
        /// </summary>
        /// <returns></returns>
        public static string GetNewWordInstallPath()
        {

            List<WordExeInfo> lis = null;
            try
            {
                lis = GetAllInstalledWord();
                if (lis != null && lis.Any())
                {
                    // ProductVersion is a string, so the ordering is a string comparison of the
                    // version text.
                    List<string> fileVersionList = lis.OrderByDescending(p => p.Version.ProductVersion).Select(p => p.FullPath).ToList();
                    if (fileVersionList != null && fileVersionList.Any()) return fileVersionList.First();
                }
                // An empty string means no winword.exe was found or the search threw, for example
                // on an unreadable subfolder.
                return string.Empty;
            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }


        // <summary>
        // 查找所有可用的Office
        ///</summary>
        ///
        public static List<WordExeInfo> GetAllInstalledWord()
        {
            List<WordExeInfo> list = new List<WordExeInfo>();
            List<string> dirs = GetAllInstalledOfficeDirs();
            /* Direcotories includes Some Office Path.But There is some paths duplicated sometimes.
             * For example:
                 * C:\Program Files\Microsoft Office\Root\Office16is an exact replica of C:\Program Files\Microsoft Office\Office16
                   There are exactly duplicated files in these 2 paths;
                 * so,after a whole Office Path is collected,its an ICatagoryCode need to be clean up for a duplicated path.
              */
            var pathSet = new HashSet<string>();
            foreach (string officeDir in dirs)
            {
                // Folders from MSI or the registry may no longer exist; Directory.GetFiles would
                // throw on them.
                if (!Directory.Exists(officeDir)) continue;
                string[] installedOffcePaths = Directory.GetFiles(officeDir, "winword.exe", SearchOption.AllDirectories);
                foreach (var path in installedOffcePaths)
                {
                    //path duplicated,continue,efficiency high
                    if (!pathSet.Add(path)) continue;
                    // PE is 0 when the header could not be read; see GetPEArchitecture.
                    WordExeInfo wordInfo = new WordExeInfo { FullPath = path, Version = FileVersionInfo.GetVersionInfo(path), PE = GetPEArchitecture(path) };
                    list.Add(wordInfo);
                }
            }
            return list;
        }

        /// <summary>
        /// 扫描所有安装的Office目录
        /// </summary>
        /// <returns></returns>
        private static List<string> GetAllInstalledOfficeDirs()
        {
            StringBuilder productBuf = new StringBuilder(39);
            int iLastProduct = 0;
            var installPaths = new List<string>();

            // The post-increment enumerates indexes 0, 1, 2 and so on. The loop ends at the first
            // non-zero return, meaning no more products or an error.
            while (MsiEnumProducts(iLastProduct++, productBuf) == 0)
            {
                // len is reset for every product because MsiGetProductInfo overwrites it with the
                // returned length.
                int len = 512;
                StringBuilder valueBuf = new StringBuilder(len);
                MsiGetProductInfo(productBuf.ToString(), "ProductName", valueBuf, ref len);
                // This is a case-sensitive substring match on the product name.
                if (valueBuf.ToString().Contains("Office"))
                {
                    //赋值使用
                    int c = 1024;
                    StringBuilder buf = new StringBuilder(c);

                    MsiGetProductInfo(productBuf.ToString(), "InstallLocation", buf, ref c);

                    if (buf.Length > 0)
                    {
                        string p = buf.ToString();
                        // Only MSI locations are deduplicated here. The registry folders below are
                        // added without this check, and repeats are absorbed later by pathSet at
                        // file level.
                        if (!installPaths.Contains(p)) installPaths.Add(p);
                    }
                }
            }
            //主动去注册表查看并主动增加边角路径
            try
            {
                // If the key is absent, OpenSubKey returns null and GetValue throws; the empty
                // catch absorbs that and the list stays as it was.
                RegistryKey regOfficeAppPath64Bit = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe");
                string strAppPath64bit = regOfficeAppPath64Bit.GetValue(@"Path") as string;
                if (!string.IsNullOrEmpty(strAppPath64bit) && Directory.Exists(strAppPath64bit)) installPaths.Add(strAppPath64bit);
            }
            catch
            {
                
            }

            try
            {
                // Same lookup under the current user's hive.
                RegistryKey regOfficeAppPath32Bit = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe");
                string strAppPath32bit = regOfficeAppPath32Bit.GetValue(@"Path") as string;
                if (!string.IsNullOrEmpty(strAppPath32bit) && Directory.Exists(strAppPath32bit)) installPaths.Add(strAppPath32bit);
            }
            catch
            {
                
            }
            return installPaths;
        }
        /// <summary>
        /// 判断可执行程序的位数， 32位或者64位
        /// </summary>
        /// <param name="pFilePath">可执行程序的全路径</param>
        /// <returns>0=失败  0x10b=32位  0x20b=64位  其他=非法</returns>
        public static ushort GetPEArchitecture(string pFilePath)
        {
            ushort architecture = 0;
            try
            {
                using (FileStream fStream = new FileStream(pFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader bReader = new BinaryReader(fStream))
                    {
                        if (bReader.ReadUInt16() == 23117) //check the MZ signature  
                        {
                            // After the 2-byte signature the stream sits at offset 2. Seeking 0x3A
                            // forward lands on 0x3C, where the offset of the NT header is stored.
                            fStream.Seek(0x3A, SeekOrigin.Current); //seek to e_lfanew.  
                            fStream.Seek(bReader.ReadUInt32(), SeekOrigin.Begin); //seek to the start of the NT header.  
                            if (bReader.ReadUInt32() == 17744) //check the PE\0\0 signature.  
                            {
                                // The 20 bytes skipped are the COFF file header. The next ushort
                                // is the optional-header magic: 0x10b for 32-bit, 0x20b for
                                // 64-bit.
                                fStream.Seek(20, SeekOrigin.Current); //seek past the file header,  
                                architecture = bReader.ReadUInt16(); //read the magic number of the optional header.  
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
            // Stays 0 if the file can't be opened, is too short, or either signature doesn't
            // match.
            return architecture;
        }


        /// <summary>
        /// 判断wps最高版本
        /// </summary>
        /// <returns></returns>
        public static FileVersionInfo WpsVersionInstalled()
        {
            // Reads InstallRoot from the opened key and searches it recursively for wps.exe,
            // returning the version info of the first match. It returns null if the key or value
            // is missing, nothing is found, or anything throws.
            try
            {
                //检查注册表中wps 6.0版本的安装目录
                RegistryKey regWPSAppPath = Registry.CurrentUser.OpenSubKey(@"Software\Kingsoft\Office\6.0\Common", false);
                if (regWPSAppPath != null)
                {
                    object obj = regWPSAppPath.GetValue("InstallRoot");
                    if (obj != null)
                    {
                        string strAppPath64bit = obj.ToString();
                        var strAppPath = Directory.GetFiles(strAppPath64bit, "wps.exe", SearchOption.AllDirectories).FirstOrDefault();
                        if (strAppPath != null)
                        {
                            return FileVersionInfo.GetVersionInfo(strAppPath);
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
            return null;
        }
    }
}
