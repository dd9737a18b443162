// Stands in for the Aliyun.OSS SDK (namespace Aliyun.OSS.Util): the helper the callers use.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Aliyun.OSS.Util
{
    public static class OssUtils
    {
        /// <summary>
        /// Base64 of the MD5 of the next partSize bytes of input (fewer at its end); the stream is
        /// left after them.
        /// </summary>
        public static string ComputeContentMd5(Stream input, long partSize)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] buffer = new byte[65536];
                long left = partSize;
                int read;
                while (left > 0 && (read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
                {
                    md5.TransformBlock(buffer, 0, read, null, 0);
                    left -= read;
                }
                md5.TransformFinalBlock(new byte[0], 0, 0);
                return Convert.ToBase64String(md5.Hash);
            }
        }
    }
}
