/*
 * Binds global hot keys to actions in the main browser page and checks the configured keys for
 * conflicts. StartUpSet subscribes once to hot key activations and to ChromeMainIsBack events.
 * Each ChromeMainIsBack event runs SetHotKey, which calls CheckHotKey to register the keys. If any
 * key conflicts, SetHotKey offers a dialog that leads to the settings window. Key strings take the
 * form "modifier+KeyName", where the part after '+' must be a Keys member name.
 */
using Newtonsoft.Json;
using Prism.Events;
using GalviRia.Common;
using GalviRia.Extend.CEF;
using GalviRia.Extend.HotKey;
using GalviRia.Forms;
using GalviRia.model.systemset;
using GalviRia.SystemSet;
using GalviRia.Util;
using PririVio.Model.DataModels;
using PririVio.Model.EventModels;
using PririVio.Utils.Events;
using PririVio.WPF.Common;
using PririVio.WPF.Windows;
using System;
using System.Windows.Forms;

namespace GalviRia.Extend.CatchScreen
{
    public static class CatchScreenConfigSetup
    {
        public static bool HasSetUp { get; private set; }
        public static void StartUpSet()
        {
            // HasSetUp makes repeated calls do nothing, so the handlers are never subscribed
            // twice. It is set before subscribing.
            if (!HasSetUp)
            {
                HasSetUp = true;
                var hotKeyActivate = EventHelper.GetEvent<PubSubEvent<HotKeyActivate>>();
                hotKeyActivate.Subscribe(x =>
                {
                    // Id 108 is also the id CheckHotKey registers a custom screenshot key under.
                    // The capture runs, and if it produced image text, that text is passed to the
                    // page between single quotes.
                    if (x.HotKeyId == 108)
                    {
                        var catcher = new ScreenCatcher(CatchType.Normal);
                        var result = catcher.CatchScreen();

                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            CEFBrowserExtend.ExecuteJavaScriptAsync(Util.ChromWeb.Instance.Chrome, "PC.pcScreenShots('" + result + "')");
                        }
                    }
                    else if (x.HotKeyId == 100)
                    {
                        // The chat and search shortcuts act only while the main form is activated,
                        // whereas the screenshot key works regardless.
                        if (FrmMain.Instance.Value.IsActivated)
                            CEFBrowserExtend.ExecuteJavaScriptAsync(Util.ChromWeb.Instance.Chrome, "PC.pcShortcutHandle('SendProjectChat')");
                    }
                    else if (x.HotKeyId == 101)
                    {
                        if (FrmMain.Instance.Value.IsActivated)
                            CEFBrowserExtend.ExecuteJavaScriptAsync(Util.ChromWeb.Instance.Chrome, "PC.pcShortcutHandle('SendChat')");
                    }
                    else if (x.HotKeyId == 109)
                    {
                        if (FrmMain.Instance.Value.IsActivated)
                        {
                            var model = new
                            {
                                t1 = true,
                                t2 = 4
                            };
                            // Produces the JSON text {"t1":true,"t2":4}, which is passed to the
                            // page as a quoted string.
                            var value = JsonConvert.SerializeObject(model);
                            CEFBrowserExtend.ExecuteJavaScriptAsync(Util.ChromWeb.Instance.Chrome, "PC.setVisibleGlobalSearch('" + value + "')");
                        }
                    }
                }, ThreadOption.UIThread, true);


                EventHelper.GetEvent<PubSubEvent<ChromeMainIsBack>>().Subscribe(x =>
                {
                    // Each time this event arrives, the hot keys are re-registered and re-checked,
                    // with the dialog allowed.
                    SetHotKey();
                }, ThreadOption.UIThread, false);
            }
        }

