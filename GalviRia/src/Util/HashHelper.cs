/*
 * Computes a file's SHA-1 as 40 lowercase hex characters. A missing file gives an empty string,
 * but errors while opening or reading are not caught and reach the caller.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GalviRia.Util
{
    /// <summary>
    /// Hash计算
    /// </summary>
    class HashHelper
    {
        /// <summary>
        /// 计算文件的Sha1值
        /// </summary>
        /// <param name="fileName">文件绝对路径</param>
        /// <returns>返回一个40位的字符串</returns>
        public static string ComputeSHA1(string fileName)
        {
            string hashSHA1 = String.Empty;
            if (Alphaleonis.Win32.Filesystem.File.Exists(fileName))
            {
                //创建一个哈希算法对象
                using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    System.Security.Cryptography.SHA1 hashAlgorithm = System.Security.Cryptography.SHA1.Create();
                    // ComputeHash reads the stream from its current position to the end, so the
                    // whole file is hashed in one call.
                    byte[] hashBytes = hashAlgorithm.ComputeHash(file);

                    //释放资源
                    hashAlgorithm.Clear();

                    //将得到的字符串使用十六进制类型格式。格式后的字符是小写的字母，如果使用大写（X）则格式后的字符是大写字符 
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < hashBytes.Length; i++)
                    {
                        // "x2" pads each byte to two digits, so 0x0A becomes "0a" and the result
                        // always has a fixed length.
                        sb.Append(hashBytes[i].ToString("x2"));
                    }
                    hashSHA1 = sb.ToString();
                }
            }

            return hashSHA1;
        }
    }
}
