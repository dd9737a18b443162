/*
 * Ensures the machine-wide Path variable contains three standard system directories and tells
 * running windows when it changes. SetEnvironmentValue reads Path from HKLM unexpanded, appends
 * each of the three entries that SameEntry finds missing, writes the list back as an expandable
 * string and then broadcasts WM_SETTINGCHANGE through SendMessageToSystem. The write needs write
 * access to HKLM; any exception is logged and then nothing is broadcast.
 */
using Microsoft.Win32;
using PririVio.SeqNlog;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PririVio.Utils
{
    public static class SysEnvironment
    {
        #region Windows API
        /// <summary>
        /// 向指定的窗口发送消息，并在超时时间内等待该窗口处理消息
        /// </summary>
        /// <param name="windowHandle">将要接收消息的窗口的句柄</param>
        /// <param name="Msg">指定要发送的消息</param>
        /// <param name="wParam">指定附加的消息特定信息</param>
        /// <param name="lParam">指定附加的消息特定信息</param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessageTimeout(IntPtr windowHandle, uint Msg, IntPtr wParam, string lParam, SendMessageTimeoutFlags flags, uint timeout, out IntPtr result);

        /// <summary>
        /// SendMessageTimeout的发送方式选项
        /// </summary>
        [Flags]
        public enum SendMessageTimeoutFlags : uint
        {
            SMTO_NORMAL = 0x0,
            SMTO_BLOCK = 0x1,
            SMTO_ABORTIFHUNG = 0x2,
            SMTO_NOTIMEOUTIFNOTHUNG = 0x8
        }

        /// <summary>
        /// 系统设置已更改消息
        /// </summary>
        private const int WM_SETTINGCHANGE = 0x001A;
        /// <summary>
        /// 广播到所有顶层窗口的句柄
        /// </summary>
        private const int HWND_BROADCAST = 0xffff;

        #endregion
        /// <summary>
        /// Kept in %SystemRoot% form so the stored entries follow the variable.
        /// </summary>
        private static readonly string value1 = @"%SystemRoot%\system32";
        private static readonly string value2 = @"%SystemRoot%";
        private static readonly string value3 = @"%SystemRoot%\System32\Wbem";
        private const string EnvKeyPath = @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment";

        private static bool SameEntry(string entry, string target)
        {
            // Matches literally ignoring case, or after expanding both sides, so
            // "C:\Windows\System32" equals %SystemRoot%\system32 when SystemRoot is C:\Windows.
            return string.Equals(entry, target, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Environment.ExpandEnvironmentVariables(entry), Environment.ExpandEnvironmentVariables(target), StringComparison.OrdinalIgnoreCase);
        }
        public static void SetEnvironmentValue()
        {
            try
            {
                string value;
                // DoNotExpandEnvironmentNames keeps %…% references intact, so writing the list
                // back does not turn them into literal paths.
                using (var envKey = Registry.LocalMachine.OpenSubKey(EnvKeyPath))
                    value = envKey?.GetValue("Path", null, RegistryValueOptions.DoNotExpandEnvironmentNames) as string;

                // A missing key or empty Path is left as is, not created.
                if (!string.IsNullOrEmpty(value))
                {
                    // Stays true only when all three entries were already present.
                    bool bconts = true;
                    // Split keeps empty entries, such as one after a trailing ';', and Join writes
                    // them back unchanged.
                    var list = value.Split(';').ToList();
                    if (!list.Any(p => SameEntry(p, value1)))
                    {
                        list.Add(value1);
                        bconts = false;
                    }
                    if (!list.Any(p => SameEntry(p, value2)))
                    {
                        list.Add(value2);
                        bconts = false;
                    }
                    if (!list.Any(p => SameEntry(p, value3)))
                    {
                        list.Add(value3);
                        bconts = false;
                    }

                    if (!bconts)
                    {
                        // New entries go at the end, after all existing ones, so they are searched
                        // last.
                        var envStr = string.Join(";", list.ToArray());
                        // Stored as REG_EXPAND_SZ so %SystemRoot% is expanded when Path is used.
                        using (var envKey = Registry.LocalMachine.OpenSubKey(EnvKeyPath, true))
                            envKey.SetValue("Path", envStr, RegistryValueKind.ExpandString);
                        // The broadcast happens only after an actual write.
                        SendMessageToSystem();
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex + "");
            }
        }

        public static void SendMessageToSystem()
        {
            IntPtr result;
            // Broadcasts "Environment" to all top-level windows so they can reload the environment
            // from the registry; SMTO_ABORTIFHUNG and a 200 ms timeout keep a hung window from
            // blocking the caller, and the outcome is ignored.
            SendMessageTimeout(new IntPtr(HWND_BROADCAST), WM_SETTINGCHANGE, IntPtr.Zero, "Environment", SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 200, out result);
        }

    }
}
