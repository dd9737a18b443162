/*
 * Extension methods that read files or text from a Windows Forms drag-and-drop data object, plus
 * an image check that reports a file's pixel size and Base64 content. Both drop readers catch all
 * exceptions and report success through their Boolean result, leaving the out value null on
 * failure. CheckIsImage tries GDI+ decoding first and falls back to the LibwebpSharp decoder only
 * for files ending in .webp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Alphaleonis.Win32.Filesystem;
using LibwebpSharp;
using PririVio.Utils;

namespace GalviRia.Util
{
    public static class DropHelper
    {
        #region 拖拽文件到控件，获取拖拽的文件
        /// <summary>
        /// 拖拽文件到控件，获取拖拽的文件
        /// </summary>
        /// <param name="data"></param>
        /// <param name="outFiles"></param>
        /// <returns></returns>
        public static Boolean ParaAsFiles(this IDataObject data, out List<string> outFiles)
        {
            outFiles = null;
            try
            {
                // Only paths that exist as files are kept, so dropped folders are left out. True
                // is still returned when this filtering leaves the list empty, as long as the drop
                // itself held any entries.
                Array objArray = (Array)data.GetData(DataFormats.FileDrop);
                if (objArray != null && objArray.Length > 0)
                {
                    List<string> files = objArray.OfType<string>().Where(x => Alphaleonis.Win32.Filesystem.File.Exists(x)).ToList();
                    outFiles = files;

                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        #endregion

        #region 拖拽文字到控件，获取拖拽的文字
        /// <summary>
        /// 拖拽文字到控件，获取拖拽的文字
        /// </summary>
        /// <param name="data"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static Boolean ParaAsText(this IDataObject data, out string text)
        {
            text = null;
            try
            {
                // The text goes through ToUtf8 before the check, and true is returned only when
                // the result is not empty.
                text = data.GetData(DataFormats.Text)?.ToString()?.ToUtf8();
                if (!string.IsNullOrEmpty(text))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        #endregion

        /// <summary>
        /// The out values start as zero and null. For any format GDI+ can load, width, height and
        /// base64 come from the decoded image. When that throws, a file ending in .webp, in any
        /// letter case, is read with WebPDecoder instead; every other failure returns false.
        /// </summary>
        public static bool CheckIsImage(string filePath, out int width, out int height, out string base64)
        {
            width = 0;
            height = 0;
            base64 = null;
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    Image image = Image.FromStream(fs);
                    width = image.Width;
                    height = image.Height;
                    base64 = image.ImageToBase64();
                }

                return true;
            }
            catch
            {
                try
                {
                    if (filePath.EndsWith(".webp", StringComparison.OrdinalIgnoreCase))
                    {
                        WebPDecoder webPDecoder = new WebPDecoder();
                        webPDecoder.GetInfo(filePath, out width, out height);
                        base64 = webPDecoder.DecodeRGBA(filePath).BitmapToBase64String();
                        return true;
                    }
                }
                catch { }
            }
            return false;
        }
    }
}
