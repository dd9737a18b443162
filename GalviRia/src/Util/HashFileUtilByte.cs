/*
 * Computes a file's MD5 as lowercase hex by reading it in 1 MiB chunks. Each chunk goes into one
 * running MD5 transform, and the cancellation token is checked before each read. An empty file
 * returns "0" instead of a digest. Any exception, including cancellation, is logged and also
 * returns "0", so callers cannot tell a failure from an empty file.
 */
using PririVio.SeqNlog;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GalviRia.Util
{
    /// <summary>
    /// 基于byte来计算文件MD5
    /// </summary>
    class HashFileUtilByte
    {
        /// <summary>
        /// 计算文件的MD5值
        /// </summary>
        /// <param name="filepath">文件绝对路径</param>
        /// <returns></returns>
        internal static string GetFileMD5(string filepath, CancellationToken token)
        {
            try
            {
                // Every chunk except the last is a full block. For a 2.5 MiB file the reads are 1
                // MiB, 1 MiB and then 0.5 MiB.
                int block = 1024 * 1024; // this value can be optimized and should be >= 1
                byte[] data = new byte[block];

                var md5 = new MD5CryptoServiceProvider();
                md5.Initialize();

                long offset = 0;
                // FileShare.ReadWrite lets the hash be computed while another process still has
                // the file open for writing.
                using(FileStream fsRead = Alphaleonis.Win32.Filesystem.File.Open(filepath,
                                                FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    //如果文件为空，那么返回
                    if (fsRead.Length.Equals(0))
                    {
                        return "0";
                    }

                    while (offset < fsRead.Length)
                    {
                        // Throws OperationCanceledException, which the catch below turns into "0".
                        token.ThrowIfCancellationRequested();

                        long readLen = (long)block;
                        if (offset + readLen > fsRead.Length)
                            readLen = fsRead.Length - offset;

                        fsRead.Read(data, 0, Convert.ToInt32(readLen));

                        // Only the chunk that reaches the end of the file goes through
                        // TransformFinalBlock, and that call is what makes md5.Hash available.
                        if(offset + readLen < fsRead.Length) // not last block
                            md5.TransformBlock(data, 0, Convert.ToInt32(readLen), data, 0);
                        else
                            md5.TransformFinalBlock(data, 0, Convert.ToInt32(readLen));
                        // Advances by a full block even after a short last chunk, so offset passes
                        // the length. In the 2.5 MiB example it goes 0, 1, 2, 3 MiB, and 3 MiB ≥
                        // 2.5 MiB ends the loop and passes the EOF check.
                        offset += block;
                    }

                    if (offset >= fsRead.Length) // EOF
                    {
                        byte[] result = md5.Hash;
                        md5.Clear();

                        // MD5 gives 16 bytes, which become 32 hex characters.
                        StringBuilder sb = new StringBuilder(32);
                        for (int i = 0; i < result.Length; i++)
                            sb.Append(result[i].ToString("x2"));
                        return sb.ToString();
                    }

                    fsRead.Close();
                }

                return "0";
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return "0";//出现异常的时候，重新设置为0
            }
        }
    }
}
