/*
 * Stores one configuration string, a JSON object, under the Config key of the System section of an
 * INI file through the kernel32 profile-string calls. GetConifg and SetConifg act only when the
 * file already exists. Reads fall back to a built-in JSON default when nothing is found, and
 * writes first strip line breaks and tabs so the value fits on one line. ReadValue and WriteValue
 * make the same calls with a selectable section and key and no file check.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace PririVio.Utils
{
    /// <summary>
    /// 系统参数配置文件辅助类
    /// </summary>
    public static class SysConfig
    {
        /// <summary>
        /// 获取配置数据
        /// </summary>
        /// <param name="lpApplicationName">区域名称，如：System</param>
        /// <param name="lpKeyName">获取的键名，如：Name</param>
        /// <param name="lpDefault">当获取的键值为空时，返回的默认值</param>
        /// <param name="lpReturnedString">接收区域中键名数据返回的字符串</param>
        /// <param name="nSize">配置键值的长度缓冲区域</param>
        /// <param name="lpFileName">指向欲获取的Ini文件名</param>
        /// <returns>0：失败，非0：成功</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// 写入配置数据
        /// </summary>
        /// <param name="lpApplicationName">区域名称</param>
        /// <param name="lpKeyName">要修改的键名</param>
        /// <param name="lpString">修改后的新键值,如果该参数值为null则删除指定的键</param>
        /// <param name="lpFileName">指向欲获取的Ini文件名</param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpString, string lpFileName);

        /// <summary>
        /// 获取配置文件中的配置数据
        /// </summary>
        /// <param name="fileName">配置文件路径，如：框架主配置文件</param>
        /// <returns>json字符串，获取失败时返回默认配置</returns>
        public static string GetConifg(string fileName)
        {
            // The call copies at most Capacity - 1 characters, so a stored config longer than 2047
            // characters comes back truncated.
            StringBuilder szRet = new StringBuilder(2048);
            // A missing file skips the read, leaving the buffer empty so the default is returned.
            if (File.Exists(fileName))
            {
                try
                {
                    // The default "" means a missing section or key also leaves the buffer empty;
                    // the bool result is ignored.
                    GetPrivateProfileString("System", "Config", "", szRet, szRet.Capacity, fileName);
                }
                catch
                {
                }
            }
            // An empty buffer, from any cause, returns the built-in JSON default.
            if (szRet.ToString().Equals(""))
                return "{\"kefuqq\":\"1000000000\",\"storepath\":\"/rdcustom\",\"serverlist\":\"203.0.113.10:9001,203.0.113.10:9002\",\"downurl\":\"http://203.0.113.20/download_update.jsp\",\"localversion\":\"1.1.5.9\",\"autostart\":\"false\",\"sysversion\":\"1.1.5.9\"}";
            else
                return szRet.ToString();
        }

        /// <summary>
        /// 写配置文件
        /// </summary>
        /// <param name="fileName">配置文件路径（包含文件名）</param>
        /// <param name="content">配置数据</param>
        /// <returns></returns>
        public static bool SetConifg(string fileName, string content)
        {
            // Writes only into an existing file, since WritePrivateProfileString would otherwise
            // create it.
            if (File.Exists(fileName))
            {
                try
                {
                    // A profile value ends at the first line break, so pretty-printed JSON is
                    // flattened to one line. A null content throws in Replace and returns false;
                    // otherwise true only means nothing threw.
                    WritePrivateProfileString("System", "Config", content.Replace("\n", "").Replace("\t", "").Replace("\r", ""), fileName);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// 读INI某节中的某个键值
        /// </summary>
        /// <param name="inipath"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string ReadValue(string inipath, string section = "System", string key = "Config")
        {
            StringBuilder temp = new StringBuilder(2000);
            // A missing file, section or key gives the empty string.
            GetPrivateProfileString(section, key, "", temp, 2000, inipath);
            return temp.ToString();
        }

        /// <summary>
        /// 写INI某节中的某个键值
        /// </summary>
        /// <param name="inipath"></param>
        /// <param name="value"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        public static void WriteValue(string inipath, string value, string section = "System", string key = "Config")
        {
            // "\r\n" is removed before lone "\n"; a lone "\r" is kept here, unlike in SetConifg. A
            // null value throws, as nothing is caught.
            value = value.Replace("\r\n", "").Replace("\n", "").Replace("\t", "");
            WritePrivateProfileString(section, key, value, inipath);
        }

        [System.Obsolete("暂时没在使用。")]
        public static readonly string DefaultDownURL = "http://203.0.113.20/download_update.jsp";
        /// <summary>
        /// Null, so readers have to check it before use.
        /// </summary>
        public static readonly string DefaultServerList = null;
        /// <summary>
        /// 二郎神地址
        /// </summary>
        public static readonly string ErlangShenUrl = "http://docs.service.example/cloud";
    }
}
