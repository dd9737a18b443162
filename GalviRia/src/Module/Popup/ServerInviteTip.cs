/*
 * Polls every five seconds for pending invitation messages and shows at most one invitation popup
 * on the UI thread. GetInstance lazily creates one shared instance, and its constructor reads the
 * message database from the main form, so that form must already exist. Run starts a timer whose
 * ticks, once the global IsChromeBack flag is set, call Execute. Execute checks the message cache,
 * then either raises an open FrmInviteTip or creates, fills and shows a new one modally.
 */
using System;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using GalviRia.Common;
using GalviRia.Forms;
using GalviRia.Module.msginfo;
using PririVio.Dapper;
using PririVio.Model;
using PririVio.Model.DataModels;
using PririVio.SeqNlog;

namespace GalviRia.Module.Popup
{
    public class ServerInviteTip
    {
        private static ServerInviteTip _instance;

        public static ServerInviteTip GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ServerInviteTip();
            }

            return _instance;
        }

        #region 属性

        //消息数据库
        DbBase CommonMsgDB { get; set; }

        private readonly System.Timers.Timer timer = new System.Timers.Timer();

        #endregion

        #region 构造函数

        public ServerInviteTip()
        {
            this.CommonMsgDB = FrmMain.GetInstance().CommonMsgDB;
            timer.Interval = 5000;
            timer.Elapsed += Timer_Elapsed;
        }

        /// <summary>
        /// The timer is stopped while Execute runs so ticks don't overlap. Because Invoke waits and
        /// ShowDialog blocks until the popup closes, polling stays paused while a new popup is
        /// open.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!Common.Global.IsChromeBack) return;
            timer.Stop();
            Execute();
            timer.Start();
        }
        #endregion

        #region 事件种类：代码函数

        public void Run()
        {
            timer.Enabled = true;
        }

        /// <summary>
        /// 执行
        /// </summary>
        private void Execute()
        {
            try
            {
                if (!CheckInviteMsg()) return;
                // An already open FrmInviteTip is only raised, on its own UI thread, so a second
                // popup is never created.
                if(Application.OpenForms["FrmInviteTip"] != null)
                {
                    var frm = (FrmInviteTip)Application.OpenForms["FrmInviteTip"];
                    if(frm != null )
                    {
                        frm.Invoke(new Action(() =>
                        {
                            frm.TopMost = true;
                            frm.BringToFront();
                        }));
                    }
                    return;
                }    
                FrmMain.GetInstance().Invoke(new Action(() =>
                {
                    var frm = new FrmInviteTip();
                    frm.CommonMsgDB = this.CommonMsgDB;
                    // The popup is shown only when GetWinContent returns true; otherwise nothing
                    // appears and a later tick checks again.
                    if (frm.GetWinContent())
                    {
                        frm.ShowMsg();
                        frm.TopMost = true;
                        frm.BringToFront();
                        frm.ShowDialog();
                    }
                }));
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so Timer_Elapsed still restarts the timer and
                // polling goes on.
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 邀请事件
        /// </summary>
        /// <param name="inviteMsgInfo">邀请消息</param>
        public void Close(ProjInviteMsgInfo inviteMsgInfo)
        {
            UpdateLocalMsgOperaStatus(inviteMsgInfo);
        }

        /// <summary>
        /// 判断消息
        /// </summary>
        private bool CheckInviteMsg()
        {
            // An invitation is pending when any cached message has sessionType "8" and is not
            // marked IgnoreInvitation; an empty cache gives false.
            if (CachMessage.Instance.MessageList.Any(x => x.sessionType == "8" && !x.IgnoreInvitation))
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// 修改消息本地的操作状态
        /// </summary>
        public void UpdateLocalMsgOperaStatus(ProjInviteMsgInfo inviteMsgInfo)
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }

        }

        #endregion
    }
}
