/*
 * Gathers the settings screen's data into one SystemSetInfo and writes it back to the same places.
 * The sources are the default-browser file, the per-user login config, the system config, an
 * update-version check and a settings record held on the server. GetConfig reads them all and
 * SaveConfig writes them back, in the same places. Saving also sets or removes the current-user
 * startup registry entry, refreshes the shared SystemSetPara flags the rest of the client reads,
 * and pushes file settings to the server. The other members prompt for and launch updates,
 * register global hotkeys, measure and clear cache folders, and open the cache folder.
 */
using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Common.RequestArgs;
using GalviRia.Common.RequestArgs.BuryingPoint;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Extend;
using GalviRia.Extend.CatchScreen;
using GalviRia.Forms;
using GalviRia.model.systemset;
using GalviRia.Module.onlinebrowser;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.SeqNlog;
using PririVio.Common;
using PririVio.Model.UpdateModel;
using PririVio.Utils;
using PririVio.WPF.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Media;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalviRia.SystemSet
{
    /// <summary>
    /// Implements ISystemSet. The browserList field is rebuilt by every GetConfig call; it holds
    /// the browser entries used to fill info.Browsers.
    /// </summary>
    public class SystemSetManage : ISystemSet
    {
        /// <summary>
        /// 浏览器列表
        /// </summary>
        internal List<FrmSystemSet.BrowserItem> browserList;

        /// <summary>
        /// Any exception in the try block is swallowed, so the caller may get a partly filled
        /// SystemSetInfo. For example, a failure in the login config read leaves autostart, update
        /// text and file settings at their defaults.
        /// </summary>
        public SystemSetInfo GetConfig()
        {
            SystemSetInfo info = new SystemSetInfo();
            try
            {
                // Each browser is listed with its display text from ToString() as the pair's key
                // and its Key as the value, which is the form DefaultBrowser is compared against.
                browserList = new OnlineBrowser().getBrowserList().Select(x => new FrmSystemSet.BrowserItem(x.Key, x.Value)).ToList();
                if (browserList != null && browserList.Count > 0)
                {
                    info.Browsers = browserList.Select(x => new System.Collections.Generic.KeyValuePair<string, string>(x.ToString(), x.Key)).ToList();
                    // The default browser is read only when at least one browser was found and the
                    // config file exists; otherwise DefaultBrowser keeps its initial value.
                    var path = Global.getPath($@"config\{OnlineBrowser.defaultbrowser_cfg}");
                    if (File.Exists(path))
                    {
                        string json = File.ReadAllText(path, System.Text.Encoding.UTF8);
                        string type = string.Empty;

                        // A malformed file, or a missing "Type" property matched
                        // case-insensitively, leaves the default browser as an empty string rather
                        // than failing the whole read.
                        try
                        {
                            JObject keyValues = ToolUtils.getJsonObj(json);
                            JToken typeToken = keyValues.GetValue("Type", StringComparison.OrdinalIgnoreCase);
                            type = typeToken == null ? "" : typeToken.ToString();
                        }
                        catch (Exception)
                        {
                            type = string.Empty;
                        }
                        info.DefaultBrowser = type;
                    }
                }
                info.DefaultScreen = SystemSetPara.CatchScreenConfig.CatchType.ToString();
                info.DefaultHotKey = SystemSetPara.CatchScreenConfig.HotKey?.Key;

                // The login config is per user, keyed by the main form's current user id, and
                // holds a JSON blob under section "System", key "Config".
                string loginpath = ToolUtils.getLoginConfigPath(FrmMain.GetInstance().main_userId);
                var isexit = Doc.existPath(loginpath);
                if (isexit)
                {
                    var logininfo = SysConfig.ReadValue(loginpath, "System", "Config");
                    JObject json = ToolUtils.getJsonObj(logininfo);
                    // Missing keys become empty strings, so a flag is only switched on when the
                    // stored text is exactly "true".
                    string autoupdate = (json["autoupdate"] == null ? "" : json["autoupdate"].ToString());
                    string msgtitle = (json["msgtitle"] == null ? "" : json["msgtitle"].ToString());
                    string msgpop = (json["msgpop"] == null ? "" : json["msgpop"].ToString());
                    string autolock = (json["autolock"] == null ? "" : json["autolock"].ToString());
                    string mincloselock = (json["mincloselock"] == null ? "" : json["mincloselock"].ToString());
                    string autocache = (json["autocache"] == null ? "" : json["autocache"].ToString());
                    string canscreen = (json["canscreen"] == null ? "" : json["canscreen"].ToString());
                    string screenshot = (json["screenshot"] == null ? "" : json["screenshot"].ToString());
                    if (autoupdate.Equals("true"))
                    {
                        info.IsAutoCheckUpdate = true;
                    }

                    if (msgtitle.Equals("true"))
                    {
                        info.IsMessagePlay = true;
                    }
                    // This flag is inverted compared with the others: it is true unless the stored
                    // text is exactly "false". A missing key or an empty value therefore turns
                    // cache clearing on.
                    info.IsAutoChearCache = autocache.Equals("false") ? false : true;
                }

                string inifile = ToolUtils.getSysConfigPath();
                string info_tmp = SysConfig.GetConifg(inifile);
                JObject joo = ToolUtils.getJsonObj(info_tmp);
                // A missing autostart key is treated as "false", so only an explicit "true" turns
                // IsAutoStart on.
                string autostart = (joo["autostart"] == null ? "false" : joo["autostart"].ToString());
                if (autostart.Equals("true"))
                {
                    info.IsAutoStart = true;
                }

                // This is the same server check FrmShow makes. Any version string different from
                // the local one, older or newer, is reported as a new version and shows the update
                // button.
                SelectVersionOutputArgs selectclass = ToolUtils.checkupdate(null);
                if (selectclass.data != null)
                {

                    if (selectclass.data.version.Equals(ConstOperation.LocalVersion))
                    {
                        info.UpdeteDesc = "当前为最新版本";
                        info.UpdateButtonVisible = false;
                    }
                    else
                    {
                        info.UpdeteDesc = "发现新版本：" + selectclass.data.version;
                        info.UpdateButtonVisible = true;
                    }
                }
                else
                {
                    info.UpdeteDesc = "当前为最新版本";
                    info.UpdateButtonVisible = false;
                }

                // Server-side file settings are fetched last. An exception here is also swallowed,
                // leaving the fields read so far in place.
                QueryFileSet(info);
            }
            catch (Exception)
            {
            }
            return info;
        }

        /// <summary>
        /// Steps run in a fixed order inside one try: registry, login config, system config,
        /// browser file, search text, server file settings. An exception in a later step is logged
        /// and skips every step after it. The registry step has its own catch, so its failure does
        /// not stop the rest.
        /// </summary>
        public void SaveConfig(SystemSetInfo info)
        {
            string sysinfo = "";
            try
            {
                if (info.IsAutoStart)
                {
                    sysinfo = "true";
                }
                //开机启动
                try
                {
                    string path = Application.ExecutablePath;
                    FileInfo file = new FileInfo(path);
                    // The Run entry points to PririVio.exe next to the running executable and is
                    // quoted so paths containing spaces still launch.
                    string updatepath = "\"" + file.Directory.FullName + @"\PririVio.exe" + "\"";

                    Microsoft.Win32.RegistryKey local = Microsoft.Win32.Registry.CurrentUser;
                    Microsoft.Win32.RegistryKey runs = local.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                    // Enabling writes the Run value every time, overwriting any earlier path.
                    // Disabling deletes the value only when it exists, because DeleteValue throws
                    // for a missing value.
                    if (sysinfo.Equals("true"))
                    {
                        runs.SetValue(@"rddms-client", updatepath);
                        runs.Close();
                        local.Close();
                    }
                    else
                    {
                        object value = runs.GetValue(@"rddms-client");
                        if (value != null)
                        {
                            runs.DeleteValue(@"rddms-client");
                            runs.Close();
                            local.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default.Error(ex.Message, ex);
                }


                // autolock, msgpop and mincloselock are never assigned in this method, so they are
                // always saved as empty strings. As a result canRunPop below always becomes false.
                string autoupdate = "";
                string msgtitle = "";
                string msgpop = "";
                string autolock = "";
                // autocache starts as "false" rather than empty, so an unchecked box is stored as
                // an explicit "false", the only value GetConfig reads as off.
                string autocache = "false";
                string mincloselock = "";
                if (info.IsAutoCheckUpdate)
                {
                    autoupdate = "true";
                }
                if (info.IsMessagePlay)
                {
                    msgtitle = "true";
                }
                if (info.IsAutoChearCache)
                {
                    autocache = "true";
                }
                string loginpath = ToolUtils.getLoginConfigPath(FrmMain.GetInstance().main_userId);
                var isexit = Doc.existPath(loginpath);
                // Nothing in the login config is saved, including the screen-capture settings,
                // when the user's login config file does not exist.
                if (isexit)
                {
                    var logininfo = SysConfig.ReadValue(loginpath, "System", "Config");
                    JObject json = ToolUtils.getJsonObj(logininfo);
                    // Each key is removed before being added because JObject.Add throws when the
                    // property already exists. Remove on a missing key is harmless, so this
                    // pattern replaces or inserts a value.
                    json.Remove("autolock");
                    json.Add("autolock", autolock);
                    json.Remove("autoupdate");
                    json.Add("autoupdate", autoupdate);
                    // The shared SystemSetPara flags are updated alongside the JSON so running
                    // code sees the change without reloading the file.
                    SystemSetPara.canAutoupdate = autoupdate.Equals("true") ? true : false;
                    json.Remove("msgtitle");
                    json.Add("msgtitle", msgtitle);
                    SystemSetPara.canRunPlay = msgtitle.Equals("true") ? true : false;
                    json.Remove("msgpop");
                    json.Add("msgpop", msgpop);
                    SystemSetPara.canRunPop = msgpop.Equals("true") ? true : false;
                    json.Remove("autocache");
                    json.Add("autocache", autocache);
                    SystemSetPara.canAutoCache = autocache.Equals("false") ? false : true;
                    json.Remove("mincloselock");
                    json.Add("mincloselock", mincloselock);

                    // Enum.Parse throws when DefaultScreen is not a CatchTypeChinese name. The
                    // outer catch then logs it and skips the config write and every later step.
                    SystemSetPara.CatchScreenConfig.CatchType = (CatchTypeChinese)Enum.Parse(typeof(CatchTypeChinese), info.DefaultScreen);
                    // HotKey is cleared before the capture config is serialised into
                    // "catchScreen", so no hotkey is stored here. GetConfig copes with this
                    // through its null-conditional read of HotKey.
                    SystemSetPara.CatchScreenConfig.HotKey = null;
                    json.Remove("catchScreen");
                    json.Add("catchScreen", JToken.FromObject(SystemSetPara.CatchScreenConfig));

                    SysConfig.WriteValue(loginpath, json.ToString(), "System", "Config");
                }

                string inifile = ToolUtils.getSysConfigPath();
                string info_tmp = SysConfig.GetConifg(inifile);
                // Only the autostart key is replaced. The other keys in the system config JSON are
                // written back unchanged.
                JObject joo = ToolUtils.getJsonObj(info_tmp);
                joo.Remove("autostart");
                joo.Add("autostart", sysinfo);
                SysConfig.SetConifg(inifile, joo.ToString());

                // The browser file is written only when the choice changed. FileMode.Create
                // truncates any existing file, so the new JSON fully replaces the old one, for
                // example {"Type":"..."} with the chosen key.
                if (info.DefaultBrowser != info.NewBrowser)
                {
                    var filePath = Global.getPath($"config\\{OnlineBrowser.defaultbrowser_cfg}");
                    using (var fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                    {
                        var type = new BrowserType
                        {
                            Type = info.NewBrowser
                        };
                        var str = Newtonsoft.Json.JsonConvert.SerializeObject(type);
                        byte[] buffer = System.Text.UTF8Encoding.UTF8.GetBytes(str);
                        fileStream.Write(buffer, 0, buffer.Length);
                    }
                }

                // Must run on a thread that may touch the main form, since it goes straight to
                // FrmMain. SaveFileSet then sends the file settings to the server.
                FrmMain.Instance.Value.SetFullSearchText(info.GloablSearch);
                SaveFileSet(info);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// SoundPlayer.Load reads the wav file synchronously, so a missing file throws here and is
        /// logged. Play then returns at once while the sound plays on another thread.
        /// </summary>
        public void Paly()
        {
            try
            {
                string path = Global.getPath("") + "\\Tools\\voice.wav";
                SoundPlayer player = new SoundPlayer();
                player.SoundLocation = path;
                player.Load();
                player.Play();
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// The version check and dialog run through Invoke on the main form's thread, so FrmShow's
        /// UI work happens there. Task.Run keeps the caller from waiting on Invoke.
        /// </summary>
        public void Update()
        {
            Task.Run(() =>
            {
                FrmShowDelegate dele = FrmShow;
                FrmMain.Instance.Value.Invoke(dele);
            });
        }

        /// <summary>
        /// type is a bit mask: 1 clears the temp folder, 2 the version folder and 4 the content
        /// folder. For example, type 5 (1|4) clears temp and content and returns the sum of the two
        /// sizes the clear methods report.
        /// </summary>
        public long ClearCache(int type)
        {
            long totalSize = 0;
            if ((type & 1) == 1)
                totalSize += ClearTempFile.ClearTempFolder();
            if ((type & 2) == 2)
                totalSize += ClearTempFile.ClearVersionFloder();
            if ((type & 4) == 4)
                totalSize += ClearTempFile.ClearContentFloder();
            return totalSize;
        }

        //是否自动升级
        private void FrmShow()
        {
            List<BuryingPointData> list = new List<BuryingPointData>();
            // The check repeats GetConfig's logic. Only a version string different from the local
            // one opens the confirm dialog, and declining just records the cancel event.
            SelectVersionOutputArgs selectclass = ToolUtils.checkupdate(null);
            if (selectclass.data != null)
            {
                if (!selectclass.data.version.Equals(ConstOperation.LocalVersion))
                {
                    UpdateResultModel resultModel = OpenUpdateDialog.ShowConfrimDialog(ConstOperation.LocalVersion, selectclass.data.version, selectclass.data.descr);
                    if (resultModel.IsUpdate)
                    {

                        //升级埋点
                        ServerOperation.BuryingPoint((int)BuryingPointModuleEnum.系统管理设置, (int)BuryingPointOperationModuleEnum.软件升级, (int)BuryingPointOperationEnum.确认升级, (int)BuryingPointClientTypeEnum.客户端埋点);
                        // The confirm event is sent before StartUpdate, because StartUpdate ends
                        // the process and nothing after it would run.
                        StartUpdate();
                    }
                    else
                    {
                        //取消升级埋点
                        ServerOperation.BuryingPoint((int)BuryingPointModuleEnum.系统管理设置, (int)BuryingPointOperationModuleEnum.软件升级, (int)BuryingPointOperationEnum.取消升级, (int)BuryingPointClientTypeEnum.客户端埋点);
                    }
                }
            }
        }

        /// <summary>
        /// 开启自动升级
        /// </summary>
        private void StartUpdate()
        {
            // The main form's icon is disposed before the process exits. Verb "runas" asks Windows
            // for elevation and only works with UseShellExecute set to true.
            FrmMain.GetInstance().icon.Dispose();
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PririVioUpdate.exe");
            info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            info.UseShellExecute = true;
            info.CreateNoWindow = false;
            info.Verb = "runas";
            // The updater starts from the application base directory and the client exits at once,
            // even if the updater fails to start and throws first.
            Process.Start(info);
            System.Environment.Exit(0);
        }

        public void ShowAlert(string message)
        {
            ExAlert.GetInstance().ShowAlert(message, null);
        }

        private void QueryFileSet(SystemSetInfo info)
        {
            // Only a reply whose code equals S200 fills info. A record with an empty crmId is
            // ignored, so every file setting keeps its default.
            string resultModle = ServerOperation.QuertFileSet();
            string res = ToolUtils.getJson(resultModle, ConstOperation.KeyOfCode);
            if (res == ServerResultStatus.S200)
            {
                SystemSettingModel model = JsonConvert.DeserializeObject<SystemSettingModel>(ToolUtils.getJson(resultModle, ConstOperation.KeyOfDatas));
                if (string.IsNullOrEmpty(model.crmId))
                    return;

                // For reminders, 0 means off and any other value means on. For the preview/edit
                // pairs, 0 means preview and anything else means edit, and each edit flag is set
                // as the inverse of its preview flag. PdfWebLocationPreview,
                // WordWebLocationPreview and ExlWebLocationPreview have no edit partner set here.
                info.FileUnLockNotify = model.fileUnlockReminder == 0 ? false : true;
                info.FileEditSuccessNotify = model.fileEditingUpdateReminder == 0 ? false : true;
                info.Daliy = model.logStationMessage == 0 ? false : true;
                info.PdfClientLocationPreview = model.pdfPcLocal == 0 ? true : false;
                info.PdfClientLocationEdit = !info.PdfClientLocationPreview;
                info.PdfClientWebPreview = model.pdfPcOnline == 0 ? true : false;
                info.PdfClientWebEidt = !info.PdfClientWebPreview;
                info.PdfWebLocationPreview = model.pdfWebLocal == 0 ? true : false;
                info.PdfWebPreview = model.pdfWebOnline == 0 ? true : false;
                info.PdfWebEidt = !info.PdfWebPreview;
                info.WordClientLocationPreview = model.wordPcLocal == 0 ? true : false;
                info.WordClientLocationEdit = !info.WordClientLocationPreview;
                info.WordClientWebPreview = model.wordPcOnline == 0 ? true : false;
                info.WordClientWebEidt = !info.WordClientWebPreview;
                info.WordWebLocationPreview = model.wordWebLocal == 0 ? true : false;
                info.WordWebPreview = model.wordWebOnline == 0 ? true : false;
                info.WordWebEidt = !info.WordWebPreview;
                info.ExlClientLocationPreview = model.excelPcLocal == 0 ? true : false;
                info.ExlClientLocationEdit = !info.ExlClientLocationPreview;
                info.ExlClientWebPreview = model.excelPcOnline == 0 ? true : false;
                info.ExlClientWebEidt = !info.ExlClientWebPreview;
                info.ExlWebLocationPreview = model.excelWebLocal == 0 ? true : false;
                info.ExlWebPreview = model.excelWebOnline == 0 ? true : false;
                info.ExlWebEidt = !info.ExlWebPreview;
                info.ScreenShort = model.screenShot;
                info.SendProjectChat = model.sendProjectChat;
                info.SendChat = model.sendChat;
                info.GloablSearch = model.globalSearch;
            }
        }

        /// <summary>
        /// This is the reverse of QueryFileSet: on is stored as 1, and preview is stored as 0 with
        /// edit as 1. Only the preview flags are read, so the edit checkboxes affect the server
        /// only through their preview partners. id is left at 0.
        /// </summary>
        private void SaveFileSet(SystemSetInfo info)
        {
            SystemSettingModel model = new SystemSettingModel();
            // The crmId comes from the current login data, so this must run after a successful
            // login.
            model.crmId = Global.loginout.data.userinfo.crmId;
            model.fileUnlockReminder = info.FileUnLockNotify ? 1 : 0;
            model.fileEditingUpdateReminder = info.FileEditSuccessNotify ? 1 : 0;
            model.logStationMessage = info.Daliy ? 1 : 0;
            model.pdfPcLocal = info.PdfClientLocationPreview ? 0 : 1;
            model.pdfPcOnline = info.PdfClientWebPreview ? 0 : 1;
            model.pdfWebLocal = info.PdfWebLocationPreview ? 0 : 1;
            model.pdfWebOnline = info.PdfWebPreview ? 0 : 1;
            model.wordPcLocal = info.WordClientLocationPreview ? 0 : 1;
            model.wordPcOnline = info.WordClientWebPreview ? 0 : 1;
            model.wordWebLocal = info.WordWebLocationPreview ? 0 : 1;
            model.wordWebOnline = info.WordWebPreview ? 0 : 1;
            model.excelPcLocal = info.ExlClientLocationPreview ? 0 : 1;
            model.excelPcOnline = info.ExlClientWebPreview ? 0 : 1;
            model.excelWebLocal = info.ExlWebLocationPreview ? 0 : 1;
            model.excelWebOnline = info.ExlWebPreview ? 0 : 1;
            model.screenShot = info.ScreenShort;
            model.sendProjectChat = info.SendProjectChat;
            model.sendChat = info.SendChat;
            model.globalSearch = info.GloablSearch;
            ServerOperation.SaveFileSet(model);
        }

        /// <summary>
        /// The return value is inverted: registration success returns false and failure returns
        /// true. A null key also returns false without touching any registration.
        /// </summary>
        public bool UpdateHotKey(Keys? keys, string zuhe, string hotKeyKind)
        {
            if (keys != null)
            {
                KeyModifiers zuheModifier = KeyModifiers.None;
                // zuhe "1" means Ctrl+Shift, "2" Alt and "3" Alt+Shift. Any other value registers
                // the key with no modifier.
                switch (zuhe)
                {
                    case "1":
                        zuheModifier = (KeyModifiers.Ctrl | KeyModifiers.Shift);
                        break;
                    case "2":
                        zuheModifier = (KeyModifiers.Alt);
                        break;
                    case "3":
                        zuheModifier = (KeyModifiers.Alt | KeyModifiers.Shift);
                        break;
                    default:
                        break;
                }

                int id = 0;
                // Each hotkey kind has its own fixed id, so re-registering a kind replaces only
                // that kind's hotkey. An unknown kind falls back to id 0.
                switch (hotKeyKind)
                {
                    case "CatchScreenId":
                        id = 108;
                        break;
                    case "SendProjectChat":
                        id = 100;
                        break;
                    case "SendChat":
                        id = 101;
                        break;
                    case "GlobalSearch":
                        id = 109;
                        break;
                    default:
                        break;
                }

                // The old registration for this id is removed first, because registering an id
                // that is already in use on the same window fails.
                HotKey.UnregisterHotKey(FrmMain.Instance.Value.Handle, id);

                if (HotKey.RegisterHotKey(FrmMain.Instance.Value.Handle, id, zuheModifier, keys.Value))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        public void CloseBefore()
        {
            CatchScreenConfigSetup.SetHotKey(false);
        }

        /// <summary>
        /// 打开缓存文件
        /// </summary>
        public void OpenFloder()
        {
            // Any failure, including explorer not starting, is ignored without a message.
            try
            {
                // 新增缓存管理文件下子目录
                Global.getCachePathNormal(ConstOperation.file + @"\" + ConstOperation.temp);
                Global.getCachePathNormal(ConstOperation.file + @"\" + ConstOperation.version);
                Global.getCachePathNormal(ConstOperation.file + @"\" + ConstOperation.content);

                // Explorer opens the parent cache folder, which holds the three subfolders
                // prepared above.
                System.Diagnostics.Process.Start("explorer.exe", Global.getCachePath(ConstOperation.file));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取缓存文件大小
        /// </summary>
        public Tuple<long, long, long> GetCacheSize()
        {
            // The tuple is (temp size, version size, content size). Content counts only files last
            // accessed more than three months ago, which matches the month parameter's meaning in
            // FileSize.
            long tempLength = FileSize(Global.getCachePath(ConstOperation.file + @"\" + ConstOperation.temp));
            long versionLength = FileSize(Global.getCachePath(ConstOperation.file + @"\" + ConstOperation.version));
            long temLength = FileSize(Global.getCachePath(ConstOperation.file + @"\" + ConstOperation.content), 3);

            return new Tuple<long, long, long>(tempLength, versionLength, temLength);
        }

        /// <summary>
        /// 获取指定文件夹下所有文件大小（递归获取）
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="month">清除x个月内的缓存</param>
        /// <returns></returns>
        private long FileSize(string filePath, int month = 0)
        {
            long Length = 0;

            // Any path that is not an existing file is treated as a directory. A directory that
            // does not exist makes GetFileSystemEntries throw, and the exception is not caught
            // here.
            if (!File.Exists(filePath))
            {
                string[] fileSystem = Directory.GetFileSystemEntries(filePath);
                foreach (string file in fileSystem)
                {
                    Length += FileSize(file, month);
                }
            }
            else
            {
                FileInfo fileInfo = new FileInfo(filePath);
                if (month > 0)
                {
                    if (fileInfo.LastAccessTime < DateTime.Now.AddMonths(-month))
                        return fileInfo.Length;
                    else
                        return 0;
                }
                else
                    return fileInfo.Length;
            }

            return Length;
        }
    }

    /// <summary>
    /// Server payload for the per-user file settings. The int flags use the 0/1 mapping in
    /// QueryFileSet and SaveFileSet. The four string fields hold the screenshot, send-chat,
    /// project-chat and global-search values passed through unchanged.
    /// </summary>
    public class SystemSettingModel
    {
        public int id { get; set; }
        public string crmId { get; set; }
        public int pdfWebLocal { get; set; }
        public int pdfWebOnline { get; set; }
        public int pdfPcLocal { get; set; }
        public int pdfPcOnline { get; set; }
        public int wordWebLocal { get; set; }
        public int wordWebOnline { get; set; }
        public int wordPcLocal { get; set; }
        public int wordPcOnline { get; set; }
        public int excelWebLocal { get; set; }
        public int excelWebOnline { get; set; }
        public int excelPcLocal { get; set; }
        public int excelPcOnline { get; set; }
        public int fileUnlockReminder { get; set; }
        public int fileEditingUpdateReminder { get; set; }
        public int logStationMessage { get; set; }
        public string screenShot { get; set; }
        public string sendChat { get; set; }
        public string sendProjectChat { get; set; }
        public string globalSearch { get; set; }

    }
}
