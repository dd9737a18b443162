/*
 * Two file hashing helpers. GetMD5HashFromFileStream returns lowercase hex MD5 and reads with
 * FileShare.ReadWrite so files that are open elsewhere can still be hashed. It logs its start and
 * any error, and on failure returns what was built, which is empty if opening or hashing failed.
 * GetFileHashCode uses the default HashAlgorithm, returns BitConverter's uppercase,
 * hyphen-separated form such as "0A-1B-…", and lets exceptions reach the caller.
 */
using PririVio.SeqNlog;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GalviRia.Util
{
    class Md5Util
    {
        /// <summary>
        /// 获取文件的MD5码
        /// </summary>
        /// <param name="fileName">文件绝对路径</param>
        /// <returns></returns>
        public static string GetMD5HashFromFileStream(string fileName)
        {
            var md5Str = new StringBuilder();
            try
            {
                Logger.Default.Info($"{fileName}获取文件的MD5码  开始：{DateTime.Now}");
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    MD5 md5 = new MD5CryptoServiceProvider();
                    byte[] retVal = md5.ComputeHash(fileStream);
                    for (int i = 0; i < retVal.Length; i++)
                    {
                        md5Str.Append(retVal[i].ToString("x2"));
                    }
                }

                String result = md5Str.ToString();
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(fileName + "出现异常，" + ex.Message);
                if (ex.Message.Contains("正由另一进程使用，因此该进程无法访问此文件。"))
                {
                    ///这个G盘出现的问题，提示要重新设置
                }
                Logger.Default.Error(ex.Message, ex);
                return md5Str.ToString();
            }
        }
        public static string GetFileHashCode(String filePath)
        {
            using (var hashFun = HashAlgorithm.Create())
            {
                using (var file = File.OpenRead(filePath))
                {
                    var hash = hashFun.ComputeHash(file);
                    return BitConverter.ToString(hash);
                }
            }
        }
    }
}
