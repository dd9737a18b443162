/*
 * Turns JSON notification messages and notice objects into popup forms, always creating them on
 * the main form's UI thread. DistinguishMessageTypes reads content.noticeType and passes the raw
 * message to the task or log handler. The task handler then branches on content.notice to pick the
 * form and the fields to copy. One shared instance is reached through Instance: its constructor
 * subscribes to RemindMessage's static click events, and the single urgent-popup reference is
 * shared by UrgentMessage and the close handler. The task and log handlers swallow parse failures,
 * so a malformed message shows nothing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Extend.CEF;
using GalviRia.Extend.Frm;
using GalviRia.Forms;
using GalviRia.Properties;
using PririVio.MessageCenter.Windows;
using PririVio.Model;
using PririVio.Model.DataModels;
using System;
using System.Windows.Forms;

namespace GalviRia.Common.TipsManager
{
    //提示框组集合
    public class TipsManager
    {
        /// <summary>
        /// Lazy gives one shared instance created on first use, so the static event handlers are
        /// subscribed only once.
        /// </summary>
        private static readonly Lazy<TipsManager> _lazy = new Lazy<TipsManager>(() => new TipsManager());
        /// <summary>
        /// Use this rather than new TipsManager(). Each construction adds another pair of handlers
        /// to RemindMessage's static events, so a click would then be handled once per instance.
        /// </summary>
        public static TipsManager Instance
        {
            get { return _lazy.Value; }
        }

        /// <summary>
        /// Only one urgent popup exists at a time; it is cleared when its close event fires.
        /// </summary>
        RemindMessage remindMessage = null;
        public TipsManager()
        {
            // These are static events, so the subscriptions keep this instance referenced for as
            // long as RemindMessage's event fields hold them.
            RemindMessage.clickLocationEvent += RemindMessage_clickLocationEvent;
            RemindMessage.clickCloseEvent += RemindMessage_clickCloseEvent;
        }

        /// <summary>
        /// 点击通知时区分类型
        /// </summary>
        /// <param name="message"></param>
        public void DistinguishMessageTypes(String message)
        {
            JObject jObject = JObject.Parse(message);
            jObject.TryGetValue("content", out var contentObj);
            // contentObj is null when the message has no "content", and this line then throws; the
            // exception is not caught here.
            int noticeType = Convert.ToInt32(contentObj["noticeType"].ToString());
            // A noticeType other than TaskRemind or WorkLog matches no case, and the message is
            // ignored without any popup.
            switch (noticeType)
            {
                case (int)MessageSocketType.TaskRemind:
                    AppendTaskNotification(message);
                    break;
                case (int)MessageSocketType.WorkLog:
                    AppendLogNotification(message);
                    break;
            }
        }
        /// <summary>
        /// 任务类型的提示消息
        /// </summary>
        /// <returns></returns>
        public void AppendTaskNotification(String message)
        {
            // Any missing key or failed conversion below jumps to the empty catch, so the method
            // returns silently and no form appears.
            try
            {
                JObject jObject = JObject.Parse(message);
                jObject.TryGetValue("content", out var contentObj);
                // notice selects the branch: 1 is a task notice, 3 is a timed reminder, and 4 is a
                // plain-text notice. Any other value builds the model but shows nothing.
                int notice = Convert.ToInt32(contentObj["notice"].ToString());
                TaskNotification model = new TaskNotification();
                //任务
                if (notice.Equals(1))
                {
                    // content.context is itself a JSON string, so it is parsed a second time
                    // before its fields are read.
                    JObject context = JObject.Parse(contentObj["context"].ToString());
                    // 9 is the default message type, replaced only when context carries a
                    // messageType that parses as an integer.
                    model.MessageType = 9;
                    model.OrgId = Convert.ToInt32(contentObj["orgId"].ToString());
                    model.RelationIds = contentObj["relationIds"].ToString();
                    model.UserName = context["userName"].ToString();
                    model.TaskName = context["taskName"].ToString();
                    model.ProjectId = context["projectId"].ToString();
                    // GetValue returns null for a missing key, so ToString throws and the whole
                    // notice is dropped by the catch below.
                    model.EndTime = context.GetValue("endTime").ToString();
                    model.StartTime = context.GetValue("startTime").ToString();
                    //获取通知的消息类型
                    if (context.TryGetValue("messageType", out var value) && int.TryParse(value.ToString(), out var TaskNotificationMessageType))
                        model.MessageType = TaskNotificationMessageType;
                    // Forms are built on the main form's UI thread, because notifications arrive
                    // from other threads.
                    FrmMain.GetInstance().Invoke(new Action(() =>
                    {
                        FrmTaskNotification taskNotification = new FrmTaskNotification(model);

                        taskNotification.AddTitleBar("任务", Resources.Bellmotion, 46).AddRadius(10).AddSplitLine(47, 52).ExShow();
                    }));
                }
                //任务剩余时间提醒
                else if (notice.Equals(3))
                {
                    JObject context = JObject.Parse(contentObj["context"].ToString());
                    // RemindType picks the wording built into TaskName. For example, remindType 2
                    // with taskName "A" gives [A]任务将在"1小时后"结束, and 6 gives [A]任务"将要"开始.
                    model.RemindType = Convert.ToInt32(contentObj["remindType"].ToString());
                    string remindType = string.Empty;
                    // RemindType 4 and 5 both use "明天" but differ in ending versus starting. An
                    // unknown value leaves TaskName unset.
                    switch (model.RemindType)
                    {
                        case 1:
                            remindType = "15分钟后";
                            model.TaskName = $"[{context["taskName"].ToString()}]任务将在\"{remindType}\"结束";
                            break;
                        case 2:
                            remindType = "1小时后";
                            model.TaskName = $"[{context["taskName"].ToString()}]任务将在\"{remindType}\"结束";
                            break;
                        case 3:
                            remindType = "3小时后";
                            model.TaskName = $"[{context["taskName"].ToString()}]任务将在\"{remindType}\"结束";
                            break;
                        case 4:
                            remindType = "明天";
                            model.TaskName = $"[{context["taskName"].ToString()}]任务将在\"{remindType}\"结束";
                            break;
                        case 5:
                            remindType = "明天";
                            model.TaskName = $"[{context["taskName"].ToString()}]任务将在\"{remindType}\"开始";
                            break;
                        case 6:
                            remindType = "将要";
                            model.TaskName = $"[{context["taskName"].ToString()}]任务\"{remindType}\"开始";
                            break;
                    }
                    // Unlike notice 1, this branch sets NoticeType and reads the times from
                    // taskStartTime and taskEndTime, not from startTime and endTime.
                    model.NoticeType = Convert.ToInt32(contentObj["noticeType"].ToString());
                    model.OrgId = Convert.ToInt32(contentObj["orgId"].ToString());
                    model.RelationIds = contentObj["relationIds"].ToString();
                    model.ProjectId = context["projectId"].ToString();
                    model.StartTime = context["taskStartTime"].ToString();
                    model.EndTime = context["taskEndTime"].ToString();
                    FrmMain.GetInstance().Invoke(new Action(() =>
                    {
                        // Notices 3 and 4 share this form, so it receives reminder and plain-text
                        // models that differ in RemindType.
                        FrmTaskStartOverNotification taskNotification = new FrmTaskStartOverNotification(model);
                        taskNotification.AddTitleBar("任务", Resources.Bellmotion, 46).AddRadius(10).AddSplitLine(47, 52).ExShow();
                    }));

                }
                else if (notice.Equals(4))
                {
                    // -1 marks a plain-text task notice that has no reminder timing.
                    model.RemindType = -1;
                    model.NoticeType = Convert.ToInt32(contentObj["noticeType"].ToString());
                    model.OrgId = Convert.ToInt32(contentObj["orgId"].ToString());
                    model.RelationIds = contentObj["relationIds"].ToString();
                    // Here context is taken as plain text and not parsed, and projectId comes from
                    // content rather than from a nested context.
                    model.TaskName = contentObj["context"].ToString();
                    model.ProjectId = contentObj["projectId"].ToString();
                    FrmMain.GetInstance().Invoke(new Action(() =>
                    {
                        FrmTaskStartOverNotification taskNotification = new FrmTaskStartOverNotification(model);
                        taskNotification.AddTitleBar("任务", Resources.Bellmotion, 46).AddRadius(10).AddSplitLine(47, 52).ExShow();
                    }));
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// 日志类型的提示消息
        /// </summary>
        /// <returns></returns>
        public void AppendLogNotification(String message)
        {
            try
            {
                JObject jObject = JObject.Parse(message);
                jObject.TryGetValue("content", out var contentObj);
                // As in the task handler, context is a JSON string nested inside content and needs
                // its own parse.
                JObject context = JObject.Parse(contentObj["context"].ToString());
                LogNotification model = new LogNotification()
                {
                    UserName = context.GetValue("userName").ToString(),
                    StartTime = context.GetValue("startTime").ToString(),
                    ProjectName = context.GetValue("projectName").ToString(),
                    RelationIds = jObject["content"]["relationIds"].ToString(),
                    OrgId = jObject["content"]["orgId"].ToString(),
                    LogUserNames = context["logUserNames"].ToString(),
                };
                // Invoke runs synchronously, so the calling thread waits until the log form has
                // been built and shown.
                FrmMain.GetInstance().Invoke(new Action(() =>
                {
                    FrmLogNotification logNotification = new FrmLogNotification(model);
                    logNotification.AddTitleBar("日志", Resources.Bellmotion, 46).AddRadius(10).AddSplitLine(47, 52).ExShow();
                }));
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 官方通知
        /// </summary>
        /// <param name="notif"></param>
        public void AppendOfficeNotification(OfficerNotification notif)
        {
            // A notice with blank content is not shown; a null title falls back to a default
            // caption.
            if (string.IsNullOrWhiteSpace(notif.content))
                return;
            // This check and call are not inside a try, so an exception from building the form
            // reaches the caller.
            FrmMain.GetInstance().Invoke(new Action(() =>
            {
                FrmOfficerNotification subForm = new FrmOfficerNotification(notif);
                subForm.AddTitleBar(notif.title ?? "官方通知", Resources.bell, 46).AddRadius(10).AddSplitLine(47, 52).ExShow();
            }));
        }

        /// <summary>
        /// 加急消息提示
        /// </summary>
        /// <param name="Msgjson"></param>
        public void UrgentMessage(string Msgjson)
        {

            // The popup is reused while it is open, so later urgent messages go to the same
            // window.
            FrmMain.Instance.Value.Invoke(new Action(() =>
            {
                // The null test and creation run inside the Invoke on the UI thread, so the popup
                // is always created on that thread.
                if (remindMessage == null)
                {
                    remindMessage = new RemindMessage();
                }

                // ExShow receives the raw JSON unchanged, and its parsing is left to
                // RemindMessage.
                remindMessage.ExShow(Msgjson);
            }));
        }

        #region 提示框回调事件

        /// <summary>
        /// Handles a click on the urgent popup by passing the message to the page script and then
        /// showing the main window.
        /// </summary>
        private void RemindMessage_clickLocationEvent(MessageViewModel viewModel)
        {
            // The view model is serialized twice. The inner call yields JSON text, and the outer
            // call wraps it as a quoted, escaped string literal, so the script gets a string
            // argument. For example, {"a":1} arrives as "{\"a\":1}".
            CEFBrowserExtend.ExecuteJavaScriptAsync(FrmMain.GetInstance()._webPage.getWebBrowser(),
                $"PC.urgentDetailPosition({JsonConvert.SerializeObject(JsonConvert.SerializeObject(viewModel))})");
            // The script call is asynchronous, so the main window may be shown before the page has
            // finished handling it.
            FrmMain.GetInstance().ShowMainFrm();
        }
        /// <summary>
        /// 关闭事件
        /// </summary>
        private void RemindMessage_clickCloseEvent()
        {
            // Dropping the reference makes the next urgent message create a new popup.
            remindMessage = null;
        }

        #endregion
    }
}
