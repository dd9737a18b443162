/*
 * Shows one pending member invitation from the message cache and lets the user accept it, ignore
 * it, or open the communication history in a browser. On load, GetWinContent picks the invite,
 * deserializes its JSON into usermsg and fills the labels. ShowMsg then builds the rich-text
 * message from the name fields that GetWinContent set. Accepting posts the invite ids to the
 * server and, on success, passes the session to the main window's page. Every way out of the form
 * marks the cached invite as ignored; isClosing tells the closing handler whether a button has
 * already done so.
 */
using Newtonsoft.Json;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Module.onlinebrowser;
using GalviRia.Properties;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Model;
using PririVio.Model.DataModels;
using PririVio.SeqNlog;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace GalviRia.Forms
{

    public partial class FrmInviteTip : FrmBaseFormEx
    {
        /// <summary>
        /// The cached invite on display. BtnAgree sets it to null after a successful accept, so the
        /// closing paths skip their update.
        /// </summary>
        public MessageBody inviteMsgInfo;

        /// <summary>
        /// Deserialized payload of inviteMsgInfo.messageJson. BtnAgree copies its content.data ids
        /// into the request.
        /// </summary>
        private PririVio.Model.MsgCls.UserMsg usermsg;

        /// <summary>
        /// Set to true only by the Agree and Ignore buttons just before Close, so
        /// FrmInviteTip_FormClosing does not mark the invite a second time.
        /// </summary>
        private bool isClosing = false;

        private string userName = "";

        private string piName = "";

        private string projectName = "";

        public FrmInviteTip()
        {
            InitializeComponent();
        }

        public PririVio.Dapper.DbBase CommonMsgDB { get; set; }

        public bool GetWinContent()
        {
            try
            {
                // Takes the first cached message with sessionType "8" whose IgnoreInvitation flag
                // is false. If there is no such message, the method still returns true and leaves
                // the labels unchanged.
                inviteMsgInfo = GalviRia.Module.msginfo.CachMessage.Instance.MessageList.Where(x => x.sessionType == "8" && x.IgnoreInvitation == false).FirstOrDefault();

                if (inviteMsgInfo != null && !string.IsNullOrEmpty(inviteMsgInfo.messageJson))
                {
                    usermsg = JsonConvert.DeserializeObject<PririVio.Model.MsgCls.UserMsg>(inviteMsgInfo.messageJson);
                    // A JSON body that deserializes to null, such as the literal null, is treated
                    // as failure.
                    if (usermsg == null)
                    {
                        return false;
                    }

                    piName = "";
                    projectName = usermsg.content.projectName;

                    userName = usermsg.content.inviterName;

                    DateTime dt;
                    // If sendTime does not parse, dt keeps default(DateTime), so the label shows
                    // 0001年01月01日 00:00:00.
                    DateTime.TryParse(usermsg.content.sendTime, out dt);
                    this.LblSendTime.Text = dt.ToString("yyyy年MM月dd日 HH:mm:ss");

                    this.LblNotice2.Text = "所属组织：" + projectName;

                    this.BtnJump.Visible = true;
                }
                return true;
            }
            catch (Exception Ex)
            {                
                Logger.Default.Error(Ex.Message, Ex);
                return false;
            }
        }

        /// <summary>
        /// Reads userName and projectName, which start as empty strings until GetWinContent fills
        /// them, so call it afterwards. Calls from another thread are re-invoked on the UI thread.
        /// </summary>
        public void ShowMsg()
        {
            if (this.rtbMsg.InvokeRequired)
            {
                this.rtbMsg.Invoke(new Action(ShowMsg));
                return;
            }

            this.rtbMsg.Text = userName;
            this.rtbMsg.Select(0, userName.Length);
            this.rtbMsg.SelectionColor = System.Drawing.Color.FromArgb(254, 147, 33);

            string text = ("邀请您加入");
            this.rtbMsg.AppendText(text);
            // Each coloured run is selected by counting back from the end of the text. For
            // example, with userName "Li", the first run is Select(0, 2). After these 5 characters
            // are appended, TextLength is 7, so this selects (2, 5).
            this.rtbMsg.Select(rtbMsg.TextLength - text.Length, text.Length);
            this.rtbMsg.SelectionColor = System.Drawing.Color.FromArgb(51, 51, 51);


            this.rtbMsg.AppendText("\n\"");

            this.rtbMsg.AppendText(projectName);
            this.rtbMsg.Select(rtbMsg.TextLength - projectName.Length, projectName.Length);
            this.rtbMsg.SelectionColor = System.Drawing.Color.FromArgb(8, 160, 241);

            string text2 = ("\"项目");
            this.rtbMsg.AppendText(text2);
            this.rtbMsg.Select(rtbMsg.TextLength - text2.Length, text2.Length);
            this.rtbMsg.SelectionColor = System.Drawing.Color.FromArgb(51, 51, 51);
        }



        private void BtnAgree_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a selected invite there is nothing to send, and the click does nothing.
                if (inviteMsgInfo == null) return;

                UserApplyInputArgs args = new UserApplyInputArgs();
                args.data = new userdata()
                {
                    id = usermsg.content.data.id,
                    sendId = usermsg.content.data.sendId,
                    acceptId = usermsg.content.data.acceptId,
                    orgId = usermsg.content.data.orgId,
                    projectId = usermsg.content.data.projectId,
                    operation = "1"
                };

                string resjson = ServerOperation.UserApply(args);

                // An empty response ends the click silently, and the form stays open.
                if (string.IsNullOrEmpty(resjson)) return;

                string retCode = ToolUtils.getJson(resjson, ConstOperation.KeyOfCode);

                string datastr = ToolUtils.getJson(resjson, ConstOperation.KeyOfDatas);

                // The session id comes from the datas object of the response and opens the chat
                // below.
                string sesionid = ToolUtils.getJson(datastr, "sessionId");
                if (retCode == "0")
                {                    
                    // Marks the invite first, so it is not picked again, and then tells the page
                    // its status changed.
                    UpdateLocalMsgOperaStatus(inviteMsgInfo.sessionId);
                    FrmMain.GetInstance().cw.addCSharpToJsEventHandler
                        ("PC.changeMessOperation", new object[] { (inviteMsgInfo).messageJson });
                    FrmMain.GetInstance().cw.addCSharpToJsEventHandler
                       ("PC.toChat", new object[] { "{\"sessionId\":\"" + sesionid + "\"}" });
                    // Shows and restores the main window on its own UI thread when this handler
                    // runs on another one.
                    if (FrmMain.GetInstance().InvokeRequired)
                        FrmMain.GetInstance().Invoke(new Action(() => { FrmMain.GetInstance().Show(); FrmMain.GetInstance().WindowState = System.Windows.Forms.FormWindowState.Normal; FrmMain.GetInstance().Activate(); }));
                    else
                    {
                        FrmMain.GetInstance().Show();
                        FrmMain.GetInstance().WindowState = System.Windows.Forms.FormWindowState.Normal;
                        FrmMain.GetInstance().Activate();
                    }

                    // Clearing the invite and setting isClosing means neither closing path updates
                    // it again.
                    inviteMsgInfo = null;
                    this.isClosing = true;                    
                    this.Close();
                }
                else
                {
                    // On a non-zero code, the datas field is shown to the user as the error text.
                    string message = ToolUtils.getJson(resjson, ConstOperation.KeyOfDatas);

                    ExAlert.GetInstance().ShowAlert(message, this);
                }
            }
            catch (Exception Ex)
            {
                Logger.Default.Error("[FrmInviteTip_点击同意] Exception:", Ex);
            }
        }


        private void BtnIgnore_Click(object sender, EventArgs e)
        {
            if (inviteMsgInfo != null)
                UpdateLocalMsgOperaStatus(inviteMsgInfo.sessionId);

            // The invite is swapped for an empty MessageBody instead of null. isClosing then makes
            // FrmInviteTip_FormClosing skip its update.
            inviteMsgInfo = new MessageBody();
            this.isClosing = true;
            this.Close();
        }

        /// <summary>
        /// Failures are logged and not rethrown, so the button and closing paths that call this
        /// still finish.
        /// </summary>
        public void UpdateLocalMsgOperaStatus(string mid)
        {
            try
            {                
                Module.msginfo.CachMessage.Instance.IgnoreInvitation(mid);
            }
            catch (Exception Ex)
            {                
                Logger.Default.Error(Ex.Message, Ex);
            }
        }

        /// <summary>
        /// Marks the invite whenever the form closes with one still set. On a plain window close,
        /// this and FrmInviteTip_FormClosing both call UpdateLocalMsgOperaStatus for the same id.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (inviteMsgInfo != null)
                UpdateLocalMsgOperaStatus(inviteMsgInfo.sessionId);
        }


        private void FrmInviteTip2_Load(object sender, EventArgs e)
        {
            // The true/false result is not checked, so the form opens even when loading the invite
            // fails.
            GetWinContent();
        }

        private void FrmInviteTip_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close that was not started by the Agree or Ignore button marks the invite
            // here.
            if (isClosing)
            { }
            else
            {
                if (inviteMsgInfo != null)
                    UpdateLocalMsgOperaStatus(inviteMsgInfo.sessionId);
            }
        }

        private void BtnJump_Click(object sender, EventArgs e)
        {
            try
            {
                //请求路径获取
                GetCloudCollaborationTokenRequestArgs param = new GetCloudCollaborationTokenRequestArgs
                {
                    loginType = "pc",
                    data = Common.Global.loginout.data.userinfo.crmId
                };
                // Requests a token for the logged-in crmId; the URL below is built only when the
                // code is C0 and the token is non-empty.
                string response = ServerOperation.GetCloudCollaboration(param);

                string retCode = ToolUtils.getJson(response, ConstOperation.KeyOfCode);
                if (retCode.Equals(ServerResultCodes.C0))
                {
                    string respcontent = ToolUtils.getJson(response, ConstOperation.KeyOfDatas);
                    if (!string.IsNullOrEmpty(respcontent))
                    {

                        // The token travels in the query, so the address keeps the server's own
                        // scheme (https where doc_url has it).
                        var url = $"{new Uri(ConstOperation.DOC_URL).Scheme}://{ConstOperation.yxzserver}/web/communrecord?" +
                            $"login_type=pc&invite_user_id={FrmMain.GetInstance().main_userId}&invite_user={FrmMain.GetInstance().main_userId}&" +
                            $"token_id={respcontent}&sys_type={"ibsaas"}&project_id={Common.Global.loginout.data.projectId}" +
                            $"&login_user=" + Common.Global.loginout.data.userinfo.crmId + "&org_id=" + Common.Global.orgid;

                        OnlineBrowser browser = new OnlineBrowser();
                        browser.StartBroswerOne(url);

                    }
                }
            }
            catch (Exception ex)
            {
                // This catch also covers failures of the token request and of building the Uri,
                // not only the browser launch.
                Logger.Default.Error("系统没有指定默认浏览器", ex);
            }
        }
    }
}
