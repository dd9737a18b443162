/*
 * Opens Windows Explorer on a given file or folder with that item selected. Folders go through an
 * explorer.exe command line. Files go through shell32 calls that build an item ID list from the
 * path, open its folder, and free the list afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace PririVio.ConsoleExportDocument.Common
{
  public class ExplorerFileExtensions
    {
        #region 外部调用

        /// <summary>
        /// 定位到文件
        /// </summary>
        /// <param name="filePath">文件或文件夹的绝对路径</param>
        public static void ExplorerFile(string filePath)
        {
            // A path that is neither an existing file nor an existing folder is ignored without
            // any error.
            if (!File.Exists(filePath) && !Directory.Exists(filePath))
            {
                return;
            }
            if (Directory.Exists(filePath))
            {
                Process.Start("explorer.exe", "/select,\"" + filePath + "\"");
            }
            else
            {
                IntPtr bIDL = ILCreateFromPathW(filePath);
                if (bIDL != IntPtr.Zero)
                {
                    try
                    {
                        // With zero child items, the call opens the folder that holds the single
                        // item in the list and selects it. A failing HRESULT is raised as an
                        // exception, and the finally block still frees the list.
                        Marshal.ThrowExceptionForHR(SHOpenFolderAndSelectItems(bIDL, 0, IntPtr.Zero, 0));
                    }
                    finally
                    {
                        ILFree(bIDL);
                    }
                }
            }
        }
        #endregion

        #region 外部 API

        [DllImport("shell32.dll", ExactSpelling = true)]
        private static extern void ILFree(IntPtr pidlList);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern IntPtr ILCreateFromPathW(string pszPath);

        [DllImport("shell32.dll", ExactSpelling = true)]
        private static extern int SHOpenFolderAndSelectItems(IntPtr pidlList, uint cild, IntPtr children, uint dwFlags);

        #endregion
    }
}