        /// <summary>
        /// With checkAndShow false, the keys are still registered and checked but the dialog never
        /// appears. The dialog is also suppressed once the user has chosen not to see it again. Any
        /// exception, including a failed server query or an unknown key name, is caught and
        /// discarded.
        /// </summary>
        public static void SetHotKey(bool checkAndShow = true)
        {
            try
            {
                if (CheckHotKey())
                {
                    //显示快捷键设置提示框
                    if (!SystemSetPara.CatchScreenConfig.DontWantShowAgain && checkAndShow)
                    {
                        var frm1 = new FrmMessageBox()
                        {
                            Title = "热键冲突",
                            Content = "检测到你有热键被占用",
                            ShowAgain = true,
                            YesBtnText = "前往重置",
                            NoBtnText = "关闭"
                        };
                        // Both buttons save the don't-show-again choice before closing. Yes then
                        // opens the system settings dialog so the user can pick other keys.
                        frm1.YesAction = () =>
                        {
                            frm1.Visible = false;
                            if (frm1.DontWantShowAgain)
                            {
                                SystemSetPara.CatchScreenConfig.DontWantShowAgain = true;
                                new ConfigHelper().SaveCatchScreenConfig();
                            }
                            frm1.Close();

                            var manage = new SystemSettingManage(new SystemSetManage());
                            manage.ShowDialog();
                        };
                        frm1.NoAction = () =>
                        {
                            if (frm1.DontWantShowAgain)
                            {
                                SystemSetPara.CatchScreenConfig.DontWantShowAgain = true;
                                new ConfigHelper().SaveCatchScreenConfig();
                            }
                            frm1.Close();
                        };
                        DialogHelper.ShowDialogEx(frm1, FrmMain.Instance.Value);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns true if any of the four results is true. result1 is true when its registration
        /// fails, and SetHotKey treats true as a key already taken. For example, if only the chat
        /// key conflicts, the result is false || false || true || false = true.
        /// </summary>
        private static bool CheckHotKey()
        {

            // These defaults apply when the server query fails or returns settings with an empty
            // crmId. "1+A" splits into the modifier text "1" and Keys.A.
            string screenshot = "1+A";
            string sendProjectChat = "1+Z";
            string sendChat = "1+X";
            string globalsearch = "1+F";

            var str1 = ServerOperation.QuertFileSet();
            var json1 = ToolUtils.getJson(str1, ConstOperation.KeyOfCode);
            // Server values replace the defaults only for a 200 status with a non-empty crmId. Any
            // other status is logged at Debug level and the defaults are kept.
            if (json1 == ServerResultStatus.S200)
            {
                var model = JsonConvert.DeserializeObject<SystemSettingModel>(ToolUtils.getJson(str1, ConstOperation.KeyOfDatas));
                if (!string.IsNullOrEmpty(model.crmId))
                {
                    screenshot = model.screenShot;
                    sendProjectChat = model.sendProjectChat;
                    sendChat = model.sendChat;
                    globalsearch = model.globalSearch;
                }
            }
            else
            {
                PririVio.SeqNlog.Logger.Default.Debug("CheckHotKey-查询系统设置异常:" + str1);
            }



            // Each result starts as true, so a key skipped because its string is null or empty
            // stays true in the final OR.
            bool result1 = true;
            bool result2 = true;
            bool result3 = true;
            bool result4 = true;

            //优先检测自定义
            var setModel = SystemSetPara.CatchScreenConfig?.HotKey;
            // A user-defined screenshot key takes priority over the server or default value. Any
            // earlier binding under id 108 is released first, and the result is true when the new
            // registration fails.
            if (setModel != null && setModel.Modifiers != null && setModel.Key != null)
            {
                SystemSetPara.CatchScreenNew = string.Format("1+{0}", setModel.Key.Value);
                var hwnd = FrmMain.GetInstance().Handle;
                Util.HotKey.UnregisterHotKey(hwnd, 108);
                result1 = !Util.HotKey.RegisterHotKey(hwnd, 108, setModel.Modifiers.Value, setModel.Key.Value);
            }
            else if (!string.IsNullOrEmpty(screenshot))
            {
                SystemSetPara.CatchScreenNew = screenshot;
                var screens = screenshot.Split(new char[] { '+' });
                // Enum.Parse throws for a name that is not a Keys member, and a string without '+'
                // makes screens[1] out of range. Both cases end in SetHotKey's catch.
                var key = (Keys)Enum.Parse(typeof(Keys), screens[1]);

                result1 = new SystemSetManage().UpdateHotKey(key, screens[0], "CatchScreenId");
            }



            if (!string.IsNullOrEmpty(sendProjectChat))
            {
                var sendprojectchats = sendProjectChat.Split(new char[] { '+' });
                var key = (Keys)Enum.Parse(typeof(Keys), sendprojectchats[1]);

                result2 = new SystemSetManage().UpdateHotKey(key, sendprojectchats[0], "SendProjectChat");
            }

            if (!string.IsNullOrEmpty(sendChat))
            {
                var sendchats = sendChat.Split(new char[] { '+' });
                var key = (Keys)Enum.Parse(typeof(Keys), sendchats[1]);

                result3 = new SystemSetManage().UpdateHotKey(key, sendchats[0], "SendChat");
            }


            if (!string.IsNullOrEmpty(globalsearch))
            {
                var globalsearchs = globalsearch.Split(new char[] { '+' });
                var key = (Keys)Enum.Parse(typeof(Keys), globalsearchs[1]);

                result4 = new SystemSetManage().UpdateHotKey(key, globalsearchs[0], "GlobalSearch");

                // The search key text is shown on the main form only when its update reports
                // false.
                if (result4 == false)
                {
                    FrmMain.Instance.Value.SetFullSearchText(globalsearch);
                }
            }

            return result1 || result2 || result3 || result4;
        }
    }
}
