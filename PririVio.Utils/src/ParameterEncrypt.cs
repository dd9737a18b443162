using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using PririVio.SeqNlog;

namespace PririVio.Utils
{
    public class ParameterEncrypt
    {
        /// <summary>
        /// 加密 key
        /// </summary>
        public const string Key = "PLACEHOLDER_KEY";

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="source">加密参数</param>
        /// <returns></returns>
        public static string Encrypt(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                throw new ArgumentNullException("source is null or empty");
            }
            string _result = string.Empty;
            try
            {
                //将参数转成 byte 数组
                byte[] sourceBytes = Encoding.UTF8.GetBytes(source);
                byte[] keyBytes = Encoding.UTF8.GetBytes(Key);

                //加密后的 byte数组
                byte[] encodeBytes = new byte[sourceBytes.Length * 2];

                // The output is exactly twice the input byte count; e.g. 3 source bytes give 6
                // encoded bytes, which Base64 turns into 8 characters.
                for (int i = 0; i < sourceBytes.Length; i++)
                {
                    Random backRan = new Random();//声明 随机数
                    // ran is in 0..9, so only the first ten key bytes are ever used and the key
                    // must encode to at least ten bytes, otherwise the index exception is caught
                    // and logged.
                    int ran = backRan.Next(0, 10);//给 key 数组随机插入数据
                    // The byte cast wraps: source byte 255 becomes 0, and Decrypt's 0 - 1 wraps
                    // back to 255.
                    encodeBytes[i * 2] = (byte)(sourceBytes[i] + 1);//源数组 + 1
                    encodeBytes[i * 2 + 1] = (byte)(keyBytes[ran] + 2);//key 数组+ 2 随机插入
                }

                // The second UrlEncode encodes the percent signs of the first, e.g. a Base64 '+'
                // becomes %2b and then %252b.
                _result = Convert.ToBase64String(encodeBytes);

                //URL 转码，编码方式 UTF-8
                _result = HttpUtility.UrlEncode(HttpUtility.UrlEncode(_result, Encoding.UTF8), Encoding.UTF8);

            }
            catch (Exception ex)
            {
                // Any failure leaves _result empty, so callers get "" rather than an exception.
                Logger.Default.Error("Parameter encrypt exception, message:" + ex.Message);
            }
            return _result;
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="value">待解密的参数</param>
        /// <returns></returns>
        public static string Decrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value is null or empty");
            }
            string result = "";
            try
            {

                // No URL decoding is done here, so value has to be plain Base64 when it arrives.
                byte[] originalBytes = Convert.FromBase64String(value);
                // One slot per pair; with an odd decoded length the last unpaired byte has no
                // slot, and the resulting exception ends in the catch.
                byte[] bytes = new byte[originalBytes.Length / 2];

                int index = 0;
                // (i + 1) % 2 != 0 holds for even i, so indices 0, 2, 4… are kept; e.g. the pair
                // [66, k] for 'A' gives 66 - 1 = 65.
                for (int i = 0; i < originalBytes.Length; i++)
                {
                    //因为截取的时候以 index + 1 为截取开始l.l.故从下表1 开始，每解密一次  i + 2
                    if ((i + 1) % 2 != 0)
                    {
                        bytes[index] = (byte)(originalBytes[i] - 1);//被偶数位置-1 即得到原始数组
                        index++;
                    }
                }

                result = Encoding.UTF8.GetString(bytes);// UTF-8 ==> 源字符

            }
            catch (Exception ex)
            {
                // A logged failure returns the empty result.
                Logger.Default.Error("Parameter decrypt exception, message:" + ex.Message);
            }

            return result;
        }







/// <summary>
///  AES加密算法
/// </summary>
/// <param name="input"></param>
/// <returns></returns>
public static string EncryptByAES(string input)
{
    // Null, empty or whitespace-only input is returned unchanged rather than encrypted.
    if (string.IsNullOrWhiteSpace(input))
        return input;

    using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
    {
        // ECB encrypts each 16-byte block independently, so the IV set below does not affect the
        // output and equal inputs give equal ciphertext.
        rijndaelManaged.Mode = CipherMode.ECB;
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        rijndaelManaged.FeedbackSize = 128;
        // AES accepts only 16, 24 or 32 key bytes; the same string is reused for the IV.
        rijndaelManaged.Key = Encoding.UTF8.GetBytes("AES_KEY_16_BYTES");
        rijndaelManaged.IV = Encoding.UTF8.GetBytes("AES_KEY_16_BYTES");
        var encryptor = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);
        using (var msEncrypt = new MemoryStream())
        {
            // Disposing the writer flushes it and closes the CryptoStream, which writes the final
            // PKCS7-padded block, so the bytes are read only after this block ends.
            using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
            using (var swEncrypt = new StreamWriter(csEncrypt))
            {
                // StreamWriter encodes the text as UTF-8 before it is encrypted.
                swEncrypt.Write(input);
            }

            // ToArray still works on the closed MemoryStream; despite its name this array holds
            // the ciphertext.
            var decryptedContent = msEncrypt.ToArray();

            return Convert.ToBase64String(decryptedContent);
        }
    }
}
    }

}
