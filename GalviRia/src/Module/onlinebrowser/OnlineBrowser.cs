/*
 * Finds web browsers through the Windows registry and opens URLs with one of them. When none fits,
 * it falls back to the system default browser or sends the list of found browser keys to a
 * front-end handler. getBrowserList builds a map from browser key to executable path; several
 * methods store that map in the shared static browserlist. The launch methods take a browser type
 * as an argument or read it from a JSON config file, then either call StartBroswerTwo or send the
 * keys (sometimes with the URL) through the main form or as a CEFMessage. setDefaultAndOpenBrowser
 * can save the choice to the config and unpack tools\Chrome.zip when its executable is missing.
 * StartBroswerTwo turns the URL into one quoted argument through ToBrowserArgument before starting
 * the process.
 */
using AlphaFS = Alphaleonis.Win32.Filesystem;
using CefSharp;
using CefSharp.WinForms;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Extend.CEF;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.SeqNlog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PririVio.Utils;

namespace GalviRia.Module.onlinebrowser
{
    /// <summary>
    /// Only instance methods do the lookup and launching, but the fields below are static, so a
    /// browserlist written by one instance is seen by every instance.
    /// </summary>
    public class OnlineBrowser
    {
        /// <summary>
        /// These key strings name entries in the map from getBrowserList and are compared with the
        /// config's Type value. Those comparisons use the default ordinal, case-sensitive rules, so
        /// a saved type must match a key's case exactly.
        /// </summary>
        public static string chromeKey = "chrome";
        public static string firefoxKey = "firefox";
        public static string se360seKey = "se360se";
        public static string chrome360Key = "chrome360";
        public static string msedgeKey = "msedge";
        public static string QQBrowserKey = "QQBrowser";
        public static string SafariKey = "Safari";
        public static string SogouExplorerKey = "SogouExplorer";
        /// <summary>
        /// getBrowserList never adds this key. Choosing it selects the executable at
        /// tools\Chrome\chrome.exe instead of a registry path.
        /// </summary>
        public static string rdcloudChromeKey = "rdcloudChrome";
        /// <summary>
        /// Name of the JSON config under the config folder. setDefaultAndOpenBrowser writes it with
        /// a lowercase "type" property, and the StartBroswer*One methods read Type
        /// case-insensitively, so the two agree.
        /// </summary>
        public static string defaultbrowser_cfg = "default_browser.ini";
        /// <summary>
        /// StartBroswerOne, StartBroswerChatOne, setDefaultAndOpenBrowser and initBrowser overwrite
        /// this shared cache. BroswerUrl and BroswerUrlchat declare a local with the same name, so
        /// they leave it unchanged.
        /// </summary>
        public static Dictionary<string, string> browserlist = new Dictionary<string, string>();

        /// <summary>
        /// Display names keyed case-insensitively, unlike the map from getBrowserList. It covers
        /// eight keys and has no entry for rdcloudChromeKey.
        /// </summary>
        public static readonly Dictionary<string, string> BrowserNameDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
            {"chrome","Chrome浏览器" },
            {"firefox","火狐浏览器" },
            {"chrome360","360极速模式浏览器" },
            {"QQBrowser","QQ极速模式浏览器" },
            {"Safari","Safari浏览器" },
            {"msedge","Microsoft Edge" },
            {"SogouExplorer","搜狗浏览器" },
            {"se360se","360安全浏览器" },
        };

