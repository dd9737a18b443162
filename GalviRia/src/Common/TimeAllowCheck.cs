/*
 * Warns the user about the local clock by polling every 10 seconds on a System.Timers.Timer that
 * RunCheck starts, creating one shared instance on first call. Each tick asks
 * ToolUtils.TimeAllow(15); the first failure after a passing state alerts at once, continued
 * failure re-alerts after a counted interval, and any pass resets the state. Alerts are queued
 * onto the main form's thread with BeginInvoke because the timer raises Elapsed on a thread-pool
 * thread.
 */
using System;
using System.ComponentModel;
using System.Timers;
using GalviRia.UC;
using GalviRia.Util;

namespace GalviRia.Common
{
    [Description("TimeAllowCheck:时间间隔检测")]
    public class TimeAllowCheck
    {
        private static TimeAllowCheck _instance;
        /// <summary>
        /// 10秒
        /// </summary>
        private const int checkInterval = 10 * 1000;

        /// <summary>
        /// 60秒
        /// </summary>
        private const int tipsTime = 60 * 1000;

        public static void RunCheck()
        {
            if(_instance == null)
                _instance = new TimeAllowCheck();

           _instance.Run();
        }


        private readonly System.Timers.Timer timer = new System.Timers.Timer();

        private bool lastStatus = true;
        private int lastTime = 0;

        public TimeAllowCheck()
        {
            timer.Interval = checkInterval;
            timer.Elapsed += Timer_Elapsed;
        }

        public void Run()
        {
            timer.Enabled = true;
            timer.Start();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool isAllow = ToolUtils.TimeAllow(15);
            if (!isAllow)
            {
                if (lastStatus)
                {
                    Alert();
                }
                else
                {
                    // With 10 s ticks, lastTime reaches 60000 after the sixth failing tick, so the
                    // seventh re-alerts and zeroes it; continued failure re-alerts every 70 s.
                    if (lastTime >= tipsTime)
                    {
                        Alert();
                        lastTime = 0;
                        lastStatus = isAllow;
                        return;
                    }
                }

                lastTime = lastTime + checkInterval;
                lastStatus = isAllow;
                return;
            }

            lastStatus = isAllow;
            lastTime = 0;
        }

        public void Alert()
        {
            // Queues the alert onto the main form's thread without blocking the timer thread.
            FrmMain.GetInstance().BeginInvoke(new Action(() =>
              {
                  ExAlert.GetInstance().ShowAlert("您计算机的日期/时间与准确时间误差较大，会造成上传、下载、头像、聊天图片等功能不可用，请及时修改！", null);
              }));
        }
    }
}
