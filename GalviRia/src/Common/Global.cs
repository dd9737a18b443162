/*
 * Holds process-wide static state for the client (login result, proxy, version, flags) and the
 * helpers that build and prepare its folder paths at startup. initAllLocalDirs loads the server
 * list and proxy settings. It then creates the log, config, image, message and file-cache folders
 * and an empty version file, and finally copies the executable's file version into ConstOperation.
 * getPath places folders beside the executable, while getBufferPath, getCachePath and
 * getCachePathNormal place them in the parent of the startup folder. The remaining helpers open
 * Explorer on a file or folder and pick the form that should own a dialog.
 */
using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Forms;
using GalviRia.Util;
using PririVio.Model;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace GalviRia.Common
{
    public class Global
    {
        public static bool IsChromeBack { get; set; } = false;

        public static LoginOutputArgs loginout { get; set; }


        public static DropModel dropModel { get; set; }

        public static MessageConfig MessageConfig { get; set; } = new MessageConfig();


        /// <summary>
        /// Read when Global is first used. GalviRia.exe must be in the base directory, or
        /// that first use throws a TypeInitializationException.
        /// </summary>
        private static readonly FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + @"GalviRia.exe");
        public static string WakeUpArgs { get; set; } = "";

        public static string WakeUpDownloadFiles { get; set; }

        public static bool GlobalSearch { get; set; } = false;

        public static string orgid { get; set; }
        public static string LoginUserId = "";

        public static string accountStatus { get; set; }

        /// <summary>
        /// Null means no proxy is used; initProxyConfig sets it only when the stored config turns
        /// the proxy on.
        /// </summary>
        public static WebProxy proxy = null;
        public static bool isshowWarming = false;
        public static string currentscale = "";

        /// <summary>
        /// 初始化本地目录
        /// </summary>
        public static void initAllLocalDirs()
        {
            // Failures in this block are swallowed so the directory setup below still runs.
            try
            {
                ToolUtils.initServerList();

                //初始化代理
                initProxyConfig();
            }
            catch (Exception ex)
            {
            }
            try

            {   
                // The log, config and user image folders sit beside the executable through
                // getPath.
                string logdir = getPath(ConstOperation.log);
                if (!Doc.existPath(logdir))
                {
                    Directory.CreateDirectory(logdir);

                }
                string configdir = getPath(ConstOperation.config);
                if (!Doc.existPath(configdir))
                {
                    Directory.CreateDirectory(configdir);
                }
                string userimg = getPath(ConstOperation.userimg);
                if (!Doc.existPath(userimg))
                {
                    Directory.CreateDirectory(userimg);
                }

                // getBufferPath itself creates this folder through Doc.createDirs and adds the
                // Hidden attribute before returning.
                string fileexternaldir = getBufferPath(ConstOperation.file);
                //目录不存在则创建
                if (!Doc.existPath(fileexternaldir))
                {
                    Directory.CreateDirectory(fileexternaldir);
                }
            

    

                // The content, temp and version folders nest under the hidden file cache folder in
                // the parent of the program folder.
                string file_content_dir = getBufferPath(ConstOperation.file + @"\" + ConstOperation.content);

                if (!Doc.existPath(file_content_dir))
                {
                    Directory.CreateDirectory(file_content_dir);
                }

         
                //附件修改缓下载存目录
                string content_modifyFlagFold = Path.Combine(file_content_dir, ConstOperation.content_modifyFlagFold);
                if (!Doc.existPath(content_modifyFlagFold))
                {
                    Directory.CreateDirectory(content_modifyFlagFold);
                }

                string file_temp_dir= getBufferPath(ConstOperation.file + @"\" + ConstOperation.temp);

                if (!Doc.existPath(file_temp_dir))
                {
                    Directory.CreateDirectory(file_temp_dir);
                }

                string file_version_dir = getBufferPath(ConstOperation.file + @"\" + ConstOperation.version);

                if (!Doc.existPath(file_version_dir))
                {
                    Directory.CreateDirectory(file_version_dir);
                }
         
                //消息本地存储路径
                string message_dir = getPath(ConstOperation.message);

                // Message storage and its image subfolder also sit beside the executable.
                if (!Doc.existPath(message_dir))
                {
                    Directory.CreateDirectory(message_dir);
                }
                //消息图片存储路径
                string message_image_dir = getPath(ConstOperation.message + @"\" + ConstOperation.image);
                if (!Doc.existPath(message_image_dir))
                {
                    Directory.CreateDirectory(message_image_dir);
                }



                //上次最近启动的版本号的目录文件
                string versionpath = getPath(ConstOperation.config + "\\" + ConstOperation.fileversion);

                // If the file is missing, an empty one is created. The writer from CreateText is
                // disposed at once so the file is not left open.
                if (!Doc.existPath(versionpath))
                {
                    //判断外壳版本号文件是否存在
                    FileInfo finfofifeld = new FileInfo(versionpath);
                    if (!finfofifeld.Exists)
                    {
                        File.CreateText(versionpath).Dispose();
                    }
                }

                //获取软件版本
                getSysVersion();
            }
            catch (Exception ex)
            {
                // Any failure here stops the remaining folder steps, including getSysVersion, and
                // is only logged.
                Logger.Default.Error(ex.Message, ex);
            }
        }
       
        private static void initProxyConfig()
        {
            try
            {
                //初始化代理

                Dictionary<string, string> configdic = GetProxyConfig();
                // An empty dictionary (no config file or a read failure) leaves proxy and the
                // FrmProxy fields untouched.
                if (configdic.Count > 0)
                {
                    bool isOpenProxy = false;
                    string Proxy_Address = "";
                    string Proxy_Port = "";
                    string Proxy_Name = "";
                    string Proxy_Password = "";
                    // Each key found is copied into the static FrmProxy fields; a missing key
                    // keeps whatever that field already held.
                    if (configdic.ContainsKey("Proxy_Address"))
                    {
                        Proxy_Address = configdic["Proxy_Address"];
                        FrmProxy.Proxy_Address = Proxy_Address;
                    }
                    if (configdic.ContainsKey("Proxy_Port"))
                    {
                        Proxy_Port = configdic["Proxy_Port"];
                        FrmProxy.Proxy_Port = Proxy_Port;
                    }

                    if (configdic.ContainsKey("Proxy_Name"))
                    {
                        Proxy_Name = configdic["Proxy_Name"];
                        FrmProxy.Proxy_Name = Proxy_Name;
                    }
                    if (configdic.ContainsKey("Proxy_Password"))
                    {
                        Proxy_Password = configdic["Proxy_Password"];
                        FrmProxy.Proxy_Password = Proxy_Password;
                    }
                    if (configdic.ContainsKey("isOpenProxy"))
                    {
                        // Convert.ToBoolean accepts only true or false text, ignoring case. Any
                        // other value throws into the catch below and leaves proxy null.
                        isOpenProxy = Convert.ToBoolean(configdic["isOpenProxy"]);

                        FrmProxy.isOpenProxy = isOpenProxy;
                        if (isOpenProxy)
                        {

                            // Address and port are read back from FrmProxy. A port that is not an
                            // integer makes int.Parse throw, which is caught and logged, so no
                            // proxy is set.
                            proxy = new WebProxy(FrmProxy.Proxy_Address, int.Parse(FrmProxy.Proxy_Port));


                            // Credentials are attached only when a user name is given.
                            if (FrmProxy.Proxy_Name.Length > 0)
                            {
                                proxy.Credentials = new NetworkCredential(FrmProxy.Proxy_Name, FrmProxy.Proxy_Password);

                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }
        /// <summary>
        /// 获得指定目录的完整路径
        /// </summary>
        /// <param name="dirname"></param>
        /// <returns></returns>
        public static string getPath(string dirname)
        {

            // Example: with the executable in D:\App\Bin, getPath("log") gives D:\App\Bin\log. The
            // folder is not created here.
            return Alphaleonis.Win32.Filesystem.Path.GetDirectoryName(Application.ExecutablePath) + "\\" + dirname;
        }
        /// <summary>
        /// 获得指定目录的完整路径  同级目录，文件缓存用缓存目录，区分下载最新版本
        /// </summary>
        /// <param name="dirname"></param>
        /// <returns></returns>
        public static string getBufferPath(string dirname)
        {

            // Uses the parent of the startup folder, so with startup folder D:\App\Bin the result
            // for "x" is D:\App\x. If the startup folder were a drive root, GetParent would return
            // null and this line would throw.
            string parentpath = Directory.GetParent(Application.StartupPath).ToString();//同级目录
            string bufferPath = parentpath + "\\" + dirname;
            Doc.createDirs(bufferPath);
            System.IO.FileAttributes attribute = Alphaleonis.Win32.Filesystem.File.GetAttributes(bufferPath);
            // Existing attributes are kept and Hidden is OR'd in, so repeated calls on the same
            // folder leave it the same.
            Alphaleonis.Win32.Filesystem.File.SetAttributes(bufferPath, attribute | System.IO.FileAttributes.Hidden);//隐藏目录
            return bufferPath;
        }
        /// <summary>
        /// 获得指定目录的完整路径  同级目录，文件缓存用缓存目录，区分下载最新版本
        /// </summary>
        /// <param name="dirname"></param>
        /// <returns></returns>
        public static string getCachePath(string dirname)
        {

            // Trimming backslashes keeps a drive-root parent from doubling the separator: parent
            // D:\ becomes D:, giving D:\x. Unlike getBufferPath, this folder is not hidden.
            string parentpath = Directory.GetParent(Application.StartupPath).ToString().Trim('\\');//外部目录

            string bufferPath = parentpath + "\\" + dirname;
            Doc.createDirs(bufferPath); 

            return bufferPath;
    
        }

        /// <summary>
        /// 获得指定目录的完整路径  同级目录，文件缓存用缓存目录，区分下载最新版本
        /// </summary>
        /// <param name="dirname"></param>
        /// <returns></returns>
        public static string getCachePathNormal(string dirname)
        {
            string parentpath = Directory.GetParent(Application.StartupPath).ToString();
            string bufferPath = parentpath + "\\" + dirname;
            Doc.createDirs(bufferPath);
            // This replaces all attributes rather than adding to them, so it clears a Hidden flag
            // that getBufferPath may have set on the same folder.
            Alphaleonis.Win32.Filesystem.File.SetAttributes(bufferPath, System.IO.FileAttributes.Directory | System.IO.FileAttributes.Normal);//普通目录
            return bufferPath;
        }
        /// <summary>
        /// 获得本地系统版本
        /// </summary>
        public static void getSysVersion()
        {

            try
            {

                // Both versions get the same value from the executable's file version. If the
                // version resource has no FileVersion, ToString throws and the error is only
                // logged.
                ConstOperation.LocalVersion = fileVersionInfo.FileVersion.ToString();

                ConstOperation.SysVersion = fileVersionInfo.FileVersion.ToString();
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }
      
        /// <summary>
        /// Returns an empty dictionary when the config file is absent or reading or parsing fails.
        /// Otherwise the stored JSON object of string keys and values becomes the dictionary.
        /// </summary>
        public static Dictionary<string, string> GetProxyConfig()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                string configpath = (getPath(ConstOperation.config)) + "\\" + ConstOperation.proxyconfig;
                bool exixtconfigpath = Doc.existPath(configpath);
                if (exixtconfigpath)
                {
                    string configpathdic = SysConfig.ReadValue(configpath, "System", "Config");

                    dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(configpathdic);
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return dic;
            }
            return dic;
        }

        /// <summary>
        /// 打开文件夹
        /// </summary>
        /// <param name="fileFullName">文件或文件夹名称</param>
        /// <param name="isOpenFileOrSelectFolder">打开文件夹或操作系统文件夹 0 ：打开所选文件所在文件夹  1：定位文件夹所在位置</param>
        public static void OpenFolder(string fileFullName, string isOpenFileOrSelectFolder = "1")
        {
            try
            {
                FileInfo fileinfo = new FileInfo(fileFullName);
                // Mode "0" requires the file itself to exist, mode "1" only its folder. Any other
                // mode skips this check and falls through to the folder branch below.
                if ((isOpenFileOrSelectFolder == "0" && !fileinfo.Exists) || (isOpenFileOrSelectFolder == "1" && !fileinfo.Directory.Exists))
                {
                    // The error box is marshalled onto the main form's thread with BeginInvoke, so
                    // this method may be called from a worker thread.
                    FrmMain.GetInstance().BeginInvoke(new Action(() =>
                    {
                        FrmAlert.ShowError(FrmMain.GetInstance(), "文件不存在或路径错误！");
                    }));
                    return;
                }
                // A folder path containing a comma is handed straight to the shell rather than
                // passed as an Explorer argument.
                if (fileinfo.DirectoryName.Contains(","))
                {
                    Process.Start(fileinfo.DirectoryName.Replace("//", "\\"));
                    return;
                }
                if (isOpenFileOrSelectFolder == "0")
                {
                    ProcessStartInfo processStartInfo = new ProcessStartInfo("Explorer.exe");
                    // The /e, switch opens Explorer on the full path. Double forward slashes
                    // become backslashes, and quote marks are stripped so the argument stays one
                    // quoted string.
                    processStartInfo.Arguments = "/e, \"" + fileFullName.Replace("//", "\\").Replace("\"", "") + "\"";
                    Process.Start(processStartInfo);
                }
                else
                {
                    // Opens the folder that contains the given file.
                    ProcessStartInfo _ProcessStartInfo = new ProcessStartInfo("Explorer.exe", "\"" + fileinfo.Directory.FullName.Replace("\"", "") + "\"");
                    Process.Start(_ProcessStartInfo);
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        public static Form GetCurrentForm(string orgId, string projectId)
        {
            // Prefers the open document window for this org and project; without one, the main
            // form is returned.
            FrmDocument docForm = GalviRia.Extend.DocumentFormManage.Instance().GetWindowByKey(orgId, projectId);
            return docForm == null ? (Form)FrmMain.Instance.Value : docForm;
        }

    }
}
