/*
 * A lazily created singleton that serves requests from the embedded browser pages and forwards
 * each one to the desktop windows (FrmMain, FrmChatMsg, FrmMessageCenter, document windows), the
 * clipboard, the file system or external browsers. Methods that return a JsPromise give the page a
 * result; data goes the other way through ExecuteJavaScriptAsync and addCSharpToJsEventHandler
 * calls such as PC.pcScreenShots and PC.cstojs_doLoadOnlineServer. User, org and project identity
 * is shared through the static Global object: CS_Main_asyncLoadData builds the logger's user
 * snapshot once, guarded by Global.IsChromeBack, and CS_Main_ReceiveOranId overwrites those ids
 * and rebuilds it. Most work that touches controls or the clipboard is marshalled onto a form's UI
 * thread with Invoke or BeginInvoke. The instance keeps two fields of its own: a throttle
 * timestamp for window status changes and a busy flag for the diligence tool.
 */
using AutoMapper;
using Prism.Events;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Extend;
using GalviRia.Extend.CatchScreen;
using GalviRia.Extend.CEF;
using GalviRia.Extend.ClipboardExt;
using GalviRia.Extend.HotKey;
using GalviRia.Forms;
using GalviRia.model.systemset;
using GalviRia.Module.msginfo;
using GalviRia.Module.onlinebrowser;
using GalviRia.SystemSet;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Model;
using PririVio.Model.DataModels;
using PririVio.Model.Dto;
using PririVio.Model.EventModels;
using PririVio.Repository;
using PririVio.SeqNlog;
using PririVio.TransferBoard;
using PririVio.Utils.Events;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using PririVio.WPF.Common;

namespace GalviRia
{
    public sealed class ChromeMain : ChromeMainBase
    {
        #region 单例

        /// <summary>
        /// ExecutionAndPublication makes the factory run at most once, even when several threads
        /// read Value at the same moment; with the private constructor, this is how callers obtain
        /// the instance.
        /// </summary>
        public static Lazy<ChromeMain> Instance =
                    new Lazy<ChromeMain>(() => new ChromeMain(), LazyThreadSafetyMode.ExecutionAndPublication);
        private ChromeMain()
        {
        }
        /// <summary>
        /// Time of the last accepted windowStatusModify call. It starts at MinValue, so the first
        /// call always passes the 50 ms throttle.
        /// </summary>
        private DateTime lastTime = DateTime.MinValue;
        public JsPromise<bool> windowStatusModify(WindowTypeEnum windowTypeEnum, WindowTypeEnum windowTypeEnum1, WindowStatusEnum windowTypeEnum2, string c)
        {
            // A call that comes less than 50 ms after the last accepted one fails without touching
            // any window, and lastTime is not moved. For example, with a call accepted at t=0, a
            // call at t=30 ms is rejected and one at t=60 ms is accepted.
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(50))
            {
                return JsPromiseFactory.Failed<bool>();
            }
            // The status argument alone chooses the window action. Show and every status not
            // listed call MessageChatShow with the first window type and the string c.
            switch (windowTypeEnum2)
            {
                case WindowStatusEnum.MinToTray:
                    FrmMain.Instance.Value.MessageChatClose();
                    break;

                case WindowStatusEnum.Show:
                    FrmMain.Instance.Value.MessageChatShow(windowTypeEnum, c);
                    break;

                case WindowStatusEnum.Top:
                    FrmMain.Instance.Value.MessageChatTop(windowTypeEnum);
                    break;

                case WindowStatusEnum.Min:
                    FrmMain.Instance.Value.MessageChatMin();
                    break;

                // CancelTop goes straight to the FrmChatMsg singleton instead of through FrmMain
                // like the other cases.
                case WindowStatusEnum.CancelTop:
                    FrmChatMsg.Instance.Value.noTop();
                    break;

                case WindowStatusEnum.CancelMax:
                    FrmMain.Instance.Value.MessageChatMax();
                    break;

                default:
                    FrmMain.Instance.Value.MessageChatShow(windowTypeEnum, c);
                    break;
            }
            // The timestamp is set only after the window call returns, so a call that throws does
            // not start a new throttle window.
            lastTime = DateTime.Now;
            return JsPromiseFactory.Success<bool>(true);
        }

        public void windowCommunicationDuct(WindowTypeEnum windowTypeEnum, WindowTypeEnum windowTypeEnum1, string c)
        {
            FrmMain.Instance.Value.windowCommunicationDuct(windowTypeEnum, windowTypeEnum1, c);
        }

        /// <summary>
        /// The status comes from MessageChatWindowStatus whatever window types are passed in, and
        /// it is always wrapped in a successful promise.
        /// </summary>
        public JsPromise<WindowStatusEnum> windowStatusQuery(WindowTypeEnum windowTypeEnum, WindowTypeEnum windowTypeEnum1)
        {
            WindowStatusEnum windowObj = FrmMain.Instance.Value.MessageChatWindowStatus();
            return JsPromiseFactory.Success<WindowStatusEnum>(windowObj);
        }
        #endregion 单例

