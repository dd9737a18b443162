/*
 * Converts strings to and from a Base64 text form of their GZip-compressed UTF-8 bytes. Either
 * direction returns an empty string instead of throwing when it fails.
 */
using PririVio.SeqNlog;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GalviRia.Util
{
    /// <summary>
    /// 文件压缩相关的操作类
    /// </summary>
	class ZipUtil
	{
        /// <summary>
        /// 压缩
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Zip(string value)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                byte[] buffer;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (GZipStream gs = new GZipStream(ms, CompressionMode.Compress))
                    {
                        gs.Write(bytes, 0, bytes.Length);
                        gs.Flush();
                    }
                    // ToArray runs after the GZipStream is disposed, because the final compressed
                    // block and trailer are written only on close.
                    buffer = ms.ToArray();
                }

                return Convert.ToBase64String(buffer);
            }
            catch (Exception ex)
            {

                Logger.Default.Error("解压同步配置文件失败:", ex);

            }
            // This line is reached only after a logged failure, such as a null value failing in
            // GetBytes.
            return "";

        }
        /// <summary>
        /// 解压
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string  UnZip(string value)
        {
            try
            {
                // Input that is not valid Base64 or not GZip data throws here or in CopyTo, and
                // the method returns an empty string.
                byte[] bytes = Convert.FromBase64String(value);
                byte[] buffer;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (MemoryStream input = new MemoryStream(bytes))
                    {
                        using (GZipStream gs = new GZipStream(input, CompressionMode.Decompress))
                        {
                            gs.CopyTo(ms);
                            // ToArray is called after CopyTo has drained the whole decompressed
                            // stream into ms.
                            buffer = ms.ToArray();
                        }
                    }
                }
                return Encoding.UTF8.GetString(buffer);
            }
            catch (Exception ex)
            {
                Logger.Default.Error("压缩件失败:", ex);
            }
            return "";
        }
	}
}