        /// <summary>
        /// 获取默认浏览器路径
        /// </summary>
        /// <returns></returns>
        public string GetDefaultWebBrowserFilePath()
        {
            // Looks under StartmenuInternet in the current-user hive first. The default value
            // there names a browser subkey, and that subkey's shell\open\command default value
            // holds the launch command.
            string UserChoiceLocation = @"Software\Clients\StartmenuInternet\";
            string OpenCommand = @"\shell\open\command";
            RegistryKey hive = Registry.CurrentUser;
            RegistryKey rki = hive.OpenSubKey(UserChoiceLocation, false);

            // Only a missing key triggers the local-machine fallback. A current-user key that
            // exists but holds no default value is kept and gives an empty name.
            if (rki == null)
            {
                hive = Registry.LocalMachine;
                rki = hive.OpenSubKey(UserChoiceLocation, false);
            }
            if (rki == null) return string.Empty;

            // A missing default value gives an empty name, so the command lookup below then opens
            // StartmenuInternet\shell\open\command directly.
            object appValue = rki.GetValue("");
            string InternetBrowserAppname = appValue == null ? string.Empty : appValue.ToString();
            rki.Close();
            // Tries the hive the name came from first, then the local-machine hive. This lets a
            // name found under the current user resolve to a command registered for the whole
            // machine.
            RegistryKey rkvv = hive.OpenSubKey(UserChoiceLocation + InternetBrowserAppname + OpenCommand);
            if (rkvv == null) rkvv = Registry.LocalMachine.OpenSubKey(UserChoiceLocation + InternetBrowserAppname + OpenCommand);
            if (rkvv == null) return string.Empty;
            object cmdValue = rkvv.GetValue("");
            InternetBrowserAppname = cmdValue == null ? string.Empty : cmdValue.ToString();
            rkvv.Close();

            // For a command such as "C:\Apps\b.exe" "%1", the leading quote is trimmed and the
            // text up to the next quote is kept, giving C:\Apps\b.exe. An unquoted command is
            // returned whole, arguments included; a command with a quote only later keeps the text
            // before that quote, trailing space included.
            if (InternetBrowserAppname.Contains("\""))
            {
                InternetBrowserAppname = InternetBrowserAppname.TrimStart('"');
                InternetBrowserAppname = InternetBrowserAppname.Substring(0, InternetBrowserAppname.IndexOf('"'));
            }


            // Empty when either registry key is missing. Callers pass the value straight to
            // StartBroswerTwo, where an empty FileName makes Process.Start throw, and that error
            // is logged.
            return InternetBrowserAppname;

        }

        /// <summary>
        /// 使用指定的浏览器打开网页
        /// </summary>
        /// <param name="url"></param>
        /// <param name="broswerType"></param>
        public void BroswerUrl(string url, string broswerType)
        {
            // Scans the registry on every call; the keys found become the JSON array sent to the
            // front end when the chosen file is missing.
            Dictionary<string, string> browserlist = getBrowserList();
            List<string> keylist = new List<string>();
            foreach (KeyValuePair<string, string> kvp in browserlist)
            {
                string key = kvp.Key;
                keylist.Add(key);
            }
            // Serialized as a bare JSON array of key strings. Unlike StartBroswerOne, the URL is
            // not included.
            string result = Newtonsoft.Json.JsonConvert.SerializeObject(keylist);
            // Three outcomes. A known type whose file exists is launched. A known type whose file
            // is gone only notifies the front-end handler and opens nothing. An unknown type opens
            // the system default browser.
            if (browserlist.ContainsKey(broswerType))
            {
                string exepath = browserlist[broswerType];
                if (AlphaFS.File.Exists(exepath))
                {
                    StartBroswerTwo(exepath, url);
                }
                else
                {
                    // Calls the cstojs_doLoadOnlineServer handler through the main form, with the
                    // key array as its only argument.
                    FrmMain.GetInstance().cw.addCSharpToJsEventHandler("cstojs_doLoadOnlineServer", new object[] { result });
                }
            }
            else
            {
                // Reached for any type not in the map, including an empty or differently cased
                // one.
                string defaultBrowser = this.GetDefaultWebBrowserFilePath();
                StartBroswerTwo(defaultBrowser, url);
            }

        }

