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
    }
}
