using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Module.ComputerModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PririVio.SeqNlog;
using PririVio.Utils;

namespace GalviRia.Util
{
    /// <summary>
    /// 通用工具：JSON、登录记录、窗口与会话信息、时间换算等
    /// </summary>
    public class ToolUtils
    {
        private static readonly DateTime UnixStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly Random random = new Random();
        private static List<string> serverList = new List<string>();

        #region JSON
        /// <summary>
        /// 取 JSON 中某键的值（对象/数组返回其 JSON 文本），取不到返回空字符串
        /// </summary>
        public static string getJson(string json, string key)
        {
            try
            {
                JToken token = Parse(json)[key];
                if (token == null || token.Type == JTokenType.Null)
                {
                    return string.Empty;
                }
                return token.Type == JTokenType.Object || token.Type == JTokenType.Array ? token.ToString(Formatting.None) : token.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 解析为 JObject，空或无效时返回空对象
        /// </summary>
        public static JObject getJsonObj(string json)
        {
            try
            {
                return string.IsNullOrEmpty(json) ? new JObject() : Parse(json);
            }
            catch (Exception)
            {
                return new JObject();
            }
        }

        /// <summary>
        /// 解析时保留日期等字符串原样
        /// </summary>
        private static JObject Parse(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return JObject.Load(reader);
            }
        }

        public static JArray getJsonArrayObj(string json)
        {
            try
            {
                return string.IsNullOrEmpty(json) ? new JArray() : JArray.Parse(json);
            }
            catch (Exception)
            {
                return new JArray();
            }
        }

        public static Dictionary<string, object> ToDictionary(JToken token)
        {
            return token == null ? new Dictionary<string, object>() : token.ToObject<Dictionary<string, object>>();
        }

        public static string ParamEncrypt(string param)
        {
            return ParameterEncrypt.Encrypt(param);
        }

        public static string MD5Encode(string text)
        {
            return PririVio.Common.HashUtils.GetStrMd5(text ?? string.Empty).ToLower();
        }
        #endregion

        #region 配置文件路径
        public static string getSysConfigPath()
        {
            return Global.getPath(ConstOperation.config) + "\\sysconfig.ini";
        }

        /// <summary>
        /// 用户配置文件：config\userInfos\{userId}\userconfig.ini
        /// </summary>
        public static string getLoginConfigPath(string userId)
        {
            return Global.getPath(ConstOperation.config) + "\\userInfos\\" + userId + "\\" + ConstOperation.userconfig;
        }

        private static string LoginListPath()
        {
            return Global.getPath(ConstOperation.config) + "\\" + ConstOperation.loginConfig;
        }

        private static JObject ReadConfig(string path)
        {
            return File.Exists(path) ? getJsonObj(SysConfig.ReadValue(path, "System", "Config")) : new JObject();
        }

        private static void WriteConfig(string path, JObject jo)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!File.Exists(path))
            {
                using (File.Create(path)) { }
            }
            SysConfig.WriteValue(path, jo.ToString(Formatting.None), "System", "Config");
        }

        /// <summary>
        /// 登录列表配置（login.ini）中的一项
        /// </summary>
        public static string GetLoginConfig(string key)
        {
            JToken value = ReadConfig(LoginListPath())[key];
            return value == null ? string.Empty : value.ToString();
        }

        public static void SaveLoginConfig(string key, string value)
        {
            JObject jo = ReadConfig(LoginListPath());
            jo[key] = value;
            WriteConfig(LoginListPath(), jo);
        }
        #endregion

        #region 登录记录
        private static readonly string[] LoginFields = { "loginName", "password", "isRemember", "autoLogin", "isUserRemember", "autoLoginType", "firstLoginTime", "token", "userId" };

        /// <summary>
        /// login.ini：[System] Config 记最近一次登录的账号（"0"）与账号列表（"users"），[Users] 下每个账号一条记录
        /// </summary>
        private static JObject ReadRecord(string loginName)
        {
            string path = LoginListPath();
            return File.Exists(path) ? getJsonObj(SysConfig.ReadValue(path, "Users", loginName)) : new JObject();
        }

        private static void WriteRecord(string loginName, JObject record)
        {
            SysConfig.WriteValue(LoginListPath(), record.ToString(Formatting.None), "Users", loginName);
        }