        /// <summary>
        /// 使用指定的浏览器打开网页
        /// </summary>
        /// <param name="url"></param>
        /// <param name="broswerType"></param>
        public void BroswerUrlchat(string url, string broswerType)
        {
            // Makes the same decisions as BroswerUrl, but the notice for a missing file goes to
            // the messagechatCenter target as a CEFMessage instead of through the main form.
            Dictionary<string, string> browserlist = getBrowserList();
            List<string> keylist = new List<string>();
            foreach (KeyValuePair<string, string> kvp in browserlist)
            {
                string key = kvp.Key;
                keylist.Add(key);
            }
            string result = Newtonsoft.Json.JsonConvert.SerializeObject(keylist);
            result = System.Text.RegularExpressions.Regex.Unescape(result);
            if (browserlist.ContainsKey(broswerType))
            {
                string exepath = browserlist[broswerType];
                if (AlphaFS.File.Exists(exepath))
                {
                    StartBroswerTwo(exepath, url);
                }
                else
                {
                    // The payload is the key array string itself, not a wrapping object.
                    CEFMessage cef = new CEFMessage();
                    cef.targetWindow = "messagechatCenter";
                    cef.functionName = "cstojs_doLoadOnlineServer";
                    cef.payload = result;
                    ChromeMain.Instance.Value.sendMessage(cef);
                }
            }
            else
            {
                string defaultBrowser = this.GetDefaultWebBrowserFilePath();
                StartBroswerTwo(defaultBrowser, url);
            }
        }