        /// <summary>
        /// 调查工具，打开第三方链接
        /// </summary>
        public void CS_Main_Surveytools(string url)
        {
            // A new OnlineBrowser is created on every call; CS_Main_OpenInspect below does exactly
            // the same with its url.
            OnlineBrowser surveytools = new OnlineBrowser();
            surveytools.StartBroswerOne(url);
        }
        /// <summary>
        /// 检查 -> 打开指定链接
        /// </summary>
        public void CS_Main_OpenInspect(String url)
        {
            OnlineBrowser surveytools = new OnlineBrowser();
            surveytools.StartBroswerOne(url);
        }
        public void LogOutEvent()
        {
            FrmMain.GetInstance().relogin();
        }
        public void LogOutEventNew()
        {
            FrmMain.GetInstance().CheckOut();
        }
        public void CS_Main_asyncLoadData()
        {
            // Global.IsChromeBack works as a first-call flag. Only the first call serializes the
            // user's crmId, id, name, org and project into Logger.UserMsg, and the flag is then
            // set. Global.loginout.data.userinfo must be populated by then, or the property reads
            // throw.
            if (!Global.IsChromeBack)
            {
                UserMsg msg = new UserMsg();
                msg.crmId = Global.loginout.data.userinfo.crmId;
                msg.userid = Global.loginout.data.userinfo.id;
                msg.name = Global.loginout.data.userinfo.name;
                msg.orgid = Global.orgid;
                msg.projectid = Global.loginout.data.projectId;
                Logger.UserMsg = Newtonsoft.Json.JsonConvert.SerializeObject(msg);
            }
            Global.IsChromeBack = true;
        }

        /// <summary>
        /// 刷新web右下角“消息”按钮计数
        /// </summary>
        public void CS_Main_RefreshFlash(bool isShow = true, bool temp = false)
        {
            // The refresh is done entirely by RequestAccountData, whatever values isShow and temp
            // carry.
            RequestAccountData();
        }

        /// <summary>
        /// 收到orderid处理
        /// </summary>
        public void CS_Main_ReceiveOranId(String oranId, String projectId, String userId)
        {
            // The globals are overwritten before the snapshot is built, so both Logger.UserMsg and
            // the account status request use the new user, org and project. Unlike
            // CS_Main_asyncLoadData, this path is not gated by IsChromeBack and runs on every
            // call.
            Global.loginout.data.userinfo.id = userId;
            Global.orgid = oranId;
            Global.loginout.data.projectId = projectId;
            UserMsg msg = new UserMsg();
            msg.crmId = Global.loginout.data.userinfo.crmId;
            msg.userid = Global.loginout.data.userinfo.id;
            msg.name = Global.loginout.data.userinfo.name;
            msg.orgid = Global.orgid;
            msg.projectid = Global.loginout.data.projectId;
            Logger.UserMsg = Newtonsoft.Json.JsonConvert.SerializeObject(msg);
            RequestAccountData();
        }

        /// <summary>
        /// 刷新右下角“头像”
        /// </summary>
        public void CS_Main_RefreshUserData()
        {
            FrmMain.GetInstance().LoadAvatarAndName();
        }

        /// <summary>
        /// 快捷键粘贴
        /// </summary>
        /// <param name="FlashPaste"></param>
        public void CS_Main_FlashPaste(bool FlashPaste)
        {
            FrmMain.GetInstance().FlashPaste = FlashPaste;
        }
        public void Cs_Main_CustomeState(int type)
        {
            // The numeric state is stored in text form, so for example 2 becomes "2".
            FrmMain.GetInstance().CustumerStatus = type.ToString();
        }

        /// <summary> 显示上下传 </summary>
        public void CS_Main_ShowUpDown()
        {
            // The NewTransform switch picks the transfer UI: the new transfer window opened on its
            // download view, or the legacy FrmNewTransForm. The legacy path is queued on FrmMain's
            // UI thread with BeginInvoke, so this method returns before the form is shown.
            if (ConstOperation.NewTransform == true)//新
            {
                FrmMain.ShowTransferWindow(2);//打开下载界面
            }
            else
            {
                FrmMain.GetInstance().BeginInvoke(new Action(() =>
                {
                    FrmNewTransForm form = FrmNewTransForm.GetInstance_Trans();
                    form.Show();
                    form.BringToFront();

                    if (!FrmNewTransForm.hasInstance_Trans())
                    {
                        form.LoadTransLog();
                    }
                }));
            }
        }

        /// <summary>
        /// 接收浏览器类型
        /// </summary>
        /// <param name="args"></param>
        public void CS_Main_ReceiveBrowserType(String args)
        {
            // args is a JSON object whose Browsers value is saved as the default-browser setting
            // before Url is opened with it. If the JSON deserializes to null, value.Browsers
            // throws before any file is written.
            var value = Newtonsoft.Json.JsonConvert.DeserializeObject<OnlineBrowserFrontEndArgs>(args);
            var path = Global.getPath("config\\" + OnlineBrowser.defaultbrowser_cfg);
            // FileMode.Create truncates an existing config file, so it holds only the latest
            // choice.
            using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
            {
                var data = new BrowserType() { Type = value.Browsers };
                string str = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                // Encoding.UTF8.GetBytes emits no byte-order mark, so the file holds just the JSON
                // text.
                var bufferStr = System.Text.Encoding.UTF8.GetBytes(str);
                fileStream.Write(bufferStr, 0, bufferStr.Length);
            }
            OnlineBrowser broswer = new OnlineBrowser();
            broswer.BroswerUrl(value.Url, value.Browsers);
        }