        private static void UpdateRecords(string userId, string field, string value)
        {
            JArray users = ReadConfig(LoginListPath())["users"] as JArray ?? new JArray();
            foreach (string name in users.Select(u => u.ToString()))
            {
                JObject record = ReadRecord(name);
                if (userId == record["userId"]?.ToString())
                {
                    record[field] = value;
                    WriteRecord(name, record);
                }
            }
        }

        /// <summary>
        /// 读取保存的登录记录：0 账号，1 密码，2 记住密码，3 自动登录，4 记住账号，5 自动登录方式，6 首次登录时间，7 token。
        /// loginName 为空时取最近一次登录的账号；没有记录返回 null
        /// </summary>
        public static string[] getLoginInfo(string loginName)
        {
            if (string.IsNullOrEmpty(loginName))
            {
                loginName = ReadConfig(LoginListPath())["0"]?.ToString();
            }
            JObject record = string.IsNullOrEmpty(loginName) ? new JObject() : ReadRecord(loginName);
            if (record["loginName"] == null)
            {
                return null;
            }
            string[] info = LoginFields.Take(8).Select(f => record[f]?.ToString() ?? string.Empty).ToArray();
            info[1] = string.IsNullOrEmpty(info[1]) ? info[1] : ParameterEncrypt.Decrypt(info[1]);
            return info;
        }

        /// <summary>
        /// 保存登录记录，并把该账号记为最近一次登录；记住密码或自动登录时保存（加密的）密码
        /// </summary>
        public static void saveLoginInfo(string loginName, string password, string isRemember, string isUserRemember, string autoLogin, string userId, string token, string autoLoginType, string firstLoginTime)
        {
            bool remember = "true".Equals(isRemember, StringComparison.OrdinalIgnoreCase) || "true".Equals(autoLogin, StringComparison.OrdinalIgnoreCase);
            string[] values = { loginName, remember && !string.IsNullOrEmpty(password) ? ParameterEncrypt.Encrypt(password) : string.Empty, isRemember, autoLogin, isUserRemember, autoLoginType, firstLoginTime, token, userId };
            JObject record = new JObject();
            for (int i = 0; i < LoginFields.Length; i++)
            {
                record[LoginFields[i]] = values[i] ?? string.Empty;
            }
            JObject list = ReadConfig(LoginListPath());
            JArray users = list["users"] as JArray ?? new JArray();
            if (!users.Any(u => u.ToString() == loginName))
            {
                users.Add(loginName);
            }
            list["users"] = users;
            list["0"] = loginName;
            WriteConfig(LoginListPath(), list);
            WriteRecord(loginName, record);
        }

        /// <summary>
        /// 注销时取消该用户的自动登录
        /// </summary>
        public static void changeAutoLogin(string userId)
        {
            UpdateRecords(userId, "autoLogin", "false");
        }

        /// <summary>
        /// 清除该用户保存的会话（token）
        /// </summary>
        public static void clearSessionInfo(string userId)
        {
            UpdateRecords(userId, "token", string.Empty);
        }

        /// <summary>
        /// 保存窗口大小与位置（按用户）
        /// </summary>
        public static void saveWinInfo(int width, int height, int top, int left, string user)
        {
            string path = getLoginConfigPath(user);
            JObject jo = ReadConfig(path);
            jo["winInfo"] = new JObject { ["width"] = width, ["height"] = height, ["top"] = top, ["left"] = left };
            WriteConfig(path, jo);
        }
        #endregion

        #region 时间
        public static long getCurrentTimeMillis()
        {
            return DateTime2Timestamp(DateTime.Now);
        }

        public static long getTime()
        {
            return getCurrentTimeMillis();
        }

        /// <summary>
        /// 本地时间转毫秒时间戳
        /// </summary>
        public static long DateTime2Timestamp(DateTime time)
        {
            return (long)(time.ToUniversalTime() - UnixStart).TotalMilliseconds;
        }

        /// <summary>
        /// 毫秒时间戳转本地时间
        /// </summary>
        public static DateTime Timestamp2DateTime(long timestamp)
        {
            return UnixStart.AddMilliseconds(timestamp).ToLocalTime();
        }

        public static DateTime ToLocalDateTime(string timestamp)
        {
            return Timestamp2DateTime(long.Parse(timestamp));
        }

        /// <summary>
        /// 本机时间与服务器时间相差不超过 minutes 分钟
        /// </summary>
        public static bool TimeAllow(int minutes)
        {
            if (!long.TryParse(ConstOperation.ServerDateTime, out long server))
            {
                return true;
            }
            return Math.Abs((DateTime.Now - Timestamp2DateTime(server)).TotalMinutes) <= minutes;
        }
        #endregion

