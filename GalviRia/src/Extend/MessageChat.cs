/*
 * Gives the embedded chat page one shared object, reached through the lazy Instance, whose public
 * methods turn JSON strings and plain values into actions on the desktop host. These actions cover
 * window state on FrmMain and FrmChatMsg, file, folder and version downloads handed to
 * FrmMain.DownLoadFiles, document views opened through OnlineBrowser with AES-encrypted query
 * text, clipboard and hotkey work, and updates to the cached chat messages. Most methods
 * deserialize their argument with Json.NET, fill in download or preview argument objects and pass
 * them on, while those returning JsPromise wrap a value computed synchronously. Clipboard and
 * window-flash work is marshalled to the UI thread through Invoke, and the account status lookup
 * runs on a background task. Apart from the instance and one timestamp, every value these methods
 * set lives in Global, Logger or the forms.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Extend.CEF;
using GalviRia.Extend.HotKey;
using GalviRia.Forms;
using GalviRia.model.systemset;
using GalviRia.Module.filetrans;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Module.filetrans.FileDownload;
using GalviRia.Module.msginfo;
using GalviRia.Module.onlinebrowser;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Model;
using PririVio.Model.DataModels;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace GalviRia.Extend
{
    public sealed class MessageChat : CEFBase
    {
        /// <summary>
        /// ExecutionAndPublication makes concurrent first reads of Value run the factory only once,
        /// so every caller shares one object; the private constructor leaves this as the only way
        /// to obtain one.
        /// </summary>
        public static Lazy<MessageChat> Instance = new Lazy<MessageChat>(() => new MessageChat(), LazyThreadSafetyMode.ExecutionAndPublication);
        private readonly DateTime lastTime = DateTime.MinValue;
        private MessageChat()
        {}


        /// <summary>
        /// Both window types and the payload string go to FrmMain.windowCommunicationDuctChat
        /// unchanged; no checking happens here.
        /// </summary>
        public void windowCommunicationDuct(WindowTypeEnum windowTypeEnum, WindowTypeEnum windowTypeEnum1, string c)
        {
            FrmMain.Instance.Value.windowCommunicationDuctChat(windowTypeEnum, windowTypeEnum1, c);
        }

        public void windowPupo()
        {
            // Invoke runs the flash synchronously on FrmMain's UI thread, as WinForms controls
            // must be used from the thread that created them.
            FrmMain.Instance.Value.Invoke(new Action(()=>{
                FrmChatMsg.Instance.Value.FlashWin();
            }));
        }

        public void noTop()
        {
            FrmChatMsg.Instance.Value.noTop();
        }

        public JsPromise<bool> windowStatusModify(WindowTypeEnum windowTypeEnum,
            WindowTypeEnum windowTypeEnum1,
            WindowStatusEnum windowTypeEnum2, string c)
        {
            // Each status maps to one FrmMain call: MIN and MAX_MIN both minimize, and any value
            // not listed falls back to the same show call used for HIDE, passing the window type
            // and payload.
            switch (windowTypeEnum2)
            {
                case WindowStatusEnum.SHOW:
                    FrmMain.Instance.Value.MessageChatClose();
                    break;
                case WindowStatusEnum.HIDE:
                    FrmMain.Instance.Value.MessageChatShow(windowTypeEnum,c);
                    break;
                case WindowStatusEnum.TOP:
                    FrmMain.Instance.Value.MessageChatTop(windowTypeEnum);
                    break;
                case WindowStatusEnum.MIN:
                    FrmMain.Instance.Value.MessageChatMin();
                    break;
                case WindowStatusEnum.MAX_MIN:
                    FrmMain.Instance.Value.MessageChatMin();
                    break;
                case WindowStatusEnum.FULL_SCREEN:
                    FrmMain.Instance.Value.MessageChatMax();
                    break;
                case WindowStatusEnum.EXIT_FULL_SCREEN:
                    FrmMain.Instance.Value.MessageNormal();
                    break;
                default:
                    FrmMain.Instance.Value.MessageChatShow(windowTypeEnum, c);
                    break;
            } 

            // The result is true on every branch; an exception from a FrmMain call propagates
            // instead of producing a result.
            return JsPromiseFactory.Success(true);
        }

        public void CS_Main_GlobalChatFilePreview(String str)
        {
            // The address is the document base URL, then the show path, then the AES-encrypted
            // form of the caller's string appended with no credentials added, unlike
            // CS_Main_ShowFileToWPS, which adds login fields before encrypting.
            string _webApiServerUrl = ConstOperation.DOC_URL + ConstOperation.SHOW_FILE_TOWPS;
            string parametrEncrypt = ParameterEncrypt.EncryptByAES(str);
            _webApiServerUrl += parametrEncrypt;
            OnlineBrowser ob = new OnlineBrowser();
            ob.StartBroswerChatOne(_webApiServerUrl);
        }

        public void CS_Main_GlobalChatDownLoadFileOpen(String jsonstr)
        {
            // Rebuilds the JSON text so each run of backslashes or forward slashes becomes one
            // escaped backslash pair: a raw C:\docs\a.txt, which is not valid JSON, becomes
            // C:\\docs\\a.txt and deserializes to C:\docs\a.txt, and C:/docs/a.txt ends the same
            // way. RemoveEmptyEntries merges doubled separators, so input that is already escaped
            // is not doubled again. The split covers the whole string, so slashes in every field
            // are rewritten.
            StringBuilder sb = new StringBuilder();
            string[] arr = jsonstr.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            int len = arr.Length;
            for (int i = 0; i < len; i++)
            {
                if (i == len - 1)
                {
                    sb.AppendFormat("{0}", arr[i]);
                }
                else
                {
                    // The C# literal holds two backslash characters, which is the JSON escape for
                    // one.
                    sb.AppendFormat("{0}", arr[i] + "\\\\");
                }
            }
            jsonstr = sb.ToString();

            // A null model, as from an empty string, skips everything without any feedback to the
            // page.
            GloableChatOpenOrSaveModel model = Newtonsoft.Json.JsonConvert.DeserializeObject<GloableChatOpenOrSaveModel>(jsonstr);
            if (model != null)
            {
                // The parent folder checked for type 1 comes from this FileInfo's Directory
                // property.
                Alphaleonis.Win32.Filesystem.FileInfo fi = new Alphaleonis.Win32.Filesystem.FileInfo(model.filePath);

                // Type 0 requires the file itself to exist and type 1 only its containing folder;
                // any other type skips both checks and goes straight to OpenFolder.
                if ((model.type == "0" && !fi.Exists)
                       || (model.type == "1" && !fi.Directory.Exists))
                {
                    // The failure is reported back to the page as a copy of the request whose type
                    // is forced to 1.
                    GloableChatOpenOrSaveModel _openModel = new GloableChatOpenOrSaveModel()
                    {
                        seqId = model.seqId,
                        fileId = model.fileId,
                        rfsId = model.rfsId,
                        filePath = model.filePath,
                        type = "1",
                        sessionId = model.sessionId,
                        isChatPreview = model.isChatPreview
                    };
                    var openserjson = Newtonsoft.Json.JsonConvert.SerializeObject(_openModel);
                    // Backslashes become // and single quotes are escaped so the serialized JSON
                    // fits inside the single-quoted JavaScript string passed to
                    // PC.pcFileDownloadStatus.
                    CEFBrowserExtend.ExecuteJavaScriptAsync(FrmMain.GetInstance().cw.getWebBrowser(),
                                        string.Format("PC.pcFileDownloadStatus('{0}')", openserjson.Replace("\\", "//").Replace("'", "\\'")));

                    // BeginInvoke queues the error dialog on the UI thread without waiting, so
                    // this method returns before the alert appears.
                    FrmMain.GetInstance().BeginInvoke((Action)(() =>
                    {
                        FrmAlert.ShowError(FrmMain.GetInstance(), "文件不存在或路径错误！");
                    }));
                }
                else
                    Global.OpenFolder(model.filePath, model.type);
            }
        }

        /// <summary>
        /// Writes the user id, organization and project into the shared login state, then stores a
        /// serialized UserMsg snapshot of those values plus crmId and name in Logger.UserMsg; the
        /// account status request starts only after these writes, so it sees the new identity.
        /// </summary>
        public void CS_Main_ReceiveOranId(string oranId, string projectId, string userId)
        {
            Global.loginout.data.userinfo.id = userId;
            Global.orgid = oranId;
            Global.loginout.data.projectId = projectId;
            UserMsg usermsg = new UserMsg();
            usermsg.crmId = Global.loginout.data.userinfo.crmId;
            usermsg.userid = Global.loginout.data.userinfo.id;
            usermsg.name = Global.loginout.data.userinfo.name;
            usermsg.orgid = Global.orgid;
            usermsg.projectid = Global.loginout.data.projectId;
            Logger.UserMsg = Newtonsoft.Json.JsonConvert.SerializeObject(usermsg);
            // Returns at once, because the status lookup runs on a background task.
            RequestAccountData();
        }

        private void RequestAccountData()
        {
            // StartNew runs the body on a thread-pool thread so the server call does not block the
            // caller; the task is neither awaited nor observed, so an exception inside it never
            // reaches this method.
            Task.Factory.StartNew(() =>
            {
                // The flag is cleared first and set again only for customer-service users, so any
                // other user ends with pbxVisble false; a null isCustomerService counts as not 1.
                FrmMain.GetInstance().pbxVisble = false;
                if ((Global.loginout.data.userinfo.isCustomerService ?? "") == "1")
                {
                    FrmMain.GetInstance().pbxVisble = true;
                    string jsonstr = ServerOperation.GetAccountStatus();
                    if (!string.IsNullOrEmpty(jsonstr))
                    {
                        string code = ToolUtils.getJson(jsonstr, ConstOperation.KeyOfCode);
                        // accountStatus changes only when the server returns code C0 with a
                        // non-empty status; any other reply, or an empty response, leaves the
                        // earlier value in place.
                        if (code == ServerResultCodes.C0)
                        {
                            var accountSt = Newtonsoft.Json.JsonConvert.DeserializeObject<AccountStatusOutPutArgs>(jsonstr);
                            if (accountSt != null && accountSt.data != null && !string.IsNullOrEmpty(accountSt.data.status))
                            {
                                FrmMain.GetInstance().accountStatus = accountSt.data.status;
                            }
                        }
                    }
                }
            });
        }

        public void CS_Main_DownloadFile(String jsonStr)
        {
            // Nothing is downloaded unless the request parses and lists at least one file.
            var dowloadFrontEndFileArgs = Newtonsoft.Json.JsonConvert.DeserializeObject<DownloadFrontEndFile>(jsonStr);
            if (dowloadFrontEndFileArgs != null
                && dowloadFrontEndFileArgs.datas != null
                && dowloadFrontEndFileArgs.datas.Count() > 0)
            {
                // Select sets each item's userdata in place from the request-level value; ToArray
                // is what forces the lambda to run, so without it no item would carry userdata
                // into the download.
                var dataRange = dowloadFrontEndFileArgs.datas.Select(r =>
                {
                    r.userdata = dowloadFrontEndFileArgs.userdata;
                    return r;
                }).ToArray();

                // Every download call in this class passes true as the second argument.
                FrmMain.GetInstance().DownLoadFiles(dataRange, true);
            }
        }

        //在线编辑
        public void OnlineEditing(string Url)
        {
            // The caller's relative url is appended to the document base address as is, without
            // encryption.
            OnlineBrowser Ob = new OnlineBrowser();
            Ob.StartBroswerChatOne(ConstOperation.DOC_URL + Url);
        }

        public void CS_Main_GlobalChatDownLoadFile(String jsonstr) //群聊下载文件
        {
            // Requests without datas or with an empty rfsId are ignored silently.
            var model = Newtonsoft.Json.JsonConvert.DeserializeObject<GlobalChatDownLoadFile>(jsonstr);
            if (model != null
                    && model.datas != null
                    && !string.IsNullOrEmpty(model.datas.rfsId))
            {
                var fileArg = new DownloadFrontEndFileArgs();
                fileArg.rfsId = model.datas.rfsId;
                fileArg.fileversion = model.datas.fileversion;
                int v;
                // A missing or non-numeric docType leaves v at 0, so such a file downloads with
                // DocType 0.
                int.TryParse(model.datas.docType, out v);
                fileArg.DocType = v;
                fileArg.FileName = model.datas.docName;
                fileArg.seqId = model.datas.seqId;
                fileArg.sessionId = model.datas.sessionId;
                fileArg.isChatPreview = model.datas.isChatPreview;
                // The single file is wrapped in an array so the batch download entry point can be
                // reused.
                var list = new List<DownloadFrontEndFileArgs>();
                list.Add(fileArg);
                FrmMain.GetInstance().DownLoadFiles(list.ToArray(), true);
            }
        }

        public void CS_Main_PastePic(string base64)
        {
            // Any exception from the decode or clipboard call, which Invoke rethrows here, is
            // discarded, so script gets no signal when the image was not placed on the clipboard.
            try
            {
                FrmMain.Instance.Value.Invoke(new Action(() =>
                {
                    // Keeps only the text after the last comma, dropping a data-URL header:
                    // data:image/png;base64,AAAA yields AAAA, and input without a comma passes
                    // through whole.
                    var base64orginla = base64.Split(',').LastOrDefault();
                    Bitmap bitmap = PictureHelper.Base64StringToBitmap(base64orginla);
                    // Clipboard calls need a single-threaded apartment thread, which is why this
                    // runs inside Invoke on the UI thread.
                    Clipboard.SetImage(bitmap);
                }));
            }
            catch (Exception)
            {
            }
        }

        public void CS_Main_GlobalChatDownloadFolder(string jsonStr)
        {
            var dowloadFrontEndFileArgs = Newtonsoft.Json.JsonConvert.DeserializeObject<DownloadFrontEndFile>(jsonStr);
            if (dowloadFrontEndFileArgs != null
                && dowloadFrontEndFileArgs.datas != null
                && dowloadFrontEndFileArgs.datas.Count() > 0)
            {
                // Every item in the folder takes the request's seqId as both seqId and
                // floderseqId, the shared userdata, and projectName as its folder name; as above,
                // ToArray is what makes these assignments happen.
                var dataRange = dowloadFrontEndFileArgs.datas.Select(r =>
                {
                    r.seqId = r.floderseqId = dowloadFrontEndFileArgs.seqId;
                    r.userdata = dowloadFrontEndFileArgs.userdata;
                    r.FloderName = dowloadFrontEndFileArgs.projectName;
                    return r;
                }).ToArray();


                FrmMain.GetInstance().DownLoadFiles(dataRange, true);
            }
        }

        public void CS_Main_ReceiveBrowserType(String args)
        {
            var browerArgs = Newtonsoft.Json.JsonConvert.DeserializeObject<OnlineBrowserFrontEndArgs>(args);
            // The chosen browsers are saved to the default browser config file under config before
            // the URL is opened.
            string path = Global.getPath(@"config\" + OnlineBrowser.defaultbrowser_cfg);
            //打开文件，向文件中初始写入值
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
            {
                // FileMode.Create truncates earlier content, so the file holds only the latest
                // choice; Encoding.UTF8.GetBytes emits no byte-order mark.
                var model = new BrowserType() { Type = browerArgs.Browsers };
                string modeljson = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                byte[] by = Encoding.UTF8.GetBytes(modeljson);
                fs.Write(by, 0, by.Length);
            }

            var ob = new OnlineBrowser();
            ob.BroswerUrlchat(browerArgs.Url, browerArgs.Browsers);
        }

        //导出历史版本
        public void CS_Main_ExportHistoricalVersion(string jsonstr)
        {
            try
            {
                var arg = JsonConvert.DeserializeObject<ExportlVersionInfo>(jsonstr);
                if (arg != null)
                {
                    // A history version is downloaded as a one-item batch with DocType 0.
                    var listArgs = new List<DownloadFrontEndFileArgs>();
                    var a = new DownloadFrontEndFileArgs();
                    int iDocId;
                    // A docId that does not parse leaves FileId at 0.
                    int.TryParse(arg.docId, out iDocId);
                    a.FileId = iDocId;
                    a.FileName = arg.name;
                    a.Source = arg.Source;
                    a.DocType = 0;
                    // Convert.ToInt32 turns a null Source into 0 and throws on non-numeric text,
                    // which the catch below logs and drops. Personal-document versions take rfsId
                    // from the request with sourceType versionPerson; all others use the request
                    // id as rfsId with sourceType version.
                    if (Convert.ToInt32(arg.Source).Equals((int)UploadSource.PERSON_DOC))
                    {
                        a.sourceType = "versionPerson";
                        a.rfsId = arg.rfsId;
                    }
                    else
                    {
                        a.rfsId = arg.id;
                        a.sourceType = "version";
                    }
                    a.userdata = arg.userdata;
                    listArgs.Add(a);
                    FrmMain.GetInstance().DownLoadFiles(listArgs.ToArray(), true);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so the caller never learns that an
                // export failed.
                Logger.Default.Error(ex.Message, ex);
            }
        }

        public void CS_Main_readSingleMessageCenter(
            int mtype,
            int orgid,
            string mid
        )
        {
        }

        public void CS_Main_readingChatSingleReading(
            string sessid,
            string seqid
          )
        {
        }

        public void AppendMessage(string msgjson)
        {
            if (!string.IsNullOrEmpty(msgjson))
            {
                // Each non-empty message is logged at debug level before dispatch, including types
                // that are then ignored.
                Logger.Default.Debug("【消息】" + msgjson);
                string type = ToolUtils.getJson(msgjson, ConstOperation.KeyOfType);
                // Only type 4, passed to the message center's SendMessage, and type 6007, passed
                // to its readMessage, are acted on; every other type stops after the log line.
                switch (type)
                {
                    case "4":
                        FrmMessageCenter.Instance.Value.SendMessage(msgjson);
                        break;
                    case "6007":
                        FrmMessageCenter.Instance.Value.readMessage(msgjson);
                        break;
                    default:

                        break;
                }
            }
        }

        //群聊消息
        public void CS_Main_TrayCommunicationDuct(string paraJson)
        {
            // The payload's type field picks the cache operation: 0 replaces the whole cached
            // list, 1 merges new or changed messages, 2 drops whole sessions by id, and any other
            // value does nothing.
            var jsonObjs = ToolUtils.getJsonObj(paraJson);
            string t = jsonObjs["type"].ToString();
            switch (t)
            {
                case "0":
                    {
                        string msgsStr = jsonObjs["msgs"].ToString();
                        List<MessageBody> msgs = JsonConvert.DeserializeObject<List<MessageBody>>(msgsStr);
                        CachMessage.Instance.Reset(msgs);
                    }
                    break;
                case "1":
                    {
                        string msgsStr = jsonObjs["msgs"].ToString();
                        List<MessageBody> msgs = JsonConvert.DeserializeObject<List<MessageBody>>(msgsStr);
                        CachMessage.Instance.AddOrUpdate(msgs);
                        // The chat window flashes only when it is not the active window, through
                        // Invoke on its own thread.
                        if (!FrmChatMsg.Instance.Value.IsActive)
                            FrmChatMsg.Instance.Value.Invoke(new Action(() =>
                            {
                                FlashHelper.FlashWin(FrmChatMsg.Instance.Value);
                            }));
                        // hasAtSelf equal to 1 plays call.wav and anything else plays voice.wav,
                        // so some sound plays for every type 1 batch.
                        string hasAtSelf = jsonObjs["hasAtSelf"].ToString();
                        if (hasAtSelf == "1")
                        {
                            ToolUtils.play("call.wav");
                        }
                        else
                        {
                            ToolUtils.play("voice.wav");
                        }
                    }

                    break;
                case "2":
                    {
                        string listStr = jsonObjs["removeSessionIds"].ToString();
                        List<string> sessionIds = JsonConvert.DeserializeObject<List<string>>(listStr);
                        CachMessage.Instance.Remove(sessionIds);
                    }

                    break;
            }
        }

        public void UpdateIgnoreList(string listStr)
        {
            // Input that deserializes to null, such as the text null, clears the ignore list
            // instead of leaving the old one in place.
            ChromeMain.IgnoreList list = JsonConvert.DeserializeObject<ChromeMain.IgnoreList>(listStr);
            if (list != null)
            {
                Global.MessageConfig.IgnoreSessionIdList = list.data;
            }
            else
            {
                Global.MessageConfig.IgnoreSessionIdList = new List<string>();
            }
            Logger.Default.Debug("UpdateIgnoreList  List:" + listStr);
        }

        public void CS_Main_OpenUrl(String url)
        {
            // The URL is opened unchanged, with no base address or encryption added.
            OnlineBrowser ob = new OnlineBrowser();
            ob.StartBroswerChatOne(url);
        }

        public void CS_Main_CtrlV()
        {
            // Each of the paste, cut and copy handlers delegates straight to CombineKey.
            CombineKey.CtrlV();
        }

        public void CS_Main_CtrlX()
        {
            CombineKey.CtrlX();
        }

        public void CS_Main_CtrlC()
        {
            CombineKey.CtrlC();
        }

        public void CS_Main_ReadingSystemMessage()
        {
        
        }

        public void CS_Main_InfoReading(string type, string orgid)
        {
          
        }

        public void CS_Main_readingChatAllReading(string sessid)
        {
           
        }

        public JsPromise<Dictionary<string, string[]>> CS_Main_GetShortCutMap()
        {
            // CatchScreenNew holds a modifier code and a key joined by a plus sign. Code 1 maps to
            // Ctrl and Shift, 2 to Alt, 3 to Alt and Shift, and any other code to no modifier; for
            // example 1+A yields Ctrl, Shift, A under the key CatchScreen. A value with no plus
            // sign makes s[1] throw.
            var shortCutCatch = SystemSetPara.CatchScreenNew;
            var s = shortCutCatch.Split('+');
            var list = new List<string>();
            switch (s[0])
            {
                case "1":
                    list.Add(KeyModifiers.Ctrl.ToString());
                    list.Add(KeyModifiers.Shift.ToString());
                    break;
                case "2":
                    list.Add(KeyModifiers.Alt.ToString());
                    break;
                case "3":
                    list.Add(KeyModifiers.Alt.ToString());
                    list.Add(KeyModifiers.Shift.ToString());
                    break;
            }
            list.Add(s[1]);
            var dict = new Dictionary<string, string[]>()
            {
                {"CatchScreen",list.ToArray()}
            };
            return JsPromiseFactory.Success(dict);
        }

        public JsPromise<bool> CS_Main_ClipBoardHasValue()
        {
            bool result = false;
            // Invoke waits for the delegate, so result is final before the promise is built. Text,
            // then image, then the file-drop list are checked; return leaves the delegate at the
            // first format found, and each read's exception is swallowed so one failing format
            // falls through to the next.
            FrmMain.GetInstance().Invoke(new Action(() =>
            {
                try
                {
                    var clipStr = Clipboard.GetText();
                    if (!string.IsNullOrEmpty(clipStr))
                    {
                        result = true;
                        return;
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    var img = Clipboard.GetImage();
                    if (img != null)
                    {
                        result = true;
                        return;
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    var list = Clipboard.GetFileDropList();
                    if (list != null && list.Count > 0)
                    {
                        result = true;
                        return;
                    }
                }
                catch (Exception)
                {
                }
            }));
            return JsPromiseFactory.Success(result);
        }

        public void CS_Main_CatchScreen(Extend.CatchScreen.CatchType behiver = Extend.CatchScreen.CatchType.Default)
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100))
                return;
            // A non-blank capture result is sent as a CEFMessage to the pcScreenShots function of
            // the messagechatCenter window; a blank result sends nothing.
            var screenStr = new Extend.CatchScreen.ScreenCatcher(behiver).CatchScreen();
            if (!string.IsNullOrWhiteSpace(screenStr))
            {
                var message = new CEFMessage();
                message.targetWindow = "messagechatCenter";
                message.functionName = "pcScreenShots";
                message.payload = screenStr;
                ChromeMain.Instance.Value.sendMessage(message);
            }
        }

        public void FrmMainTop()
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100))
                return;
            FrmMain.Instance.Value.FrmMainShow();
        }

        public void AppendMessageFixMesList(string jsonstr)
        {
        }

        public void CS_Main_GlobalChatDownLoadAllFile(string jsonstr)
        {
            try
            {
                // All parsing is left to FrmMain.DownloadMessageFiles; any exception it throws is
                // logged and dropped.
                FrmMain.GetInstance().DownloadMessageFiles(jsonstr);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        public void CS_Main_ExportFile(string jsonstr)
        {
            try
            {
                var exportfile = JsonConvert.DeserializeObject<ExportFileClass>(jsonstr);
                if (exportfile != null)
                {
                    var url = exportfile.url;
                    var para = exportfile.obj;
                    var fileName = exportfile.fileName;
                    // A null url throws here and ends in the catch below; an empty one shows an
                    // alert instead of downloading.
                    if (url.Length == 0)
                    {
                        ExAlert.GetInstance().ShowAlert("请选择文件 !", FrmMain.GetInstance());
                    }
                    else
                    {
                        // Zip export URLs carry their document list in obj, and each entry becomes
                        // an enclosure download with Source 0 and DocType 0, its docId parsed to
                        // FileId or 0 when it does not parse; the list downloads as one batch. A
                        // missing obj or an empty docIdStr downloads nothing.
                        if (url.IndexOf("/rfs/downloadDocsZip") > 0 || url.IndexOf("/rfs/task/downloadDocsZip") > 0)
                        {
                            if (!string.IsNullOrEmpty(exportfile.obj))
                            {
                                var ops = JsonConvert.DeserializeObject<ExportFileOutputArgs>(exportfile.obj);
                                if (ops != null && ops.data != null && ops.data.docIdStr != null && ops.data.docIdStr.Count > 0)
                                {
                                    var listArgs = ops.data.docIdStr.Select(r =>
                                    {
                                        int iDocId;
                                        int.TryParse(r.docId, out iDocId);
                                        var a = new DownloadFrontEndFileArgs();
                                        a.FileId = iDocId;
                                        a.Source = "0";
                                        a.DocType = 0;
                                        a.sourceType = "enclosure";
                                        a.FileName = r.docName;
                                        a.userdata = exportfile.userdata;
                                        return a;
                                    }).ToList();
                                    FrmMain.GetInstance().DownLoadFiles(listArgs.ToArray(), true);
                                }
                            }
                        }
                        else if (url.IndexOf("/rfs/task/downloadDocsZip") > 0)
                        {
                            if (!string.IsNullOrEmpty(exportfile.obj))
                            {
                                var ops = JsonConvert.DeserializeObject<ExportFileOutputArgs>(exportfile.obj);
                                if (ops != null && ops.data != null && ops.data.docIdStr != null && ops.data.docIdStr.Count > 0)
                                {
                                    var listArgs = ops.data.docIdStr.Select(r =>
                                    {
                                        int iDocId;
                                        int.TryParse(r.docId, out iDocId);
                                        var a = new DownloadFrontEndFileArgs();
                                        a.FileId = iDocId;
                                        a.Source = "0";
                                        a.DocType = 0;
                                        a.FileName = r.docName;
                                        a.userdata = exportfile.userdata;

                                        return a;
                                    }).ToList();
                                    FrmMain.GetInstance().DownLoadFiles(listArgs.ToArray(), true);
                                }
                            }
                        }
                        else if (url.IndexOf("/ext/exam/export/exportExamRecord") > 0)
                        {
                            // Exam record exports pass only the URL to ExaminationXlsx; obj and
                            // fileName are not used on this path.
                            FrmMain.GetInstance().ExaminationXlsx(url);
                        }
                        else
                        {
                            // Any other URL is fetched as a single download with its parameters,
                            // userdata and file name.
                            FrmMain.GetInstance().Single_downloadFile(url,
                                para, exportfile.userdata, fileName);
                        }
                    }
                }
            }
            catch (Exception edxc)
            {
                Logger.Default.Error(edxc.Message, edxc);
            }
        }

        public void CS_Main_log(String msg)
        {
            // Script log messages are written at Error level whatever their content.
            Logger.Default.Error(msg);
        }

        public void CS_Main_ShowFileToWPS(String str)
        {
            // The parsed request is filled in with the session token, crmId (0 when unset) and
            // user id from the login state, serialized again, AES-encrypted and appended to the
            // WPS show path before the browser opens it.
            ShowFileToWpsModel _showFileTpWPS = Newtonsoft.Json.JsonConvert.DeserializeObject<ShowFileToWpsModel>(str);
            string _webApiServerUrl = ConstOperation.DOC_URL + ConstOperation.SHOW_FILE_TOWPS;
            _showFileTpWPS.token = Global.loginout.data.token;
            _showFileTpWPS.crmId = Global.loginout.data.userinfo.crmId == null ? "0" : Global.loginout.data.userinfo.crmId;
            _showFileTpWPS.userId = Global.loginout.data.userinfo.id;
            _showFileTpWPS.orgId = _showFileTpWPS.orgId;
            string parametr = Newtonsoft.Json.JsonConvert.SerializeObject(_showFileTpWPS);
            string parametrEncrypt = ParameterEncrypt.EncryptByAES(parametr);
            _webApiServerUrl += parametrEncrypt;
            OnlineBrowser ob = new OnlineBrowser();
            ob.StartBroswerChatOne(_webApiServerUrl);
        }
    }
}
