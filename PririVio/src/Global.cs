using System;
using System.Diagnostics;
using System.IO;

namespace PririVio
{
    public static class Global
    {
        /// <summary>
        /// 本地版本：程序目录下 GalviRia.exe 的文件版本
        /// </summary>
        public static string LocalVersion => FileVersionInfo.GetVersionInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalviRia.exe")).FileVersion;
    }
}
