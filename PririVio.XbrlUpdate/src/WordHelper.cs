/*
 * Finds installed copies of winword.exe and describes each by path, file version and bitness.
 * GetAllInstalledWord gathers candidate folders from Windows Installer products whose name
 * contains Office and from the App Paths registry entries, scans each folder for winword.exe and
 * skips paths already seen. Only when that finds nothing does it probe the Program Files folders
 * of every fixed and removable drive combined with default Office folder names. Bitness comes from
 * GetPEArchitecture, which reads the optional-header magic, and WordExeInfo turns magic and major
 * version into display text. WpsVersionInstalled is a separate lookup for wps.exe under a
 * registry-given root.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using PririVio.SeqNlog;

namespace PririVio.XbrlUpdate
{
    public class WordExeInfo
    {
        public string FullPath { get; set; }
        /// <summary>
        /// Optional-header magic as read by GetPEArchitecture; 0 when the file could not be read or
        /// was not a PE image.
        /// </summary>
        public ushort PE { get; set; }

        /// <summary>
        /// Maps the magic to bitness: 0x10b gives false, 0x20b gives true, and any other value,
        /// including 0, gives null.
        /// </summary>
        public bool? Is64bit
        {
            get
            {
                const ushort IMAGE_NT_OPTIONAL_HDR32_MAGIC = 0x10b;
                const ushort IMAGE_NT_OPTIONAL_HDR64_MAGIC = 0x20b;
                if (PE == IMAGE_NT_OPTIONAL_HDR32_MAGIC)
                {
                    return false;
                }
                else if (PE == IMAGE_NT_OPTIONAL_HDR64_MAGIC)
                {
                    return true;
                }

                return null;
            }
        }

        public System.Diagnostics.FileVersionInfo Version { get; set; }

        /// <summary>
        /// Null without version info; e.g. a 64-bit file with major part 16 yields 2016 / 2019 /
        /// 365 followed by its FileVersion in parentheses and 64位. With unknown bitness the name
        /// part is empty and the text ends in a space.
        /// </summary>
        public string VersionStr
        {
            get
            {
                if (Version != null)
                {
                    string name = null;
                    if ((Is64bit ?? false) == true)
                    {
                        name = "64位";
                    }
                    else if (Is64bit == false)
                    {
                        name = "32位";
                    }
                    string officeVer;
                    // Major parts absent from the map, such as 13 or anything below 11, become 未知.
                    if (!VerMap.TryGetValue(Version.FileMajorPart, out officeVer))
                    {
                        officeVer = "未知";
                    }
                    return $"{officeVer} ({Version.FileVersion}) {name}";
                }

                return null;
            }
        }

        static WordExeInfo()
        {
            VerMap = new Dictionary<int, string>();
            VerMap[11] = "2003";
            VerMap[12] = "2007";
            VerMap[14] = "2010";
            VerMap[15] = "2013";
            VerMap[16] = "2016 / 2019 / 365";
        }

        private static Dictionary<int, string> VerMap;
    }

    public class WordHelper
    {
        /// <summary>
        /// Folder names relative to a Program Files folder, used only by the drive fallback; the
        /// root\ layouts are tried before the plain ones, highest number first within each.
        /// </summary>
        private static List<string> DefaultOfficeFolders = new List<string>()
        {
            @"Microsoft Office\root\Office16",
            @"Microsoft Office\root\Office15",
            @"Microsoft Office\root\Office14",

            @"Microsoft Office\Office16",
            @"Microsoft Office\Office15",
            @"Microsoft Office\Office14"
        };

        /// <summary>
        /// Directory names placed right after the drive letter in fallback paths.
        /// </summary>
        private static List<string> DiskProgramFileFolders = new List<string>()
        {
            "Program Files",
            "Program Files (x86)"
        };

        private static List<string> ProgramFileFolders = new List<string>()
        {
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)
        };

        /// <summary>
        /// Returns the value through valueBuf and overwrites len, so the caller resets len before
        /// each call.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern int MsiGetProductInfo(string product, string property,
            [Out] StringBuilder valueBuf, ref int len);

        /// <summary>
        /// Writes the product code at the given index into the buffer and returns 0 while products
        /// remain.
        /// </summary>
        [DllImport("msi.dll", SetLastError = true)]
        private static extern int MsiEnumProducts(int iProductIndex, StringBuilder lpProductBuf);

        /// <summary>
        /// 得到所有与Word相关的版本
        /// </summary>
        public static List<WordExeInfo> GetAllInstalledWord()
        {
            var infos = new List<WordExeInfo>();
            var officeDirs = GetAllInstalledOfficeDirs();
            var hashExeFilePath = new HashSet<string>();

            foreach (var now in officeDirs)
            {
                // Folders from MSI InstallLocation are not checked for existence earlier, so
                // missing ones are logged and skipped here.
                if (!Directory.Exists(now))
                {
                    SeqNlog.Logger.Default.Info($"文件夹不存在 [{now}]");
                    continue;
                }
                var exeFiles = Directory.GetFiles(now, "winword.exe", SearchOption.TopDirectoryOnly);
                if (exeFiles.Length == 0)
                {
                    SeqNlog.Logger.Default.Info($"未能从文件夹[{now}]中找到winword.exe文件");
                    continue;
                }
                foreach (var inject in exeFiles)
                {
                    // HashSet.Add returns false for a path already added, so the same exe reached
                    // through two sources is listed once; the comparison is ordinal and
                    // case-sensitive.
                    if (!hashExeFilePath.Add(inject))
                    {
                        continue;
                    }

                    var info = new WordExeInfo()
                    {
                        FullPath = inject,
                        Version = FileVersionInfo.GetVersionInfo(inject),
                        PE = GetPEArchitecture(inject)
                    };
                    infos.Add(info);
                    SeqNlog.Logger.Default.Info($"找到winword.exe文件:Path=[{info.FullPath}],Version=[{info.VersionStr}],Is64Bit=[{info.Is64bit}]");
                }
            }

            // The drive scan runs only when no folder source produced a match.
            if (infos.Count == 0)
            {
                PririVio.SeqNlog.Logger.Default.Info("尝试从默认文件夹中查找winword.exe文件");
                var deviceIds = GetRemovableDevice();

                foreach (var driverId in deviceIds)
                {
                    foreach (var driverfolder in DiskProgramFileFolders)
                    {
                        foreach (var folder in DefaultOfficeFolders)
                        {
                            // DeviceID is a bare drive such as C:, so a backslash is added, since
                            // Path.Combine would otherwise build a drive-relative C:Program Files
                            // path. E.g. C:, Program Files and Microsoft Office\root\Office16 give
                            // C:\Program Files\Microsoft Office\root\Office16\winword.exe.
                            string filePath = Path.Combine(driverId + @"\", driverfolder, folder, "winword.exe");

                            if (File.Exists(filePath))
                            {
                                if (!hashExeFilePath.Add(filePath))
                                {
                                    continue;
                                }
                                var info = new WordExeInfo()
                                {
                                    FullPath = filePath,
                                    Version = FileVersionInfo.GetVersionInfo(filePath),
                                    PE = GetPEArchitecture(filePath)
                                };
                                infos.Add(info);
                                SeqNlog.Logger.Default.Info($"找到winword.exe文件:Path=[{info.FullPath}],Version=[{info.VersionStr}],Is64Bit=[{info.Is64bit}]");
                            }
                            else
                            {
                                SeqNlog.Logger.Default.Info("未能从默认路径[{0}]找到winword.exe文件", Path.Combine(driverfolder, folder));
                            }
                        }
                    }
                }
            }

            return infos;
        }

        private static List<string> GetAllInstalledOfficeDirs()
        {
            // A product code is a 38-character braced GUID, so 39 characters leaves room for the
            // terminating null.
            var builder = new StringBuilder(39);
            // Post-increment in the loop condition starts enumeration at index 0; the loop stops
            // at the first non-zero return, which covers both the end of the list and any error.
            var productIndex = 0;

            var officeFolders = new List<string>();

            // 安装包安装的Office
            while (MsiEnumProducts(productIndex++, builder) == 0)
            {
                // length is reset before each call because MsiGetProductInfo overwrites it with
                // the length of the returned value.
                var length = 512;
                var nameBuilder = new StringBuilder(length);
                MsiGetProductInfo(builder.ToString(), "ProductName", nameBuilder, ref length);
                // Case-sensitive substring test on the product name; products without Office in it
                // are skipped.
                if (!nameBuilder.ToString().Contains("Office")) continue;

                length = 1024;
                var installBuilder = new StringBuilder(length);
                MsiGetProductInfo(builder.ToString(), "InstallLocation", installBuilder, ref length);
                // Products with no recorded InstallLocation leave the buffer empty and are
                // skipped.
                if (installBuilder.Length <= 0) continue;

                string path = installBuilder.ToString();
                // Deduplicates MSI folders only; the App Paths folders added below are not checked
                // against this list, and any repeat is filtered later by exe path in
                // GetAllInstalledWord.
                if (!officeFolders.Contains(path))
                {
                    officeFolders.Add(path);
                    SeqNlog.Logger.Default.Info($"MsiGetProductInfo: [{path}]");
                }
            }

            try
            {
                // The App Paths Path value names the folder containing winword.exe; unlike MSI
                // folders, it is added only if the directory exists.
                RegistryKey localMachine = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe");
                if (localMachine != null)
                {
                    var path = localMachine.GetValue("Path") as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        PririVio.SeqNlog.Logger.Default.Info($"从注册表位置[{localMachine}]取得Word文件夹位置[{path}]");
                        if (Directory.Exists(path))
                        {
                            officeFolders.Add(path);
                        }
                        else
                        {
                            PririVio.SeqNlog.Logger.Default.Info($"文件夹不存在 [{path}]");
                        }
                    }
                    else
                    {
                        PririVio.SeqNlog.Logger.Default.Info($"未能从注册表位置[{localMachine}]取得Word文件夹位置");
                    }
                }
                else
                {
                    PririVio.SeqNlog.Logger.Default.Info(@"注册表位置不存在[LocalMachine\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Winword.exe]");
                }
            }
            catch (Exception ex)
            {
                // A registry error is logged, and the current-user lookup below still runs.
                SeqNlog.Logger.Default.Error(ex.Message);
            }

            try
            {
                // Same lookup in the current user's hive, which can add a second folder or repeat
                // the first.
                RegistryKey currentUser = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe");
                if (currentUser != null)
                {
                    var path = currentUser.GetValue("Path") as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        PririVio.SeqNlog.Logger.Default.Info($"从注册表位置[{currentUser}]取得Word文件夹位置[{path}]");
                        if (Directory.Exists(path))
                        {
                            officeFolders.Add(path);
                        }
                        else
                        {
                            PririVio.SeqNlog.Logger.Default.Info($"文件夹不存在 [{path}]");
                        }
                    }
                    else
                    {
                        PririVio.SeqNlog.Logger.Default.Info($"未能从注册表位置[{currentUser}]取得Word文件夹位置");
                    }
                }
                else
                {
                    PririVio.SeqNlog.Logger.Default.Info(@"注册表位置不存在[CurrentUser\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Winword.exe]");
                }
            }
            catch (Exception ex)
            {
                SeqNlog.Logger.Default.Error(ex.Message);
            }

            return officeFolders;
        }

        /// <summary>
        /// 获取指定文件的PE
        /// </summary>
        /// <param name="pFilePath">文件路径</param>
        /// <returns></returns>
        public static ushort GetPEArchitecture(string pFilePath)
        {
            // Stays 0 when the file is unreadable or either signature does not match, which
            // Is64bit maps to null.
            ushort architecture = 0;
            try
            {
                using (System.IO.FileStream fStream = new System.IO.FileStream(pFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (System.IO.BinaryReader bReader = new System.IO.BinaryReader(fStream))
                    {
                        if (bReader.ReadUInt16() == 23117) //check the MZ signature
                        {
                            // After the two-byte signature the stream is at offset 2, and 2 + 0x3A
                            // = 0x3C, where the header offset is stored.
                            fStream.Seek(0x3A, System.IO.SeekOrigin.Current); //seek to e_lfanew.
                            // ReadUInt32 is evaluated first, so the seek goes to the absolute
                            // offset just read.
                            fStream.Seek(bReader.ReadUInt32(), System.IO.SeekOrigin.Begin); //seek to the start of the NT header.
                            if (bReader.ReadUInt32() == 17744) //check the PE\0\0 signature.
                            {
                                // The file header is 20 bytes, so the next ushort is the first
                                // field of the optional header.
                                fStream.Seek(20, System.IO.SeekOrigin.Current); //seek past the file header,
                                architecture = bReader.ReadUInt16(); //read the magic number of the optional header.
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Logger.Default.Error(Ex.Message);
            }
            //if PE is neither 010Bh (PE32) nor 020Bh (PE32+) then is invalid.
            return architecture;
        }

        /// <summary>
        /// Reads InstallRoot from a fixed key under the current user and returns version info for
        /// the first wps.exe found anywhere beneath it; a missing key, value or file, or any
        /// exception, gives null.
        /// </summary>
        public static System.Diagnostics.FileVersionInfo WpsVersionInstalled()
        {
            try
            {
                var key = Registry.CurrentUser.OpenSubKey(@"Software\Kingsoft\Office\6.0\Common", false);
                if (key != null)
                {
                    var path = key.GetValue("InstallRoot");
                    if (path != null)
                    {
                        var folder = path.ToString();
                        // AllDirectories walks the whole tree; an inaccessible subfolder throws,
                        // and the method then returns null.
                        var filename = Directory.GetFiles(folder, "wps.exe", SearchOption.AllDirectories).FirstOrDefault();
                        if (filename != null)
                            return FileVersionInfo.GetVersionInfo(filename);
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// 获得所有可移动磁盘和本地磁盘的盘符
        /// </summary>
        /// <returns></returns>
        private static List<string> GetRemovableDevice()
        {
            // Despite the name, both removable and fixed drives are returned, as DeviceID strings
            // in WMI enumeration order.
            List<string> drivers = new List<string>();
            try
            {
                //创建一个查询   
                SelectQuery Query = new SelectQuery("SELECT  *  From  Win32_LogicalDisk ");
                //创建一个用来查询WMI架构信息的Object   
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(Query);
                ManagementObjectCollection lists = searcher.Get();
                foreach (ManagementObject mo in lists) //枚举获取所有逻辑磁盘的信息

                {
                    // The WMI DriveType number is compared with System.IO.DriveType enum values;
                    // other drive kinds such as network or optical are ignored.
                    switch (int.Parse(mo["DriveType"].ToString()))
                    {
                        case (int)DriveType.Removable: //可移动磁盘

                            drivers.Add(mo["DeviceID"].ToString());
                            break;

                        case (int)DriveType.Fixed: //本地磁盘

                            drivers.Add(mo["DeviceID"].ToString());
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the drives collected before the error are still returned, possibly
                // none.
                SeqNlog.Logger.Default.Error(ex.Message);
                SeqNlog.Logger.Default.Info("GetRemovableDevice未能检测到磁盘");
            }
            return drivers;
        }
    }
}
