using System;
using System.IO;
using GalviRia.Common;

namespace GalviRia.Module.login
{
    /// <summary>
    /// 登录记录：每次登录在用户目录的 loginRecord.log 追加一行登录时间
    /// </summary>
    public class LoginRecord
    {
        public static void saveLoginRecord(string userId)
        {
            string dir = Path.Combine(Global.getPath(ConstOperation.config), "userInfos", userId);
            Directory.CreateDirectory(dir);
            File.AppendAllText(Path.Combine(dir, "loginRecord.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine);
        }
    }
}