        /// <summary>
        /// 读取配置文件用指定浏览器打开url
        /// </summary>
        /// <param name="url"></param>
        public void StartBroswerOne(string url)
        {
            // Any exception from the scan, the config read or the front-end call is logged and
            // swallowed. StartBroswerTwo catches its own launch errors.
            try
            {
                string type = string.Empty;
                string defbrowercfg = Common.Global.getPath(@"config\" + defaultbrowser_cfg);
                // Refreshes the shared cache, so later readers of browserlist see this scan.
                browserlist = getBrowserList();

                List<string> keylist = new List<string>();
                foreach (KeyValuePair<string, string> kvp in browserlist)
                {
                    string key = kvp.Key;
                    keylist.Add(key);
                }

                // The front end receives both the keys and the URL, serialized by the JsonProperty
                // names as {"browsers":[...],"url":"..."}.
                OnlineBrowserArgs brows = new OnlineBrowserArgs();
                brows.Browsers = keylist.ToArray();
                brows.Url = url;

                string result = Newtonsoft.Json.JsonConvert.SerializeObject(brows);

                // With no browser found in the registry, the raw URL goes to Process.Start
                // directly and the fallback is logged. No config is consulted.
                if (browserlist == null || browserlist.Count == 0)
                {
                    System.Diagnostics.Process.Start(url);
                    Logger.Default.Info("未从注册表中读取到浏览器，将使用系统默认行为打开。");
                    return;
                }

                // With no saved choice yet, the keys and URL go to the
                // PC.cstojs_doLoadOnlineServer handler and nothing is launched here.
                if (!AlphaFS.File.Exists(defbrowercfg))
                {
                    FrmMain.GetInstance().cw.addCSharpToJsEventHandler("PC.cstojs_doLoadOnlineServer", new object[] {result});
                    return;
                }

                string jsonobj = AlphaFS.File.ReadAllText(defbrowercfg, Encoding.UTF8);
                // Any failure while parsing the file or reading Type leaves type empty. An empty
                // type matches no key and so ends in the front-end branch below.
                try
                {
                    JObject obj = ToolUtils.getJsonObj(jsonobj);
                    // Looked up case-insensitively, so the lowercase "type" written by
                    // setDefaultAndOpenBrowser is found.
                    JToken typeToken = obj.GetValue("Type", StringComparison.OrdinalIgnoreCase);
                    type = typeToken == null ? "" : typeToken.ToString();
                }
                catch (Exception)
                {
                    type = string.Empty;
                }
                // A saved rdcloudChromeKey choice never uses the registry map. If its executable
                // is absent, the user sees an alert and the front end still gets the list.
                if (type.Equals(rdcloudChromeKey))
                {
                    string exepath = Common.Global.getPath(@"tools\Chrome\chrome.exe");
                    if (!AlphaFS.File.Exists(exepath))
                    {
                        ExAlert.GetInstance().ShowAlert("找不到内置浏览器!", FrmMain.GetInstance());
                        FrmMain.GetInstance().cw.addCSharpToJsEventHandler("PC.cstojs_doLoadOnlineServer", new object[] {result});
                        return;
                    }
                    StartBroswerTwo(exepath, url);
                }
                else
                {
                    // A saved browser whose file has since gone falls back to the system default
                    // without asking. A saved key that this machine's scan did not find goes to
                    // the front end instead.
                    if (browserlist.ContainsKey(type))
                    {
                        string exepath = browserlist[type];
                        if (AlphaFS.File.Exists(exepath))
                        {
                            StartBroswerTwo(exepath, url);
                        }
                        else
                        {
                            string defaultBrowser = this.GetDefaultWebBrowserFilePath();
                            StartBroswerTwo(defaultBrowser, url);
                            return;
                        }
                    }
                    else
                    {
                        FrmMain.GetInstance().cw.addCSharpToJsEventHandler("PC.cstojs_doLoadOnlineServer", new object[] {result});
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 读取配置文件用指定浏览器打开url
        /// </summary>
        /// <param name="url"></param>
        public void StartBroswerChatOne(string url)
        {
            // Follows the same path as StartBroswerOne; every message to the front end goes as a
            // CEFMessage to messagechatCenter with the handler name cstojs_doLoadOnlineServer.
            try
            {
                url = url.Replace("\"", "");
                string type = string.Empty;
                string defbrowercfg = Common.Global.getPath(@"config\" + defaultbrowser_cfg);
                browserlist = getBrowserList();

                List<string> keylist = new List<string>();
                foreach (KeyValuePair<string, string> kvp in browserlist)
                {
                    string key = kvp.Key;
                    keylist.Add(key);
                }
                OnlineBrowserArgs brows = new OnlineBrowserArgs();
                brows.Browsers = keylist.ToArray();
                brows.Url = url;
                string result = Newtonsoft.Json.JsonConvert.SerializeObject(brows);
                result = System.Text.RegularExpressions.Regex.Unescape(result);
                if (browserlist == null || browserlist.Count == 0)
                {
                    System.Diagnostics.Process.Start(url);
                    Logger.Default.Info("未从注册表中读取到浏览器，将使用系统默认行为打开。");
                    return;
                }

                // Same as StartBroswerOne: with no saved choice, nothing is launched and the keys
                // plus URL are sent instead.
                if (!AlphaFS.File.Exists(defbrowercfg))
                {
                    CEFMessage cef = new CEFMessage();
                    cef.targetWindow = "messagechatCenter";
                    cef.functionName = "cstojs_doLoadOnlineServer";
                    cef.payload = result;
                    ChromeMain.Instance.Value.sendMessage(cef);
                    return;
                }

                string jsonobj = AlphaFS.File.ReadAllText(defbrowercfg, Encoding.UTF8);

                try
                {
                    JObject obj = ToolUtils.getJsonObj(jsonobj);
                    JToken typeToken = obj.GetValue("Type", StringComparison.OrdinalIgnoreCase);
                    type = typeToken == null ? "" : typeToken.ToString();
                }
                catch (Exception)
                {
                    type = string.Empty;
                }

               
                // The alert is shown before the message is sent, and the method returns without
                // launching anything.
                if (type.Equals(rdcloudChromeKey))
                {
                    string exepath = Common.Global.getPath(@"tools\Chrome\chrome.exe");
                    if (!AlphaFS.File.Exists(exepath))
                    {
                        ExAlert.GetInstance().ShowAlert("找不到内置浏览器!", FrmMain.GetInstance());
                        CEFMessage cef = new CEFMessage();
                        cef.targetWindow = "messagechatCenter";
                        cef.functionName = "cstojs_doLoadOnlineServer";
                        cef.payload = result;
                        ChromeMain.Instance.Value.sendMessage(cef);
                        return;
                    }
                    StartBroswerTwo(exepath, url);
                }
                else
                {
                    // A missing file opens the system default browser, and an unknown key notifies
                    // the chat target, matching StartBroswerOne.
                    if (browserlist.ContainsKey(type))
                    {
                        string exepath = browserlist[type];
                        if (AlphaFS.File.Exists(exepath))
                        {
                            StartBroswerTwo(exepath, url);
                        }
                        else
                        {
                            string defaultBrowser = this.GetDefaultWebBrowserFilePath();
                            StartBroswerTwo(defaultBrowser, url);
                            return;
                        }
                    }
                    else
                    {
                        CEFMessage cef = new CEFMessage();
                        cef.targetWindow = "messagechatCenter";
                        cef.functionName = "cstojs_doLoadOnlineServer";
                        cef.payload = result;
                        ChromeMain.Instance.Value.sendMessage(cef);
                        return;
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 开启设置及打开浏览器窗口
        /// </summary>
        /// <param name="isselect"></param>
        /// <param name="typec"></param>
        /// <param name="url"></param>
        public void setDefaultAndOpenBrowser(string isselect, string typec, string url)
        {
            // All exceptions are swallowed without logging, including those from a null isselect
            // or typec.
            try
            {
                // Only "true", in any letter case, saves the choice. Any other value opens the URL
                // without changing the config.
                isselect = isselect.ToLower();
                if (isselect.Equals("true"))
                {
                    // Built by concatenation: for typec x the file holds {"type":"x"}.
                    string param = @"{""type"":""" + typec + @"""}";
                    string defbrowercfg = Common.Global.getPath(@"config\" + defaultbrowser_cfg);
                    // Overwrites any earlier choice. The StartBroswer*One methods read this file
                    // again on their next call.
                    AlphaFS.File.WriteAllText(defbrowercfg, param, Encoding.UTF8);
                }

                // When the executable is missing, tools\Chrome.zip is extracted only if the
                // tools\Chrome folder does not exist yet. If the folder exists without the
                // executable, this branch opens nothing and sends nothing.
                if (typec.Equals(rdcloudChromeKey))
                {
                    string exepath = Common.Global.getPath(@"tools\Chrome\chrome.exe");
                    if (AlphaFS.File.Exists(exepath))
                    {
                        StartBroswerTwo(exepath, url);
                    }
                    else
                    {
                        string rarFile = Common.Global.getPath(@"tools\Chrome.zip");
                        if (AlphaFS.File.Exists(rarFile))
                        {
                            string to = Common.Global.getPath(@"tools\Chrome");
                            if (!AlphaFS.Directory.Exists(to))
                            {
                                // UnZipFile always extracts into tools\Chrome, the same folder
                                // checked just above.
                                bool ret = UnZipFile(rarFile);
                                if (!ret)
                                {
                                    ExAlert.GetInstance().ShowAlert("内置浏览器解压失败!", FrmMain.GetInstance());
                                    try
                                    {
                                        // Removing the partly extracted folder makes the next
                                        // attempt find it missing and extract again. Errors while
                                        // deleting are ignored.
                                        AlphaFS.Directory.Delete(to, true);
                                        AlphaFS.Directory.Delete(to, true);
                                    }
                                    catch (Exception) { }

                                    // Unlike the lookup methods, this notice sends only the URL as
                                    // the handler argument, not a list of keys.
                                    FrmMain.GetInstance().cw.addCSharpToJsEventHandler("cstojs_doLoadOnlineServer", new object[] { url });
                                    return;
                                }
                                else
                                {
                                    // Starts the exepath computed before extraction. If the
                                    // archive did not produce that file, Process.Start throws
                                    // inside StartBroswerTwo and the error is logged.
                                    StartBroswerTwo(exepath, url);
                                }
                            }
                        }
                        else
                        {
                            FrmMain.GetInstance().cw.addCSharpToJsEventHandler("cstojs_doLoadOnlineServer", new object[] { url });
                            return;
                        }
                    }
                }
                else
                {
                    // Rescans into the shared cache. A typec that the scan did not find opens
                    // nothing and sends nothing.
                    browserlist = getBrowserList();
                    if (browserlist.ContainsKey(typec))
                    {
                        string exepath = browserlist[typec];
                        if (AlphaFS.File.Exists(exepath))
                        {
                            StartBroswerTwo(exepath, url);
                        }
                        else
                        {
                            FrmMain.GetInstance().cw.addCSharpToJsEventHandler("cstojs_doLoadOnlineServer", new object[] { url });
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Fills the shared browserlist cache. The assignment runs only after the scan returns, so
        /// a failure is logged and leaves the previous contents in place.
        /// </summary>
        public void initBrowser()
        {
            try
            {
                browserlist = getBrowserList();
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Has only two outcomes, "100%" when tools\Chrome\chrome.exe exists and "0%" otherwise or
        /// on any exception; no partial value is ever returned.
        /// </summary>
        public static string getInsideProcess()
        {
            try
            {
                string exepath = Common.Global.getPath(@"tools\Chrome\chrome.exe");
                if (AlphaFS.File.Exists(exepath))
                {
                    return "100%";
                }
                else
                {
                    return "0%";
                }
            }
            catch (Exception)
            {
                return "0%";
            }
        }

        /// <summary>
        /// Each browser is probed in fixed places: its App Paths key under the local machine, then
        /// under the current user, and for two keys one further vendor key. Later probes win. A
        /// later key that exists but points to a missing file resets the path to empty, even after
        /// an earlier hit. A later key that is absent throws inside its try and keeps the earlier
        /// result.
        /// </summary>
        public Dictionary<string, string> getBrowserList()
        {
            // A key is added only when a non-empty path survives its probes, so each Add runs at
            // most once per key and the map never holds an empty path.
            Dictionary<string, string> browsermap = new Dictionary<string, string>();
            string chromepath = "";
            //谷歌
            try
            {
                // OpenSubKey returns null for an absent key, so GetValue throws
                // NullReferenceException, which the empty catch absorbs. A missing default value
                // fails the same way when ToString is called on null.
                RegistryKey rki = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe");
                chromepath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(chromepath))
                {
                    chromepath = "";
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // Runs even when the local-machine probe succeeded, and its result replaces that
                // one under the rules above.
                RegistryKey rki = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe");
                chromepath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(chromepath))
                {
                    chromepath = "";
                }
            }
            catch (Exception)
            {
            }
            if (chromepath != null && chromepath.Length > 0)
            {
                browsermap.Add(chromeKey, chromepath);
            }

            //edge
            string edegepath = "";
            try
            {
                RegistryKey rki = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\msedge.exe");
                edegepath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(edegepath))
                {
                    edegepath = "";
                }
            }
            catch (Exception)
            {
            }
            try
            {
                RegistryKey rki = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\msedge.exe");
                edegepath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(edegepath))
                {
                    edegepath = "";
                }
            }
            catch (Exception)
            {
            }
            if (edegepath != null && edegepath.Length > 0)
            {
                browsermap.Add(msedgeKey, edegepath);
            }
            //火狐
            string firefoxpath = "";
            try
            {
                RegistryKey rki = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\firefox.exe");
                firefoxpath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(firefoxpath))
                {
                    firefoxpath = "";
                }
            }
            catch (Exception)
            {

            }
            try
            {
                RegistryKey rki = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\firefox.exe");
                firefoxpath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(firefoxpath))
                {
                    firefoxpath = "";
                }
            }
            catch (Exception)
            {

            }
            if (firefoxpath != null && firefoxpath.Length > 0)
            {
                browsermap.Add(firefoxKey, firefoxpath);
            }

            //360安全
            string se360sepath = "";
            try
            {
                RegistryKey rki = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\360se6.exe");
                se360sepath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(se360sepath))
                {
                    se360sepath = "";
                }
            }
            catch (Exception)
            {

            }
            try
            {
                RegistryKey rki = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\360se6.exe");
                se360sepath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(se360sepath))
                {
                    se360sepath = "";
                }
            }
            catch (Exception)
            {

            }
            if (se360sepath != null && se360sepath.Length > 0)
            {
                browsermap.Add(se360seKey, se360sepath);
            }
            //360极速
            string chrome360path = "";
            try
            {
                RegistryKey rki = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\360chrome.exe");
                chrome360path = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(chrome360path))
                {
                    chrome360path = "";
                }
            }
            catch (Exception)
            {

            }
            try
            {
                RegistryKey rki = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\360chrome.exe");
                chrome360path = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(chrome360path))
                {
                    chrome360path = "";
                }
            }
            catch (Exception)
            {

            }
            if (chrome360path != null && chrome360path.Length > 0)
            {
                browsermap.Add(chrome360Key, chrome360path);
            }
            //QB
            string QBBrowserpath = "";
            try
            {
                RegistryKey rki = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\QQBrowser.exe");
                QBBrowserpath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(QBBrowserpath))
                {
                    QBBrowserpath = "";
                }
            }
            catch (Exception)
            {

            }
            try
            {
                RegistryKey rki = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\QQBrowser.exe");
                QBBrowserpath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(QBBrowserpath))
                {
                    QBBrowserpath = "";
                }
            }
            catch (Exception)
            {

            }
            // A third probe reads the named value Exe under the local machine's 32-bit WOW6432Node
            // view. It can override the App Paths results in the same way.
            try
            {
                RegistryKey rki = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Tencent\QQBrowser");
                QBBrowserpath = rki.GetValue("Exe").ToString();
                if (!AlphaFS.File.Exists(QBBrowserpath))
                {
                    QBBrowserpath = "";
                }
            }
            catch (Exception)
            {

            }
            if (QBBrowserpath != null && QBBrowserpath.Length > 0)
            {
                browsermap.Add(QQBrowserKey, QBBrowserpath);
            }
            //Safari
            string safaripath = "";
            try
            {
                RegistryKey rki = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Safari.exe");
                safaripath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(safaripath))
                {
                    safaripath = "";
                }
            }
            catch (Exception)
            {

            }
            try
            {
                RegistryKey rki = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Safari.exe");
                safaripath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(safaripath))
                {
                    safaripath = "";
                }
            }
            catch (Exception)
            {

            }
            if (safaripath != null && safaripath.Length > 0)
            {
                browsermap.Add(SafariKey, safaripath);
            }
            //SogouExplorer
            string SogouExplorerpath = "";
            try
            {
                RegistryKey rki = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\SogouExplorer.exe");
                SogouExplorerpath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(SogouExplorerpath))
                {
                    SogouExplorerpath = "";
                }
            }
            catch (Exception)
            {

            }
            try
            {
                RegistryKey rki = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\SogouExplorer.exe");
                SogouExplorerpath = rki.GetValue(string.Empty).ToString();
                if (!AlphaFS.File.Exists(SogouExplorerpath))
                {
                    SogouExplorerpath = "";
                }
            }
            catch (Exception)
            {

            }
            try
            {
                RegistryKey rki = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\SogouExplorer");
                // This default value is treated as a folder and the executable file name is
                // appended, so a value of C:\Dir gives C:\Dir\SogouExplorer.exe.
                SogouExplorerpath = rki.GetValue(string.Empty).ToString() + "\\SogouExplorer.exe";
                if (!AlphaFS.File.Exists(SogouExplorerpath))
                {
                    SogouExplorerpath = "";
                }
            }
            catch (Exception)
            {

            }

            if (SogouExplorerpath != null && SogouExplorerpath.Length > 0)
            {
                browsermap.Add(SogouExplorerKey, SogouExplorerpath);
            }
            // Rebuilt from the registry on every call with nothing cached here; each caller
            // decides whether to store it in browserlist.
            return browsermap;
        }

        //解压缩文件
        private bool UnZipFile(string zipFilePath)
        {
            // Extracts every entry into tools\Chrome, whatever folder the archive itself sits in,
            // creating directories as needed. Returns true only when every entry was written.
            if (!AlphaFS.File.Exists(zipFilePath))
            {
                Logger.Default.Info("[zipFilePath error] not exist");
                return false;
            }

            // Declared outside the try so the finally block can still reach the stream when an
            // exception leaves the using block.
            ZipInputStream zipFile = null;
            ZipEntry zipEntry = null;
            string targetDir = Common.Global.getPath(@"tools\Chrome");
            try
            {
                using (zipFile = new ZipInputStream(AlphaFS.File.OpenRead(zipFilePath)))
                {
                    // GetNextEntry moves the stream to the next entry. Read then returns only that
                    // entry's bytes and 0 at its end, which stops the copy loop.
                    while ((zipEntry = zipFile.GetNextEntry()) != null)
                    {
                        string fileName = "";
                        try
                        {
                            // Entry names are joined to the target folder. A directory entry such
                            // as sub/ gives an empty fileName, so only its folder is created.
                            String entryPath = AlphaFS.Path.Combine(targetDir, zipEntry.Name);
                            String directoryName = AlphaFS.Path.GetDirectoryName(entryPath);
                            fileName = AlphaFS.Path.GetFileName(entryPath);

                            // CreateDirectory does nothing for a folder that already exists, so
                            // many entries sharing a folder cause no error.
                            if (directoryName.Length > 0)
                            {
                                AlphaFS.Directory.CreateDirectory(directoryName);
                            }

                            if (fileName != String.Empty)
                            {
                                FileStream fs = null;
                                using (fs = AlphaFS.File.Create(entryPath))
                                {
                                    // The buffer holds 1048576 bytes (1 MiB). size is then reused
                                    // to hold how many bytes each Read returned.
                                    int size = 1048576;
                                    byte[] data = new byte[size];
                                    while (true)
                                    {
                                        size = zipFile.Read(data, 0, data.Length);
                                        if (size > 0)
                                        {
                                            fs.Write(data, 0, size);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                                fs.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            // One failed entry stops the whole extraction and returns false,
                            // leaving earlier files on disk. setDefaultAndOpenBrowser then deletes
                            // the folder.
                            Logger.Default.Error(ex.Message, ex);
                            return false;
                        }
                    }

                }

                return true;

            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return false;
            }
            finally
            {
                // Exceptions from the final close are caught, so they cannot replace the return
                // value set in try or catch.
                try
                {
                    if (zipFile != null)
                    {
                        zipFile.Close();
                    }
                }
                catch (Exception)
                {

                }
            }

        }

        //启动外部程序
        public void StartBroswerTwo(string browserexe, string args)
        {
            // ToBrowserArgument returns null only for a value starting with a dash; that case is
            // logged and nothing starts. An empty URL gives an empty argument, and the browser
            // starts without one.
            try
            {
                string argument = ToBrowserArgument(args);
                if (argument == null)
                {
                    Logger.Default.Info("[browser url error] invalid url");
                    return;
                }
                // Processes pending window messages on the calling thread before and after the
                // launch, so other UI event handlers can run during this call.
                Application.DoEvents();
                System.Diagnostics.Process prc = new System.Diagnostics.Process();
                prc.StartInfo.FileName = browserexe;
                prc.StartInfo.Arguments = argument;
                // With the shell not used, browserexe must be a path to an executable. An empty or
                // missing path makes Start throw, and the catch below logs it.
                prc.StartInfo.UseShellExecute = false;

                prc.Start();
                Win32Helper.SwitchToThisWindow(prc.Handle, true);

                bool result = Win32Helper.SetForegroundWindow(prc.Handle);
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        //将url转换为单个命令行参数
        private static string ToBrowserArgument(string url)
        {
            // Null or empty input gives an empty string rather than null, so StartBroswerTwo still
            // launches.
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            string value = url.Trim();
            Uri uri;
            if (Uri.TryCreate(value, UriKind.Absolute, out uri))
            {
                value = uri.AbsoluteUri;
            }
            // A leading dash could be read by the target program as a command-line switch, so such
            // values are refused with null.
            if (value.StartsWith("-"))
            {
                return null;
            }
            // Quotes are percent-encoded so they cannot end the surrounding quotes early.
            value = value.Replace("\"", "%22");
            // Trailing backslashes are doubled so they do not escape the closing quote under
            // Windows argument parsing. For ab\ the count is 1, giving "ab\\", which parses back
            // to ab\.
            int trailing = value.Length - value.TrimEnd('\\').Length;
            return "\"" + value + new string('\\', trailing) + "\"";
        }
    }

    /// <summary>
    /// 在线浏览器客户端选择窗口打开服务器传来的url的参数类
    /// </summary>
    public class OnlineBrowserArgs
    {
        /// <summary>
        /// Serialized as browsers: the keys found by getBrowserList.
        /// </summary>
        [JsonProperty("browsers")]
        public string[] Browsers;

        /// <summary>
        /// Serialized as url: the address that the chosen browser should open.
        /// </summary>
        [JsonProperty("url")]
        public string Url;
    }

    /// <summary>
    /// 在线浏览器客户端选择窗口，前端默认客户端不在Client端进行实现参数类
    /// </summary>
    public class OnlineBrowserFrontEndArgs
    {
        /// <summary>
        /// Uses the same JSON names as OnlineBrowserArgs, but browsers is a single string instead
        /// of an array.
        /// </summary>
        [JsonProperty("browsers")]
        public string Browsers;

        [JsonProperty("url")]
        public string Url;
    }
}
