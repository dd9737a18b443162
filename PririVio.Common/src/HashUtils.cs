using System;
using System.Linq;
using System.Text;

namespace PririVio.Common
{
    public  class HashUtils
    {
        /// <summary>
        /// 获取字符串的MD5值，默认使用UTF-8格式处理文件
        /// </summary>
        /// <param name="str"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string GetStrMd5(string str, Encoding encoding = null)
        {
            // With no encoding given, UTF-8 is used. A different encoding changes the hash of
            // non-ASCII text. A null str throws.
            if (encoding == null)
                encoding = Encoding.UTF8;

            byte[] buffer = encoding.GetBytes(str);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            //得到一个加密数据流，在其中的任何东西都会被md5 hash 函数处理
            byte[] output = md5.ComputeHash(buffer);

            //md5 supported only at 32 characters
            //the "x2" means hexadecimal string;
            //If a string is not hexadecimal string,it is same to the ToString()
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < output.Length; ++i)
            {
                sBuilder.Append(output[i].ToString("x2"));
            }

            // 16 hash bytes at 2 hex digits each give 32 characters, uppercased. Compare results
            // against uppercase values.
            string md5Str = sBuilder.ToString().ToUpper();
            return md5Str;
        }
    }
}
