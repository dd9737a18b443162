using System;
using System.IO;

namespace PririVio.Utils
{
    public static class Tools
    {
        /// <summary>
        /// 目录是否可读（能列出其中的内容）
        /// </summary>
        public static bool DirectIsCanRead(string path)
        {
            try
            {
                Directory.GetFileSystemEntries(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 磁盘（盘符，如 "C"）剩余空间，字节；找不到该盘时为 0
        /// </summary>
        public static long GetHardDiskFreeSpace(string diskName)
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady && drive.Name.StartsWith(diskName + ":", StringComparison.OrdinalIgnoreCase))
                {
                    return drive.AvailableFreeSpace;
                }
            }
            return 0;
        }
    }
}
