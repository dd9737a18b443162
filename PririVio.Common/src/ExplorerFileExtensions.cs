/*
 * Opens a Windows Explorer window with a given file or folder selected. A folder goes through
 * explorer.exe's /select switch. A file gets a shell item ID list from ILCreateFromPathW, which is
 * passed to SHOpenFolderAndSelectItems and then released with ILFree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace PririVio.Common
{
    public class ExplorerFileExtensions
    {
        /// <summary>
        /// 释放由ILCreateFromPathW创建的IDList.
        /// </summary>
        /// <param name="pidlList"></param>
        [DllImport("shell32.dll", ExactSpelling = true)]
        static extern void ILFree(IntPtr pidlList);

        /// <summary>
        /// 由文件路径生成IDList.
        /// </summary>
        /// <param name="pszPath"></param>
        /// <returns></returns>
        [DllImport("shell32.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        static extern IntPtr ILCreateFromPathW(string pszPath);

        /// <summary>
        /// 打开指定路径文件夹, 并高亮选取其下的指定文件. 
        /// </summary>
        /// <param name="pidlList">可由ILCreateFromPathW创建.</param>
        /// <param name="cild"></param>
        /// <param name="children"></param>
        /// <param name="dwFlags"></param>
        /// <returns></returns>
        [DllImport("shell32.dll", ExactSpelling = true)]
        static extern int SHOpenFolderAndSelectItems(IntPtr pidlList, uint cild, IntPtr children, uint dwFlags);

        public static void ExplorerFile(string filePath)
        {
            // A path that is neither an existing file nor an existing folder is ignored silently.
            if (!File.Exists(filePath) && !Directory.Exists(filePath)) return;
            
            // The path is quoted so spaces stay inside the /select argument.
            if (Directory.Exists(filePath))
                //containing-folder as selecting-target.
                 Process.Start("explorer.exe", "/select,\"" + filePath + "\"");
            else
            {
                // A zero result means no ID list was created, and the method then does nothing.
                IntPtr nativeFile = ILCreateFromPathW(filePath);
                if (nativeFile != IntPtr.Zero)
                {
                    try
                    {
                        // Passing zero children selects the item named by the ID list itself. A
                        // failing HRESULT is raised as an exception, and the finally block still
                        // frees the ID list.
                        Marshal.ThrowExceptionForHR(SHOpenFolderAndSelectItems(nativeFile, 0, IntPtr.Zero, 0));
                    }
                    finally
                    {
                        ILFree(nativeFile);
                    }
                }
            }
        }
    }
}
