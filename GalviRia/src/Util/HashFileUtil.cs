/*
 * Computes SHA-1, SHA-256 or MD5 digests of a file or a byte array and returns them as lowercase
 * hex text. Both HashFile overloads open a stream and ask HashData for the digest using the
 * provider classes first. When that gives null they retry with the Create factory methods, then
 * format the bytes with ByteArrayToHexString. Errors never escape: HashData returns null, and the
 * overloads return an empty string for a missing file, an unknown algorithm name or any exception.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Alphaleonis.Win32.Filesystem;

namespace GalviRia.Util
{
    public class HashFileUtil
    {
        /// <summary>
        /// Algorithm names accepted by HashData. They are compared without regard to case, so SHA1
        /// also selects SHA-1.
        /// </summary>
        public static string HashType = "sha1";
        public static string HashType256 = "sha256";
        public static string Md5Type = "md5";
        /// <summary>
        /// Creation modes for HashData: create uses the static Create factories, and new constructs
        /// the CryptoServiceProvider classes.
        /// </summary>
        public static string CreateTypeOfCreate = "create";
        public static string CreateTypeOfNew = "new";

        public static string MD5File(string fileName)
        {
            return HashFile(fileName, Md5Type);
        }

        public static string HashFile(string fileName, string algName)
        {
            FileStream fileStream = null;
            byte[] data = null;
            try
            {
                // 判断文件是否存在
                if (!Alphaleonis.Win32.Filesystem.File.Exists(fileName)) return string.Empty;

                // Sharing ReadWrite lets this open coexist with other handles that allow reading,
                // including handles open for writing.
                fileStream = Alphaleonis.Win32.Filesystem.File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // 文件名存在，则创建该文件的流对象
                // 先以new方式创建hash值，如果没有，再以create方式创建
                data = HashData(fileStream, algName, CreateTypeOfNew);
                if (data == null)
                {
                    // The retry reads from the stream's current position, so it gives the full
                    // digest only if the first call failed before reading anything.
                    data = HashData(fileStream, algName, CreateTypeOfCreate);
                }
                return ByteArrayToHexString(data);
            }
            catch (Exception e)
            {
                return string.Empty;
            }
            finally
            {
                try
                {
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                    if (data != null)
                    {
                        data = null;
                    }
                }
                catch (Exception e)
                {
                }
            }
        }

        public static string HashFile(byte[] buffer, string algName)
        {
            byte[] data = null;
            Stream memoryStream = null;
            try
            {
                // A null buffer makes the MemoryStream constructor throw, which ends in an empty
                // string.
                memoryStream = new MemoryStream(buffer);
                data = HashData(memoryStream, algName, CreateTypeOfNew);
                if (data == null)
                {
                    data = HashData(memoryStream, algName, CreateTypeOfCreate);
                }
                return ByteArrayToHexString(data);
            }
            catch (Exception e)
            {
                return string.Empty;
            }
            finally
            {
                try
                {
                    if (data != null)
                    {
                        data = null;
                    }
                    if (memoryStream != null)
                    {
                        memoryStream.Close();
                        memoryStream.Dispose();

                    }
                }
                catch (Exception e)
                {
                }
            }
        }
        /// <summary>
        /// A null or empty createType falls back to new. Any other unknown mode leaves the hash
        /// object null, and the resulting exception makes the method return null, as does a null or
        /// unknown algName.
        /// </summary>
        public static byte[] HashData(Stream stream, string algName, string createType)
        {
            // 参数不正确，设置为使用"new"方式
            if (createType == null || createType.Length == 0)
            {
                createType = CreateTypeOfNew;
            }
            try
            {
                if (algName == null)
                {
                    //破获空指针
                    throw new ArgumentNullException("algName 不能为 null");
                }
                if (string.Compare(algName, HashType, true) == 0)
                {
                    // 创建SHA1 hash对象
                    SHA1 sha1 = null;
                    if (createType.Equals(CreateTypeOfCreate))
                    {
                        sha1 = SHA1.Create();
                    }
                    else if (createType.Equals(CreateTypeOfNew))
                    {
                        sha1 = new SHA1CryptoServiceProvider();
                    }
                    return sha1.ComputeHash(stream);
                }
                else if (string.Compare(algName, HashType256, true) == 0)
                {
                    // 创建SHA256 hash对象
                    SHA256 sha256 = null;
                    if (createType.Equals(CreateTypeOfCreate))
                    {
                        sha256 = SHA256.Create();
                    }
                    else if (createType.Equals(CreateTypeOfNew))
                    {
                        sha256 = new SHA256CryptoServiceProvider();
                    }
                    return sha256.ComputeHash(stream);
                }
                else if (string.Compare(algName, Md5Type, true) == 0)
                {
                    // 创建md5 hash对象
                    MD5 md5 = null;
                    if (createType.Equals(CreateTypeOfCreate))
                    {
                        md5 = MD5.Create();
                    }
                    else if (createType.Equals(CreateTypeOfNew))
                    {
                        md5 = new MD5CryptoServiceProvider();
                    }
                    return md5.ComputeHash(stream);
                }
                else
                {
                    throw new Exception("algName 只能使用 sha1 、sha256 或 md5");
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }
        /// <summary>
        /// Writes two lowercase hex digits per byte, so { 0x0A, 0xFF } becomes 0aff. A SHA-1 digest
        /// gives 40 characters, SHA-256 gives 64 and MD5 gives 32; a null array gives an empty
        /// string.
        /// </summary>
        public static string ByteArrayToHexString(byte[] buf)
        {
            StringBuilder returnStr = new StringBuilder();
            if (buf != null)
            {
                for (int i = 0; i < buf.Length; i++)
                {
                    returnStr.Append(buf[i].ToString("x2"));
                }
            }
            return returnStr.ToString();
        }

    }
}