        #region 鹰眼
        private void RequestAccountData()
        {
            // The server call runs on a thread-pool task so the caller is not blocked, and the
            // FrmMain properties are written from that background thread. pbxVisble is first
            // cleared and then set again only for customer-service accounts.
            Task.Factory.StartNew(() =>
            {
                FrmMain.GetInstance().pbxVisble = false;
                // A null isCustomerService is coalesced to "", so only the exact string "1" counts
                // as a customer-service account.
                if ((Global.loginout.data.userinfo.isCustomerService ?? "") == "1")
                {
                    FrmMain.GetInstance().pbxVisble = true;
                    var jsonStr = ServerOperation.GetAccountStatus();
                    if (!String.IsNullOrEmpty(jsonStr))
                    {
                        // The response must be non-empty and its code field must equal
                        // ServerResultCodes.C0 before it is deserialized. accountStatus changes
                        // only when a non-empty status comes back, so any failure leaves the
                        // previous status in place.
                        string code = ToolUtils.getJson(jsonStr, ConstOperation.KeyOfCode);
                        if (code == ServerResultCodes.C0)
                        {
                            var ret = Newtonsoft.Json.JsonConvert.DeserializeObject<AccountStatusOutPutArgs>(jsonStr);
                            if (ret != null && ret.data != null && !String.IsNullOrEmpty(ret.data.status))
                            {
                                FrmMain.GetInstance().accountStatus = ret.data.status;
                            }
                        }
                    }
                }
            });
        }
        #endregion

        #region 后台服务管理
        /// <summary>
        /// 主工作区操作回调：点击背景
        /// </summary>
        public void CS_Main_WebChromClick(Object obj)
        {
            FrmMain.GetInstance().SetMenuVisbleFalse();
        }

        /// <summary>
        /// 账号状态改变
        /// </summary>
        /// <param name="strobj"></param>
        public void CS_Main_GetForegroundOrBackground(String strobj)
        {
            // strobj is read for its "stage" and "permission" fields. Permission goes through
            // bool.TryParse, so "True" or "true" give true, while a missing field or text such as
            // "1" give false.
            String stageValue = ToolUtils.getJson(strobj, "stage");
            var isPms = ToolUtils.getJson(strobj, "permission");
            bool.TryParse(isPms ?? "", out var isps);
            // Both branches apply SetState to every panelMore control tagged "SwitchBackground".
            // They differ only in ShowPersonInfo, which is true for "front" and false for any
            // other stage, including a missing one. When no tagged control exists, the method
            // returns before ShowPersonInfo changes. The cast to Label throws if a tagged control
            // is not a Label.
            if (stageValue == "front")
            {
                var ctrl = FrmMain.GetInstance().panelMore.Controls.Cast<Control>()
                    .Where(lbl => (lbl.Tag?.ToString() ?? "") == "SwitchBackground");
                if (!ctrl.Any()) return;
                foreach (var item in ctrl)
                    SetState(stageValue, (Label)item, isps);
                FrmMain.GetInstance().ShowPersonInfo = true;
            }
            else
            {
                var ctrl = FrmMain.GetInstance().panelMore.Controls.Cast<Control>()
                    .Where(lbl => (lbl.Tag?.ToString() ?? "") == "SwitchBackground");
                if (!ctrl.Any()) return;
                foreach (var item in ctrl)
                    SetState(stageValue, (Label)item, isps);
                FrmMain.GetInstance().ShowPersonInfo = false;
            }
        }


