/*
 * Handles the user's answer to the update prompt. Updating now launches the external updater and
 * exits. A deferral starts a background wait that re-checks the server and shows the prompt again.
 * The static IsTimer, Count and dateTime are shared across these calls, and TimingDetection reads
 * IsTimer before prompting.
 */
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Util;
using PririVio.Model.UpdateModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.model.fileinfo;
using GalviRia.Properties;
using PririVio.Enums;
using GalviRia.Forms;
using PririVio.WPF.Common;
using PririVio.Model;
using PririVio.Utils;
using PririVio.SeqNlog;

namespace GalviRia.UpdateChecked
{
    /// <summary>
    /// 日更新
    /// </summary>
    public class UpdateTimer
    {
        /// <summary>
        /// 定时更新
        /// </summary>
        public static bool IsTimer { get; set; }

        /// <summary>
        /// Counts deferrals: each timerOut call adds one, and the value is shown in the next
        /// prompt.
        /// </summary>
        public static int Count { get; set; }

        /// <summary>
        /// 弹出定时更新窗口
        /// </summary>
        /// <param name="result"></param>
        public static void startUpdateTimer(UpdateResultModel result)
        {
            UpdateTimer.IsTimer = false;

            //立即更新
            if (result.IsUpdate)
            {
                // If the user declines either confirmation, the method returns without updating or
                // scheduling anything.
                if (FilePreview.ModifyFileLifeDic.Count > 0 || FilePreview.ModifyFileLifeDicToPersion.Count > 0)
                {
                    bool istest = Forms.FrmAlert.ShowConfirm(GalviRia.FrmMain.GetInstance(), "有正在编辑或正在保存中的文件，是否继续退出？");
                    if (!istest)
                    {
                        return;
                    }
                }
                if (GalviRia.FrmMain.GetInstance().UploadCount > 0 || GalviRia.FrmMain.GetInstance().DownloadCount > 0)
                {
                    bool istest = Forms.FrmAlert.ShowConfirm(GalviRia.FrmMain.GetInstance(), "传输列表有任务正在上传或下载，退出智慧云，传输任务将停止，是否继续退出？");
                    if (!istest)
                    {
                        return;
                    }
                }

                GalviRia.FrmMain.GetInstance().cw.DestoryChrome(null);

                // StartUpdate ends the process, so the switch below is reached only when IsUpdate
                // is false.
                StartUpdate();
            }


            // Each choice logs its own BuryingPoint code and passes 1, 2 or 3 to timerOut, which
            // waits that many hours.
            switch (result.Timer)
            {

                case UpdateTimerType.halfHourLater:
                    ServerOperation.BuryingPoint(18, 2, 1, 1);
                    timerOut(1);
                    break;

                case UpdateTimerType.oneHourLater:
                    ServerOperation.BuryingPoint(18, 2, 2, 1);
                    timerOut(2);
                    break;

                case UpdateTimerType.twoHourLater:
                    ServerOperation.BuryingPoint(18, 2, 3, 1);
                    timerOut(3);
                    break;


            }


        }
        /// <summary>
        /// Holds the start time of the current wait. Because it is one static value, a new timerOut
        /// call restarts the clock for any loop still running.
        /// </summary>
        public static DateTime dateTime { get; set; }


        /// <summary>
        /// Disposes the tray icon and starts PririVioUpdate.exe from the app folder with the runas
        /// verb, which asks Windows for elevation. It then exits with code 0.
        /// </summary>
        private static void StartUpdate()
        {
            ServerOperation.BuryingPoint(18, 1, 1, 1);

            FrmMain.GetInstance().icon.Dispose();

            ProcessStartInfo cmd = new ProcessStartInfo();
            cmd.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PririVioUpdate.exe");
            cmd.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            cmd.UseShellExecute = true;
            cmd.CreateNoWindow = false;
            cmd.Verb = "runas";
            Process.Start(cmd);
            Environment.Exit(0);
        }


        /// <summary>
        /// Polls every second. Once time hours have passed, it asks the server every second until a
        /// version different from the local one comes back, then shows the prompt on the UI thread
        /// and stops. Responses without data keep it polling.
        /// </summary>
        public static void timerOut(int time)
        {

            dateTime = DateTime.Now;
            Count = Count + 1;

            Task.Run(async () =>
            {
                while (true)
                {
                    await Task.Delay(1000);
                    if (DateTime.Now - dateTime > TimeSpan.FromHours(time))
                    {
                        var version = ToolUtils.checkupdate();
                        if (version.data != null)
                        {

                            if (!version.data.version.Equals(ConstOperation.LocalVersion))
                            {
                                FrmMain.Instance.Value.Invoke(new Action(() =>
                                {
                                    UpdateResultModel updateResult = OpenUpdateDialog.ShowConfrimDialog(ConstOperation.LocalVersion, version.data.version, version.data.descr, Count);

                                    UpdateTimer.startUpdateTimer(updateResult);
                                }));
                                break;
                            }

                        }
                    }
                }
            });

        }


    }
}
