using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using GalviRia.Common;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using PririVio.SeqNlog;

namespace GalviRia.Util
{
    /// <summary>
    /// 启动时的注册表登记（唤醒协议）与运行库安装
    /// </summary>
    public class RegisterHelper
    {
        /// <summary>
        /// 登记唤醒协议：HKCU\Software\Classes\{协议名}\shell\open\command 指向本程序
        /// </summary>
        public static void CheckRegistry()
        {
            try
            {
                string scheme = ConstOperation.Protocol.Split(':')[0];
                string command = "\"" + Application.ExecutablePath + "\" \"%1\"";
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Classes\\" + scheme))
                {
                    key.SetValue("", "URL:" + scheme);
                    key.SetValue("URL Protocol", "");
                    using (RegistryKey open = key.CreateSubKey("shell\\open\\command"))
                    {
                        if (!command.Equals(open.GetValue("")))
                        {
                            open.SetValue("", command);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 程序目录下 tools\vc_redist.x86.exe 存在且未安装过时静默安装一次
        /// </summary>
        public static void RunVCRuntime()
        {
            try
            {
                string setup = Path.Combine(Application.StartupPath, "tools", "vc_redist.x86.exe");
                string flag = Path.Combine(Global.getPath(ConstOperation.config), "vcruntime.installed");
                if (File.Exists(setup) && !File.Exists(flag))
                {
                    Process.Start(setup, "/install /quiet /norestart")?.WaitForExit();
                    File.WriteAllText(flag, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 系统显示缩放比
    /// </summary>
    public class SystemDPI
    {
        /// <summary>
        /// 缩放比：每英寸像素 / 96
        /// </summary>
        public static double Zoom()
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return graphics.DpiX > 0 ? graphics.DpiX / 96d : 1d;
            }
        }
    }

    /// <summary>
    /// 清理本地缓存目录（file\temp、file\version、file\content）
    /// </summary>
    public class ClearTempFile
    {
        private static DateTime lastAutoClear = DateTime.MinValue;

        private static long ClearFolder(string folder)
        {
            long size = 0;
            if (!Directory.Exists(folder))
            {
                return size;
            }
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                try
                {
                    long length = new FileInfo(file).Length;
                    File.Delete(file);
                    size += length;
                }
                catch (Exception)
                {
                    // 正在使用的文件跳过
                }
            }
            return size;
        }

        public static long ClearTempFolder()
        {
            return ClearFolder(Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.temp));
        }

        public static long ClearVersionFloder()
        {
            return ClearFolder(Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.version));
        }

        public static long ClearContentFloder()
        {
            return ClearFolder(Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content));
        }

        /// <summary>
        /// 退出登录时清理临时目录
        /// </summary>
        public static void clear()
        {
            ClearTempFolder();
        }

        /// <summary>
        /// 开启自动清理时每天清理一次临时目录，清理过返回 true
        /// </summary>
        public static bool AutoClear()
        {
            if (!model.systemset.SystemSetPara.canAutoCache || (DateTime.Now - lastAutoClear).TotalDays < 1)
            {
                return false;
            }
            lastAutoClear = DateTime.Now;
            ClearTempFolder();
            return true;
        }
    }

    /// <summary>
    /// JSON 属性值编码
    /// </summary>
    public class JsonStrHelper
    {
        /// <summary>
        /// 把 JSON（对象或对象数组）中各对象的指定属性做 URL 编码
        /// </summary>
        public static void EncodeProperties(ref string json, params string[] names)
        {
            JToken root = JToken.Parse(json);
            foreach (JObject item in root.Type == JTokenType.Array ? root.Children<JObject>().ToArray() : new[] { (JObject)root })
            {
                foreach (string name in names)
                {
                    if (item[name] != null && item[name].Type == JTokenType.String)
                    {
                        item[name] = HttpUtility.UrlEncode(item[name].ToString());
                    }
                }
            }
            json = root.ToString(Newtonsoft.Json.Formatting.None);
        }
    }

    /// <summary>
    /// 托盘图标位置
    /// </summary>
    public class NotifyIconHelper
    {
        /// <summary>
        /// 托盘图标所在区域：取点击托盘时的鼠标位置
        /// </summary>
        public static Rectangle GetIconRect(NotifyIcon icon)
        {
            Size size = SystemInformation.SmallIconSize;
            Point point = Cursor.Position;
            return new Rectangle(point.X - size.Width / 2, point.Y - size.Height / 2, size.Width, size.Height);
        }
    }

    /// <summary>
    /// 限制并发数的任务调度器
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        private readonly LinkedList<Task> tasks = new LinkedList<Task>();
        private readonly int maxDegreeOfParallelism;
        private int delegatesQueuedOrRunning = 0;

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(maxDegreeOfParallelism));
            }
            this.maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        public override int MaximumConcurrencyLevel => maxDegreeOfParallelism;

        protected override void QueueTask(Task task)
        {
            lock (tasks)
            {
                tasks.AddLast(task);
                if (delegatesQueuedOrRunning < maxDegreeOfParallelism)
                {
                    delegatesQueuedOrRunning++;
                    ThreadPool.UnsafeQueueUserWorkItem(_ => RunQueued(), null);
                }
            }
        }

        private void RunQueued()
        {
            while (true)
            {
                Task item;
                lock (tasks)
                {
                    if (tasks.Count == 0)
                    {
                        delegatesQueuedOrRunning--;
                        return;
                    }
                    item = tasks.First.Value;
                    tasks.RemoveFirst();
                }
                TryExecuteTask(item);
            }
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            if (taskWasPreviouslyQueued && !TryDequeue(task))
            {
                return false;
            }
            return TryExecuteTask(task);
        }

        protected override bool TryDequeue(Task task)
        {
            lock (tasks)
            {
                return tasks.Remove(task);
            }
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (tasks)
            {
                return tasks.ToArray();
            }
        }
    }
}