        /// <summary>
        /// The delegate type lets SetState re-invoke itself on the thread that owns the label.
        /// </summary>
        private delegate void dlgState(String stage, Label lbl, bool isps);
        private void SetState(String stage, Label lbl, bool isps)
        {
            if (lbl == null) return;
            // Control.Invoke is synchronous, so the caller waits until the label has been updated
            // on its UI thread.
            if (lbl.InvokeRequired)
            {
                lbl.Invoke(new dlgState(SetState), stage, lbl, isps);
            }
            else
            {
                // The label text toggles between two exact strings, leading spaces included.
                // "front" turns "  返回前台" into "  后台管理" and shows the full search, and any other
                // stage does the reverse and hides it. When the text matches neither form, only
                // visibility changes. Without permission the label ends up hidden in either
                // branch.
                if (stage == "front")
                {
                    lbl.Visible = true;
                    if (lbl.Text == "  返回前台")
                    {
                        lbl.Text = "  后台管理";
                        FrmMain.GetInstance().FullSearchVisible(true);
                    }

                    if (!isps)
                    {
                        lbl.Visible = false;
                    }
                }
                else
                {
                    lbl.Visible = true;
                    if (lbl.Text == "  后台管理")
                    {
                        lbl.Text = "  返回前台";
                        FrmMain.GetInstance().FullSearchVisible(false);
                    }
                    if (!isps)
                    {
                        lbl.Visible = false;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// web办公
        /// </summary>
        /// <param name="url"></param>
        public void CS_Main_Office(String url)
        {
            FrmMain.GetInstance().clickedOffice(url);
        }

        /// <summary>
        /// web办公（隐藏panel）
        /// </summary>
        /// <param name="obj"></param>
        public void CS_Main_VisblePanel(String obj)
        {
            // The panel is hidden through dropPanel.Invoke so the change runs on its UI thread;
            // the obj argument plays no part.
            FrmMain.GetInstance().dropPanel.Invoke(new Action(() => { FrmMain.GetInstance().dropPanel.Visible = false; }));
        }

        /// <summary>
        /// 一键已读消息中心
        /// </summary>
        /// <param name="orgId"></param>
        public void CS_Main_readAllMessageCenter(Int32 orgId)
        {
        }

        /// <summary>
        ///  点击单项已读消息中心
        /// </summary>
        public void CS_Main_readSingleMessageCenter(int mtype, int orgid, String mid)
        {
        }

        /// <summary>
        /// 点击单项已读客服聊天
        /// </summary>
        public void CS_Main_readingChatSingleReading(String sessid, String seqid)
        {
        }
        /// <summary>
        /// 一键已读客服聊天
        /// </summary>
        public void CS_Main_readingChatAllReading(String sessid)
        {
        }
        /// <summary>
        /// 一键已读系统消息
        /// </summary>
        public void CS_Main_ReadingSystemMessage()
        {

        }

        /// <summary>
        /// 点击单项已读客服聊天
        /// </summary>
        public void CS_Main_chatProgramHasBeenRead(String orgid, String projectId)
        {
        }

        /// <summary>
        /// 已读企微信息flash回退
        /// </summary>
        /// <param name="type">0:企微私聊会话,1:企业社群会话</param>
        /// <param name="orgid"></param>
        public void CS_Main_InfoReading(String type, String orgid)
        {
        }

        /// <summary>
        /// 更新会话黑名单列表
        /// </summary>
        /// <param name="listStr"></param>
        public void UpdateIgnoreList(String listStr)
        {
            // When the JSON deserializes to null, the ignore list is reset to an empty list. An
            // object that has no data field still assigns its null data.
            var value = Newtonsoft.Json.JsonConvert.DeserializeObject<IgnoreList>(listStr);
            if (value != null)
            {
                Global.MessageConfig.IgnoreSessionIdList = value.data;
            }
            else
            {
                Global.MessageConfig.IgnoreSessionIdList = new List<string>();
            }
            // The raw input is logged whether or not it parsed into a list.
            Logger.Default.Debug("UpdateIgnoreList  List:" + listStr);
        }

        /// <summary>
        /// 离线消息更新处理消息聊天面板的问题
        /// </summary>
        /// <param name="jsonstr"></param>
        public void AppendMessageFixMesList(String jsonstr)
        {

        }


        /// <summary>
        /// 消息推送
        /// 消息类型：4、6007（会话消息推送总入口）
        /// </summary>
        /// <param name="msgjson"></param>
        public void AppendMessage(String msgjson)
        {
            if (!String.IsNullOrEmpty(msgjson))
            {
                Logger.Default.Debug("【消息】" + msgjson);
                MessageBody msg = null;
                // The message's type field picks the handler: "4" goes to
                // FrmMessageCenter.SendMessage and "6007" to readMessage. Any other type is logged
                // above and otherwise dropped, and so is an empty payload.
                var Type = ToolUtils.getJson(msgjson, ConstOperation.KeyOfType);
                switch (Type)
                {
                    case "4":
                        FrmMessageCenter.Instance.Value.SendMessage(msgjson);
                        break;
                    case "6007":
                        FrmMessageCenter.Instance.Value.readMessage(msgjson);
                        break;
                }
            }
        }



        /// <summary>
        /// 会话接口
        /// </summary>
        /// <param name="paraJson"></param>
        public void CS_Main_TrayCommunicationDuct(String paraJson)
        {
            // While the chat window is visible the push is ignored. Otherwise "type" chooses the
            // cache action: "0" replaces the cache with msgs, "1" merges msgs and alerts the user,
            // and "2" removes the listed session ids. A missing key makes the indexer return null,
            // and ToString then throws.
            if (FrmChatMsg.Instance.Value.Visible) { }
            else
            {
                Newtonsoft.Json.Linq.JObject jObject = ToolUtils.getJsonObj(paraJson);
                var type = jObject["type"].ToString();
                switch (type)
                {
                    case "0":
                        {
                            var str = jObject["msgs"].ToString();
                            var msgs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MessageBody>>(str);
                            CachMessage.Instance.Reset(msgs);
                            break;
                        }
                    case "1":
                        {
                            var str = jObject["msgs"].ToString();
                            var msgs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MessageBody>>(str);
                            CachMessage.Instance.AddOrUpdate(msgs);
                            // 闪烁 && 声音
                            var originWindow = jObject["originWindow"].ToString();
                            if (originWindow == "0" && !FrmMain.GetInstance().IsActivated)
                            {
                                FrmMain.GetInstance().Invoke(new Action(() =>
                                {
                                    FlashHelper.FlashWin(FrmMain.GetInstance());
                                }));
                            }
                            // A sound plays on every type "1" push: call.wav when hasAtSelf is
                            // "1", and voice.wav for any other value.
                            var hasAtSelf = jObject["hasAtSelf"].ToString();
                            if (hasAtSelf == "1")
                            {
                                ToolUtils.play("call.wav"); ;
                            }
                            else
                            {
                                ToolUtils.play("voice.wav");
                            }
                            break;
                        }
                    case "2":
                        {
                            var removeStrs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(jObject["removeSessionIds"].ToString());
                            CachMessage.Instance.Remove(removeStrs);
                            break;
                        }
                    default:
                        break;
                }
            }

        }


        /// <summary>
        /// 闪烁
        /// </summary>
        public void CS_Main_FlashWin(string originWindow)
        {
            // The else branch covers two cases: originWindow is not "0", or it is "0" but the main
            // window is already activated. For example, originWindow "0" with the main window
            // focused flashes the chat window, provided the chat window is not active.
            if (originWindow == "0" && !FrmMain.GetInstance().IsActivated)
                FrmMain.GetInstance().Invoke(new Action(() =>
                {
                    FlashHelper.FlashWin(FrmMain.GetInstance());
                }));
            else if (!FrmChatMsg.Instance.Value.IsActive)
                FrmChatMsg.Instance.Value.Invoke(new Action(() =>
                {
                    FlashHelper.FlashWin(FrmChatMsg.Instance.Value);
                }));
        }

        /// <summary>
        /// 保存header信息
        /// </summary>
        /// <param name="header"></param>
        public void saveHeader(String header)
        {
            // The header text is pasted into the script verbatim, so it must be a valid JavaScript
            // expression. For example, {"a":1} becomes PC.getPCHeaders({"a":1}). The script is
            // queued asynchronously and this method does not wait for it.
            ChromWeb.Instance.MessageBrowser.ExecuteJavaScriptAsync("PC.getPCHeaders(" + header + ")");
        }

        #region 消息中心

        public void CS_Main_MessageCenter()
        {
            FrmMessageCenter.Instance.Value.SetShow();
        }

        #endregion



        /// <summary>
        /// 闪烁托盘
        /// </summary>
        /// <param name="json"></param>
        public void CS_Main_DisableNotify(String json)
        {
            Logger.Default.Debug("CS_Main_DisableNotify  入参:" + json);
            // The json is handed unchanged to FrmMain.DisableTuoPan after it is logged.
            FrmMain.GetInstance().DisableTuoPan(json);
        }

        /// <summary>
        /// 粘贴板是否有值
        /// </summary>
        public JsPromise<bool> CS_Main_ClipBoardHasValue()
        {
            // The WinForms Clipboard needs an STA thread, so the checks run on FrmMain's UI
            // thread. Because Invoke is synchronous, the captured result is final before it is
            // returned.
            bool result = false;
            FrmMain.GetInstance().Invoke(new Action(() =>
            {
                // The formats are probed in order (text, then image, then file list), and each
                // return stops at the first hit. Each probe swallows its own exceptions, so a
                // failed read counts as empty and the next format is tried. The promise always
                // succeeds, and false means nothing was found.
                try
                {
                    var text = Clipboard.GetText();
                    if (!string.IsNullOrEmpty(text))
                    {
                        result = true;
                        return;
                    }
                }
                catch (System.Exception)
                {
                }

                try
                {
                    Image image = Clipboard.GetImage();
                    if (image != null)
                    {
                        result = true;
                        return;
                    }
                }
                catch (System.Exception)
                {
                }

                try
                {
                    System.Collections.Specialized.StringCollection files = Clipboard.GetFileDropList();
                    if (files != null && files.Count > 0)
                    {
                        result = true;
                        return;
                    }
                }
                catch (System.Exception)
                {
                }
            }));
            return JsPromiseFactory.Success<bool>(result);
        }

        /// <summary>
        /// 触发Ctrl+v事件
        /// </summary>
        public void CS_Main_CtrlV()
        {
            CombineKey.CtrlV();
        }

        /// <summary>
        /// Ctrl+x
        /// </summary>
        public void CS_Main_CtrlX()
        {
            CombineKey.CtrlX();
        }

        /// <summary>
        /// Ctrl+c
        /// </summary>
        public void CS_Main_CtrlC()
        {
            CombineKey.CtrlC();
        }

        /// <summary>
        /// 读取粘贴板里的文件
        /// </summary>
        /// <param name="sizeLimit">文件体积上限</param>
        [Obsolete]
        public JsPromise<ReadFileByClipboardResultModel> CS_Main_ReadFileByClipboard(int sizeLimit = int.MaxValue)
        {
            // Only the first entry of the file-drop list is read, on the UI thread. sizeLimit
            // defaults to int.MaxValue. For example, with sizeLimit 1048576 a 2 MB file yields
            // overSize and leaves data unset. An exception from opening the file is not caught
            // here and is passed back through Invoke.
            ReadFileByClipboardResultModel result = new ReadFileByClipboardResultModel();
            FrmMain.GetInstance().Invoke(new Action(() =>
            {
                if (Clipboard.GetFileDropList().Count != 0)
                {
                    using (FileStream fs = new FileStream(Clipboard.GetFileDropList()[0], FileMode.Open))
                    {
                        if (fs.Length > sizeLimit)
                        {
                            result.state = ReadFileByClipboardResultModel.ReadState.overSize;
                            return;
                        }
                        byte[] b = new byte[fs.Length];
                        fs.Read(b, 0, b.Length);
                        // The whole file is returned as one Base64 string, about four thirds of
                        // the file's size.
                        result.data = Convert.ToBase64String(b);
                        result.state = ReadFileByClipboardResultModel.ReadState.success;
                    }
                }
                else
                {
                    result.state = ReadFileByClipboardResultModel.ReadState.noFile;
                };
            }));
            return JsPromiseFactory.Success<ReadFileByClipboardResultModel>(result);
        }

        #region 图片复制粘贴相关

        /// <summary>
        /// PC粘贴图片
        /// </summary>
        /// <param name="base64"></param>
        public void CS_Main_PastePic(string base64)
        {
            try
            {
                FrmMain.Instance.Value.Invoke(new Action(() =>
                {
                    // Splitting on commas and keeping the last part strips a data-URL prefix:
                    // "data:image/png;base64,AAAA" gives "AAAA", and a string without a comma is
                    // used whole. Exceptions thrown inside Invoke come back to the outer try, so a
                    // bad image leaves the clipboard unchanged without any message.
                    string[] splitbase64 = base64.Split(',');
                    string base64Str = splitbase64.LastOrDefault();
                    Bitmap bitmap = PictureHelper.Base64StringToBitmap(base64Str);
                    Clipboard.SetImage(bitmap);
                }));
            }
            catch (System.Exception)
            {
                //nothing to do
            }
        }

        /// <summary>
        /// 清理剪切板记录
        /// </summary>
        /// <returns></returns>
        public JsPromise<bool> CS_Main_CleanClipboardRecord()
        {
            ClipboardRecord.Instance.CleanRecord();
            return JsPromiseFactory.Success<bool>(true);
        }
        #endregion

        #region HTML5消息提示/指引标记/聊天置顶
        public void CS_Main_SetGuidePage(string obj)
        {
            Logger.Default.Debug("CS_Main_SetGuidePage  入参:" + obj);
            // bool.Parse accepts only "true" or "false" (any case, with surrounding whitespace),
            // and any other text throws a FormatException that is not caught here.
            FrmMain.GetInstance().GuidePage(bool.Parse(obj));
        }

        #endregion

        /// <summary>
        /// 打开文档
        /// </summary>
        /// <param name="jsonStr"></param>
        public void CS_Main_OpenDocument(string jsonStr)
        {
            // The document window is created on FrmMain's UI thread. A null from OpenWindow shows
            // an alert and stops. Otherwise the form gets a fixed 1440×960 size, both before Show
            // and again through SetShow.
            FrmMain.GetInstance().Invoke(new Action(() =>
            {
                var workingArea = Screen.GetWorkingArea(FrmMain.GetInstance());
                FrmDocument window = DocumentFormManage.Instance().OpenWindow(jsonStr);
                if (window == null)
                {
                    ExAlert.GetInstance().ShowAlert("无法创建独立窗口!", FrmMain.GetInstance());
                    return;
                }
                window.Width = 1440;
                window.Height = 960;
                window.Show();
                window.SetShow(1440, 960);
            })); 

        }

        /// <summary>
        /// 置顶
        /// </summary>
        /// <param name="jsonStr"></param>
        public void CS_Main_DocumentTop(string jsonStr)
        {
            FrmMain.GetInstance().Invoke(new Action(() =>
            {
                // The window is looked up with the same json string used to open it; the
                // null-conditional call makes an unknown key a no-op.
                FrmDocument window = DocumentFormManage.Instance().GetWindow(jsonStr);
                window?.SetTop();
            }));
            
        }

        /// <summary>
        /// 文档知识库窗口集合
        /// </summary>
        public JsPromise<List<DocumentCommunication>> CS_Main_DocumentWindows()
        {
            List<DocumentCommunication> list = new List<DocumentCommunication>();
            string[] strs = DocumentFormManage.Instance().GetWindowsKeys();
            if (strs != null)
            {
                foreach (var item in strs)
                {
                    // Each window key is expected in the form "orgId-projectId". For example,
                    // "12-345" gives orgId 12 and projectId 345. A key without a dash, or with
                    // non-numeric parts, throws an index or format exception. A null key array
                    // gives an empty list.
                    list.Add(new DocumentCommunication() { orgId = int.Parse(item.Split('-')[0]), projectId = int.Parse(item.Split('-')[1]) });
                }
            }
            return JsPromiseFactory.Success<List<DocumentCommunication>>(list);
        }

        #region 上热更新

        /// <summary>
        /// 热更新推送的消息
        /// </summary>
        public void HotUpdateMessage(string json)
        {
            Hotupdate.HotupdateManger.HotupdateMessage(json);
        }

        #region 实现H5端的上热更新
        /// <summary>
        /// H5国际化后，H5重新加载时，PC端重新刷新H5的主页面，显示home页面的H5内容
        /// </summary>
        public void HotReLoad()
        {
            // The hot-update message request is made first, and then the main page is reloaded
            // through LoadChrome(false).
            Common.HotRequestCommon.HotRequest.RequestHotMessage(); 
            FrmMain.Instance.Value.LoadChrome(false);
        }
        #endregion
        #endregion

        /// <summary>
        /// 停止加载
        /// </summary>
        public void CS_Main_StopLoadding()
        {
            // The order is: hide the loading animation, apply the screen-capture startup settings,
            // then publish ChromeMainIsBack, so that subscribers run after those settings are in
            // place.
            FrmMain.Instance.Value.ShowLoadFlash(false);
            CatchScreenConfigSetup.StartUpSet();
            EventHelper.GetEvent<PubSubEvent<ChromeMainIsBack>>().Publish(new ChromeMainIsBack());
        }

        /// <summary>
        /// 获取pc版本
        /// </summary>
        /// <returns></returns>
        public JsPromise<string> CS_Main_GetPcVersion()
        {
            // The version is read from GalviRia.exe in the application base directory.
            // GetVersionInfo throws if that file is missing, and FileVersion is null when the file
            // has no version resource.
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "GalviRia.exe");
            return JsPromiseFactory.Success<string>(info.FileVersion);
        }

        /// <summary>
        /// Busy flag for CS_Main_OpenDiligenceTool. It is set before the tool opens and cleared
        /// after Open returns.
        /// </summary>
        private bool isOpenDiligenceTool = false;

        /// <summary>
        /// 调取工具包
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public JsPromise<string> CS_Main_OpenDiligenceTool(string json)
        {
            // A call that arrives while the flag is set returns "0" without opening another tool;
            // every path returns "0".
            if (isOpenDiligenceTool)
                return JsPromiseFactory.Success<string>("0");
            isOpenDiligenceTool = true;
            Logger.Default.Debug("CS_Main_OpenDiligenceTool  入参:" + json);
            DiligenceToolHelper diligenceTool = new DiligenceToolHelper();
            diligenceTool.Open(json);
            isOpenDiligenceTool = false;
            return JsPromiseFactory.Success<string>("0");
        }

        /// <summary>
        /// 在 PC 端打开浏览器 页面链接（去掉之前一系列复杂功能）
        /// </summary>
        /// <param name="url">链接</param>
        public void CS_Main_ExternalWeb(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                MessageBox.Show("URL不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                url = "https://" + url;
            }

            try
            {
                // 读取系统设置
                ISystemSet set = new SystemSetManage();
                // Browser selection works in steps. If getBrowserList finds no browsers, the
                // system default opens the URL. If no setting or browser name is configured, the
                // selection dialog is shown. If the configured browser's executable does not
                // exist, a warning and the dialog follow. Otherwise StartBroswerTwo launches it.
                var systemSetInfo = set.GetConfig();
                OnlineBrowser onlineBrowser = new OnlineBrowser();
                var broswerList = onlineBrowser.getBrowserList();
                if (broswerList == null || broswerList.Count <= 0)
                {
                    Process.Start(url); 
                    Logger.Default.Info("未从注册表读取到浏览器，使用系统默认打开：{0}", url);
                    return;
                }
                // NewBrowser wins over DefaultBrowser unless it is null. An empty NewBrowser is
                // still chosen and then leads to the selection dialog.
                var defaultbrowser = systemSetInfo?.NewBrowser ?? systemSetInfo?.DefaultBrowser;
                if (systemSetInfo == null || string.IsNullOrEmpty(defaultbrowser))
                { 
                    ShowBrowserSelectDialog(url, broswerList);
                    return;
                }
                bool isValid = false;
                string browserKey = string.Empty;
                // The rdcloudChromeKey setting maps to the bundled tools\Chrome\chrome.exe. Other
                // names are looked up in the browser list, whose values are executable paths that
                // must exist on disk.
                if (defaultbrowser.Equals(OnlineBrowser.rdcloudChromeKey))
                {
                    //开启云桌面
                    browserKey = Global.getPath("tools\\Chrome\\chrome.exe");
                    isValid = File.Exists(browserKey);
                }
                else if (broswerList.ContainsKey(defaultbrowser))
                {
                    browserKey = broswerList[defaultbrowser]; 
                    isValid = File.Exists(browserKey);
                }

                if (!isValid)
                { 
                    MessageBox.Show($"配置的默认浏览器「{defaultbrowser}」不存在！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ShowBrowserSelectDialog(url, broswerList);
                    return;
                }
                // 打开浏览器
                onlineBrowser.StartBroswerTwo(browserKey, url);
            }
            catch (Exception ex)
            {
                // Any exception in the steps above shows its message and then offers the dialog
                // with a freshly read browser list.
                MessageBox.Show($"打开浏览器失败：{ex.Message}\n请选择要使用的浏览器", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                OnlineBrowser onlineBrowser = new OnlineBrowser();
                ShowBrowserSelectDialog(url, onlineBrowser.getBrowserList());
            }

        }

        /// <summary>
        /// 显示浏览器选择对话框
        /// </summary>
        private void ShowBrowserSelectDialog(string url, Dictionary<string,string> browserlist)
        {
            try
            {
                // Only the browser names (the dictionary keys) are sent, and a null or empty list
                // becomes an empty array.
                List<string> exit = new List<string>(); 
                if (browserlist != null && browserlist.Count > 0)
                { 
                    foreach (var value in browserlist)
                    { 
                        exit.Add(value.Key);
                    }
                }

                var args = new OnlineBrowserArgs
                {
                    Browsers = exit.ToArray(),
                    Url = url,
                };

                var str = Newtonsoft.Json.JsonConvert.SerializeObject(args);
                // The page receives JSON with Browsers and Url through
                // PC.cstojs_doLoadOnlineServer. If building or sending it throws, the URL falls
                // back to the system default handler.
                FrmMain.GetInstance().cw.addCSharpToJsEventHandler("PC.cstojs_doLoadOnlineServer", new Object[] { str });
                Logger.Default.Info("触发浏览器选择弹窗，URL：{0}，可选浏览器数量：{1}", url, exit.Count);
            }
            catch (Exception)
            { 
                System.Diagnostics.Process.Start(url);
            }
        }

        /// <summary>
        /// 获取全局快捷键的节点映射表
        /// </summary>
        public JsPromise<Dictionary<string, string[]>> CS_Main_GetShortCutMap()
        {
            // CatchScreenNew has the form "<modifier code>+<key>". For example, "1+A" gives
            // ["Ctrl","Shift","A"] and "3+S" gives ["Alt","Shift","S"]. An unrecognised code adds
            // no modifier, and a value without '+' throws when str[1] is read. Modifier names come
            // from the KeyModifiers member names.
            var newCatchScreen = SystemSetPara.CatchScreenNew;
            string[] str = newCatchScreen.Split('+');
            //处理前端 截屏快捷键 ☟
            List<String> s = new List<string>();
            switch (str[0])
            {
                case "1":
                    s.Add(KeyModifiers.Ctrl.ToString());
                    s.Add(KeyModifiers.Shift.ToString());
                    break;
                case "2":
                    s.Add(KeyModifiers.Alt.ToString());
                    break;
                case "3":
                    s.Add(KeyModifiers.Alt.ToString());
                    s.Add(KeyModifiers.Shift.ToString());
                    break;
            }
            s.Add(str[1]);
            Dictionary<string, string[]> result = new Dictionary<string, string[]>
            {
                { "CatchScreen", s.ToArray() },
            };

            return JsPromiseFactory.Success<Dictionary<string, string[]>>(result);
        }

        /// <summary>
        /// 内置截屏功能的触发入口
        /// </summary>
        public void CS_Main_CatchScreen(CatchType behiver = CatchType.Default)
        {
            // Only a non-blank capture result is pushed to the page through PC.pcScreenShots; a
            // blank result sends nothing.
            ScreenCatcher catcher = new ScreenCatcher(behiver);
            var result = catcher.CatchScreen();
            if (!string.IsNullOrWhiteSpace(result))
            {
                ChromWeb.Instance.addCSharpToJsEventHandler("PC.pcScreenShots", new Object[] { result });
            }
        }

        /// <summary>
        /// H5图片一键复制
        /// </summary>
        public void CS_Main_CopyImage(string base64)
        {
            // The input must be a data URL. Only the part after the first comma is decoded, and
            // input without a comma is ignored. Decoding and the clipboard write run on FrmMain's
            // UI thread, and their exceptions are swallowed.
            string[] splitStr = base64.Split(',');
            if (splitStr.Length >= 2)
            {
                try
                {
                    FrmMain.Instance.Value.Invoke(new Action(() =>
                   {
                       byte[] imageBytes = Convert.FromBase64String(splitStr[1]);
                       Image image = Image.FromStream(new MemoryStream(imageBytes));
                       // Passing false to SetDataObject means the image is not kept on the
                       // clipboard after the application exits.
                       Clipboard.SetDataObject(image, false);
                   }));
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// 会话黑名单列表
        /// </summary>
        public class IgnoreList
        {
            /// <summary>
            /// The session ids that are copied into Global.MessageConfig.IgnoreSessionIdList.
            /// </summary>
            public List<string> data { get; set; }
        }
    }
}