        #region 服务器与更新
        /// <summary>
        /// 服务器列表：取自配置的各地址（主机:端口）
        /// </summary>
        public static void initServerList()
        {
            serverList = new[] { ConstOperation.DOC_URL, ConstOperation.SYS_URL, ConstOperation.INFO_URL }
                .Where(u => Uri.IsWellFormedUriString(u, UriKind.Absolute))
                .Select(u => new Uri(u).Authority).Distinct().ToList();
        }

        public static string getServerIp()
        {
            if (serverList.Count == 0)
            {
                initServerList();
            }
            return serverList.FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// 查询服务器上的客户端版本
        /// </summary>
        public static SelectVersionOutputArgs checkupdate(GalviRia.Common.RequestArgs.inputArgs.BaseInputArgs args = null)
        {
            return ServerOperation.GetSystemUpdateVersion(args) ?? new SelectVersionOutputArgs();
        }
        #endregion

        #region 系统
        public static ComputerModel GetComputerMsg()
        {
            try
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                string ipv6 = nic?.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)?.Address.ToString();
                return new ComputerModel
                {
                    data = new CompMsg
                    {
                        systemType = Environment.Is64BitOperatingSystem ? "64" : "32",
                        systemName = EnvironmentLocal.GetHostName(),
                        systemId = Environment.OSVersion.Version.ToString(),
                        loginTerminal = ConstOperation.loginTypeValue,
                        ipv6 = ipv6 ?? string.Empty,
                        terminalSystem = EnvironmentLocal.GetOSystem(),
                        macAddr = EnvironmentLocal.GetMacAddress() ?? string.Empty
                    }
                };
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// 结束上次遗留的浏览器子进程
        /// </summary>
        public static void KillBrowserSubprocess()
        {
            foreach (Process process in Process.GetProcessesByName("CefSharp.BrowserSubprocess"))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception ex)
                {
                    Logger.Default.Error(ex.Message, ex);
                }
            }
        }

        public static void ClearMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// 退出程序；isKill 为 true 时结束当前进程
        /// </summary>
        public static void ExitSystem(bool isKill)
        {
            KillBrowserSubprocess();
            Application.Exit();
            if (isKill)
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// 播放程序目录 Tools 下的提示音（与系统设置的试听同一目录）
        /// </summary>
        public static void play(string fileName)
        {
            try
            {
                string path = Path.Combine(Global.getPath("Tools"), fileName);
                if (File.Exists(path))
                {
                    using (SoundPlayer player = new SoundPlayer(path))
                    {
                        player.Play();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 磁盘剩余空间（字节），path 为盘符或其下任意路径
        /// </summary>
        public static double getFreeSpace(string path)
        {
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
        }

        /// <summary>
        /// 路径是否超过系统限制（260）
        /// </summary>
        public static bool IsPathTooLong(string path)
        {
            return !string.IsNullOrEmpty(path) && path.Length >= 260;
        }

        public static bool isOfficeFile(string extension)
        {
            string[] office = { ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".wps", ".et", ".dps" };
            return office.Contains((extension ?? string.Empty).ToLower());
        }

        public static bool IsWoman(string sex)
        {
            return "2".Equals(sex) || "女".Equals(sex) || "woman".Equals(sex, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region 随机与图片
        public static string getRandomId()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static string getRandomString(int length)
        {
            const string chars = "0123456789abcdefghijklmnopqrstuvwxyz";
            lock (random)
            {
                return new string(Enumerable.Range(0, length).Select(_ => chars[random.Next(chars.Length)]).ToArray());
            }
        }

        public static string ImageBase64String(string path)
        {
            return Convert.ToBase64String(File.ReadAllBytes(path));
        }

        /// <summary>
        /// 下载用户头像到 userimg 目录
        /// </summary>
        public static void DownAndMake_userimg(string url)
        {
            try
            {
                string path = Path.Combine(Global.getPath(ConstOperation.userimg), Path.GetFileName(new Uri(url).LocalPath));
                Request.DownloadFile(url, path);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 接口耗时记录追加到 log 目录下的 intf.log
        /// </summary>
        public static void appendTextToIntfFile(JObject args)
        {
            try
            {
                File.AppendAllText(Path.Combine(Global.getPath(ConstOperation.log), "intf.log"), args.ToString(Formatting.None) + Environment.NewLine);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }
        #endregion
    }
}
