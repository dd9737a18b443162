/*
 * Opens a cloud document for local editing and drives the steps around it: it reuses or downloads
 * the local copy, takes the edit lock, records a usage report, launches an editor and then hands
 * the file to LocalOnlineEditing for listening. OpenFileChecked is the entry point and reads all
 * its inputs from objArgs. OpenDocument picks how to start the editor, and for .docx files with
 * the plugin path it goes through OpenXbrlDocument. OpenXbrlDocument writes the plugin's
 * parameters into a named shared-memory block held in _memoryMappedFile, and
 * ShareMemoryContentChanged polls that block on a background task until the plugin marks it read
 * or time runs out.
 */
using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Extend.BuryPoint;
using GalviRia.Forms;
using GalviRia.model.fileinfo;
using GalviRia.Util;
using PririVio.WPF.Common;
using PririVio.Common;
using PririVio.Model;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using File = System.IO.File;
using FileInfo = Alphaleonis.Win32.Filesystem.FileInfo;
using Process = System.Diagnostics.Process;
using Thread = System.Threading.Thread;

namespace GalviRia.ExceptionFileTable
{
    /// <summary>
    /// One instance serves one open request, and the instance is reused across retries so that
    /// dialogCount carries over. _memoryMappedFile is shared between OpenXbrlDocument, which
    /// creates it, and the polling task, which disposes it.
    /// </summary>
    public class FileEditOperation
    {
        /// <summary>
        ///     内存映射文件
        /// </summary>
        private MemoryMappedFile _memoryMappedFile;

        /// <summary>
        /// Positional inputs read by OpenFileChecked: 0 file JSON, 1 UserDataInfo, 2 cloud version,
        /// 3 source, 4 rdflag JObject, 5 insideFlag, 6 xbType. Indexes 5 and 6 are parsed from
        /// their string form, so any value whose ToString is an integer works there.
        /// </summary>
        public object[] objArgs;

        /// <summary>
        /// Counts calls to OpenFileChecked on this instance, retries included, and decides which
        /// network-failure dialog is shown.
        /// </summary>
        public int dialogCount = 0;

        /// <summary>
        /// Stores the array without copying or checking it, so a bad layout only surfaces when
        /// OpenFileChecked casts the entries.
        /// </summary>
        public FileEditOperation(object[] FileObj)
        {
            objArgs = FileObj;
        }

        /// <summary>
        /// Fills lpExeName with the full image path of the process behind hprocess; with flag 0 the
        /// path comes back in Win32 form rather than native device form.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "QueryFullProcessImageName")]
        private static extern bool QueryFullProcessImageName(IntPtr hprocess, int dwFlags, StringBuilder lpExeName,
            out int size);

        /// <summary>
        /// Returns IntPtr.Zero when the process cannot be opened with the requested access, which
        /// GetExecutablePathAboveVista checks before using the handle.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "OpenProcess")]
        private static extern IntPtr OpenProcess(ProcessAccessFlags dwDesiredAccess, bool bInheritHandle,
            int dwProcessId);


        /// <summary>
        /// Releases the handle from OpenProcess; it is called in a finally block so the handle is
        /// freed even after a failed query.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hHandle);

        /// <summary>
        ///     开启异步线程监听共享内存中读取标识的的内容变更
        /// </summary>
        private void ShareMemoryContentChanged()
        {
            try
            {
                // The loop runs on a thread-pool task and is not awaited, so the caller returns at
                // once while polling goes on for up to about ten minutes.
                Task.Run(async () =>
                {
                    // The check against 200 runs before each 3-second wait, so with the counter
                    // starting at 1 the task waits 199 times, about 597 seconds, before it gives
                    // up and disposes the mapping.
                    var timeCount = 1; //  记录监听的时间
                    while (true)
                    {
                        // On timeout the mapping is disposed even if the plugin never read it, so
                        // a plugin starting later than this finds no parameters under that name.
                        if (timeCount == 200)
                        {
                            Logger.Default.Debug(
                                "FileEditOperation类 ShareMemoryContentChanged方法 10分钟时间已到，智慧云pc端将自动销毁本次操作打开xb文档时使用的共享内存资源。");
                            if (_memoryMappedFile == null)
                                break;
                            _memoryMappedFile.Dispose();
                            break;
                        }

                        // Waiting first gives the newly launched editor time to attach before the
                        // first read of the flag byte.
                        await Task.Delay(3000);
                        using (var stream = _memoryMappedFile.CreateViewStream())
                        {
                            // The flag lives in the last byte of the view. OpenXbrlDocument sizes
                            // the mapping one byte larger than the JSON and never writes that
                            // byte, so it stays 0 until the plugin sets it.
                            stream.Position = stream.Length - 1;
                            var reader = new BinaryReader(stream, Encoding.UTF8);
                            var rtn = reader.ReadByte();
                            if (rtn == 1) //  1 xb插件已经读取了共享内存中的参数   0 xb插件还未读取共享内存中的参数
                            {
                                Logger.Default.Debug(
                                    "FileEditOperation类 ShareMemoryContentChanged方法 智慧云pc端已检测到xb插件已经读取了共享内存内容，现在将自动销毁本次操作打开xb文档时使用的共享内存资源。");
                                _memoryMappedFile.Dispose();
                                break;
                            }
                        }

                        // Only reached when the flag is not yet 1, so each pass adds one 3-second
                        // step toward the timeout.
                        timeCount++;
                    }
                });
            }
            catch (Exception e)
            {
                Logger.Default.Error("FileEditOperation类 ShareMemoryContentChange方法  执行出现异常" + e.Message, e);
                // Disposing here covers a failure while starting the task; the null check matters
                // because this can run before any mapping exists.
                if (_memoryMappedFile != null)
                {
                    _memoryMappedFile.Dispose();
                    GC.Collect(); // 垃圾回收，释放内存
                }
            }
        }

        /// <summary>
        /// Builds the launch info for a .docx opened through the plugin: most parameters travel in
        /// shared memory and only a part goes on the command line. Returns null when any step
        /// throws, and OpenDocument then starts nothing.
        /// </summary>
        private ProcessStartInfo OpenXbrlDocument(UserDataInfo userData, LocalOnlineEditing localOnlineEditing,
            JObject fileJson, string filePath)
        {
            ProcessStartInfo processStartInfo = null;
            try
            {
                // Joins org and project with an underscore, for example orgId 3 and projectId 9
                // give "3_9".
                var orgIdAndPid = userData.orgId + "_" + userData.projectId;
                // The docId, id, projectName and parentId keys must be present in fileJson; a
                // missing key throws and the method returns null.
                var fparams = localOnlineEditing.GetXbrlOpenFileParams(orgIdAndPid, userData.userId, "",
                    fileJson["projectName"].ToString(), GalviRia.Common.Global.loginout.data.userinfo.name,
                    filePath,
                    fileJson["parentId"].ToString(),
                    userData.orgName, fileJson["docId"].ToString(), fileJson["id"].ToString());
                // The parameter object is sent as UTF-8 JSON bytes, so the reader must decode the
                // block as UTF-8 up to the flag byte.
                var json = JsonConvert.SerializeObject(fparams);
                var bytes = Encoding.UTF8.GetBytes(json);

                // Only the part of the parameters that is built from the file path goes on the
                // command line; the rest is read from shared memory.
                var commandLineArgument = localOnlineEditing.GetXbrlOpenFileParamPartial(filePath);
                Logger.Default.Debug(
                    $"FileEditOperation类 OpenXbrlDocument方法 本次操作将写入共享内存的参数数据(未转byte码前)提供给xb插件使用:{json}");

                // The mapping name is the MD5 of the file path, so a reader that knows the same
                // path can work out the same name. Opening the same path twice yields the same
                // name, and CreateOrOpen then attaches to a mapping that already exists.
                var fileMD5 = HashUtils.GetStrMd5(filePath, null);
                // Capacity is the payload plus one flag byte; for example a 500-byte JSON gives a
                // 501-byte mapping whose byte 500 is the flag.
                _memoryMappedFile = MemoryMappedFile.CreateOrOpen(fileMD5, bytes.Length + 1); //  末端未业务标识

                using (var stream = _memoryMappedFile.CreateViewStream())
                {
                    // Writing begins at offset 0 and stops just short of the flag byte, leaving it
                    // at 0 for the polling loop.
                    stream.Write(bytes, 0, bytes.Length);
                }

                // An empty result means no install was found, and the document itself then becomes
                // the program to start.
                var wordInstallPath = WordInstallInfoHelper.GetNewWordInstallPath();

                // With an install found, the document path reaches the editor only through
                // commandLineArgument, because FileName is the editor executable.
                if (!string.IsNullOrWhiteSpace(wordInstallPath))
                {
                    Logger.Default.Debug(
                        $"FileEditOperation类 OpenXbrlDocument方法 检测到了word安装信息，组装打开文档。参数：FileName(本机安装的word最新版本的安装全路径)：{wordInstallPath},filePath(是本次打开xb文档的全路径):{filePath}，Arguments(命令行传递的部分参数，其余绝大多数通过共享内存传递):{commandLineArgument}");
                    var psi = new ProcessStartInfo
                        { FileName = wordInstallPath, Arguments = commandLineArgument };
                    processStartInfo = psi;
                }
                else
                {
                    // Starting a document path leaves the program choice to the shell's file
                    // association, with the same partial arguments passed along.
                    Logger.Default.Debug(
                        $"FileEditOperation类 OpenXbrlDocument方法 检测word安装情况时，没有发现word安装程序，将使用默认指定程序打开文档，参数：FileName(是要被打开的文档的全路径):{filePath}，Arguments:{commandLineArgument}");
                    var psi = new ProcessStartInfo
                        { FileName = filePath, Arguments = commandLineArgument };
                    processStartInfo = psi;
                }

                // Polling starts only after the shared memory is filled and the launch info is
                // built, so the plugin never sees a half-written block.
                ShareMemoryContentChanged(); // 开始监听xb插件是否已读取共享内存中的传递参数
            }
            catch (Exception e)
            {
                Logger.Default.Error("FileEditOperation类 OpenXbrlDocument方法  执行出现异常" + e.Message, e);
                // processStartInfo is still null here whenever the exception came before one of
                // the branches set it.
                return processStartInfo;
            }

            return processStartInfo;
        }

        /// <summary>
        /// Asks the server for the organization's permission state and returns true only when the
        /// response's data field, trimmed, is exactly "2".
        /// </summary>
        private bool GetOrgExpiredXBRLPermission()
        {
            try
            {
                //获取公司的xbrl过期权限
                var url = ConstOperation.GetOrgExpiredXBRLPermissionUrl();

                //8.请求后台
                var request = new GalviRia.Common.Request();
                var result = request.submitRequest(url, null);

                //9.解析返回
                var isXBPermissions = GalviRia.Util.ToolUtils.getJson(result, "data");
                // The comparison is done as a string, so "2" counts and values such as "02" or
                // "2.0" do not.
                return isXBPermissions.Trim().Equals(2.ToString());
            }
            catch (Exception e)
            {
                Logger.Default.Error(e.Message, e);
                // Any failure in the request or the parsing counts as no permission.
                return false;
            }
        }

        /// <summary>
        /// Starts an editor for the file and reports through processName the name or path of what
        /// was started. The plugin path is used only when the extension is .docx and both flags
        /// equal 1; every other case starts the file by its full path.
        /// </summary>
        private void OpenDocument(FileInfo fi, int xbType, int isXBPermissions, UserDataInfo userData,
            LocalOnlineEditing localOnlineEditing, JObject fileJson, string filePath, ref string processName)
        {
            ProcessStartInfo processStartInfo = null;
            // The extension check uses ToUpper, so ".docx" and ".DocX" both match.
            if (fi.Extension.ToUpper().Equals(".DOCX") && xbType == 1 &&
                isXBPermissions == 1)
            {
                //xb打开
                Logger.Default.Debug(
                    $"当前组织id：{userData.orgId}，当前项目id：{userData.projectId}，该组织XBRL具有XB权限，将打开荣大xbrl文档，并通过共享内存传递参数给word插件，文档路径：{filePath}");
                processStartInfo = OpenXbrlDocument(userData, localOnlineEditing, fileJson, filePath);
            }
            else if (fi.Extension.ToUpper().Equals(".DOCX") && xbType == 1 &&
                     isXBPermissions == 0)
            {
                //荣大打开
                processStartInfo = new ProcessStartInfo { FileName = fi.FullName };
            }
            else
            {
                // Files that are not .docx, and .docx files that fail either flag, are started by
                // path and so open in the program associated with them.
                processStartInfo = new ProcessStartInfo { FileName = fi.FullName };
            }


            try
            {
                // A null start info, which comes from a failed OpenXbrlDocument, skips the launch
                // and leaves processName as the caller set it.
                if (processStartInfo != null)
                {
                    var process = new Process();
                    process.StartInfo = processStartInfo;
                    process.Start();
                    // For PDFs only the short process name is kept, which the caller passes to
                    // PdfprocessName; other types get a full executable path, which the caller
                    // passes to FileVersionInfo.
                    if (fi.Extension.ToUpper().Equals(".PDF"))
                    {
                        var processId = process.Id;
                        var systemProcess = Process.GetProcessById(processId);
                        processName = systemProcess.ProcessName;
                    }
                    else
                    {
                        // An empty string comes back when the path cannot be read, for example
                        // when the started process has already exited.
                        processName = GetExecutablePath(process);
                    }
                }
            }
            catch (Exception e)
            {
                // A failed launch reports an empty name, which the caller turns into its fixed "no
                // editor version" text.
                processName = string.Empty;
                Logger.Default.Error(e.Message, e);
            }
        }

        /// <summary>
        /// On OS major version 6 and above the path is read through QueryFullProcessImageName,
        /// which only needs limited query access; older systems read the main module's file name.
        /// </summary>
        private static string GetExecutablePath(Process Process)
        {
            if (Environment.OSVersion.Version.Major >= 6)
                return GetExecutablePathAboveVista(Process.Id);
            return Process.MainModule.FileName;
        }

        /// <summary>
        /// Opens the process with limited query rights, reads its image path into a buffer of up to
        /// 1024 characters, and always closes the handle. Returns an empty string when the process
        /// cannot be opened or the query fails.
        /// </summary>
        private static string GetExecutablePathAboveVista(int ProcessId)
        {
            var buffer = new StringBuilder(1024);
            // Limited-information access is the smallest right QueryFullProcessImageName accepts.
            var hprocess = OpenProcess(ProcessAccessFlags.PROCESS_QUERY_LIMITED_INFORMATION, false, ProcessId);
            if (hprocess != IntPtr.Zero)
            {
                try
                {
                    var size = buffer.Capacity;
                    // On success the buffer holds the full path; a false return falls through to
                    // the empty result.
                    if (QueryFullProcessImageName(hprocess, 0, buffer, out size)) return buffer.ToString();
                }
                catch (Exception e)
                {
                    Logger.Default.Error(e.Message, e);
                    return string.Empty;
                }
                finally
                {
                    // Runs on success, on a false query and on an exception, so every handle that
                    // was opened gets closed.
                    CloseHandle(hprocess);
                }
            }

            // Reached when OpenProcess failed or the query returned false.
            return string.Empty;
        }

        /// <summary>
        /// Runs one open attempt. It reads the inputs, checks the local rdflag record, makes sure
        /// the plugin is installed when needed, takes the edit lock, sends a usage report, then
        /// opens the local copy or downloads a new one before handing the file to
        /// OpenFileAndListen. A download failure offers a retry that calls this method again on a
        /// new task.
        /// </summary>
        public void OpenFileChecked()
        {
            try
            {
                // Counted before any work, so a retry that fails early still moves toward the
                // final dialog.
                this.dialogCount++;
                // The direct casts throw when an entry has another type; the outer catch then logs
                // the error and nothing opens.
                var fileJson = (JObject)objArgs[0];
                var userData = (UserDataInfo)objArgs[1];
                var version = Convert.ToInt32(objArgs[2]);
                var source = (int)objArgs[3];
                var rdflagJsonObject = (JObject)objArgs[4];
                var insideFlag = int.Parse(objArgs[5].ToString());
                var xbType = int.Parse(objArgs[6].ToString());
                var docId = fileJson["docId"].ToString();
                var fileId = fileJson["id"].ToString();
                var crmId = string.Empty;
                if (fileJson["crmId"] != null)
                    crmId = fileJson["crmId"].ToString();
                var crmType = string.Empty;
                if (fileJson["crmType"] != null)
                    crmType = fileJson["crmType"].ToString();
                // The key for this document in local state, for example orgId 7, projectId 12,
                // fileId 345 and docId 678 give "7-12-345-678". It keys the usage record and is
                // what RemoveFile is given when an attempt stops.
                var guid = userData.orgId + "-" + userData.projectId + "-" + fileId + "-" + docId;
                var paperFlag = false;
                // Source 1 marks the paper flag, which is later stored in the rdflag record.
                paperFlag = source == 1;
                var localOnlineEditing = new LocalOnlineEditing();
                var rdflagPath = localOnlineEditing.RdflagPath(GalviRia.Common.Global.loginout.data.userinfo.crmId,
                    userData.userId, userData.orgId, userData.projectId, docId);
                // The colons and the space are removed before use, so the value reaches FilePath
                // as 14 digits in yyyyMMddHHmmss order.
                var time = DateTime.Now.ToString("yyyy:MM:dd HH:mm:ss");
                var filePath = localOnlineEditing.FilePath(GalviRia.Common.Global.loginout.data.userinfo.crmId,
                    userData.userId, userData.orgId,
                    userData.projectId, docId, fileJson["docName"].ToString(),
                    time.Replace(":", "").Replace(" ", "")); //  文件储存路径
                var flagOk = false;
                var rdflagVersionCode = -1;
                var rdflagTxt = string.Empty;
                // An rdflag record with a matching version means the local copy can be reopened
                // without downloading; a blank record is deleted so the download path writes a new
                // one.
                if (File.Exists(rdflagPath))
                {
                    Logger.Default.Debug("rdflag文件存在:" + rdflagPath, LogCategory.RequestStatus);
                    rdflagTxt = localOnlineEditing.ReadRdflagTxt(rdflagPath);
                    if (!string.IsNullOrWhiteSpace(rdflagTxt))
                    {
                        var rdflagJson = GalviRia.Util.ToolUtils.getJsonObj(rdflagTxt);
                        // The cloud version from objArgs[2] must equal the recorded
                        // docVersionNumber for flagOk to be set; any other value forces a fresh
                        // download.
                        if (!string.IsNullOrEmpty(rdflagJson["docVersionNumber"].ToString()))
                        {
                            rdflagVersionCode = Convert.ToInt32(rdflagJson["docVersionNumber"].ToString());
                            if (version.Equals(rdflagVersionCode))
                            {
                                Logger.Default.Debug(
                                    "云端版本号：" + version + "  rdflag版本号 " + rdflagVersionCode,
                                    LogCategory.RequestStatus);
                                flagOk = true;
                            }
                        }

                        // A recorded path replaces the freshly built one, whether or not the
                        // version matched, so the download branch also starts from the recorded
                        // path.
                        if (rdflagJson["filepath"] != null)
                        {
                            filePath = rdflagJson["filepath"].ToString();
                            Logger.Default.Debug("rdfalg记录路径为：" + filePath, LogCategory.RequestStatus);
                        }
                    }
                    else
                    {
                        // Only the blank-record case deletes the file; a record that is present
                        // but has another version stays on disk.
                        File.Delete(rdflagPath);
                    }
                }

                // Only .docx files with insideFlag and xbType both 1 need the plugin installed
                // before they open.
                if (new FileInfo(filePath).Extension.ToUpper().Equals(".DOCX") &&
                    insideFlag == 1 && xbType == 1)
                {
                    var getwordInstallPath = WordInstallInfoHelper.GetNewWordInstallPath();
                    // A missing Word install only shows a notice; the method still goes on to the
                    // plugin check.
                    if (getwordInstallPath == string.Empty)
                    {
                        MessageBox.Show("安装XB程序前需要安装 Office Word(2010及以上版本)，请先安装并确认Word版本后继续？",
                            "提示",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }


                    // When the plugin is missing it is installed and this attempt ends, so the
                    // user must open the file again afterwards.
                    var xbrlExists = XbrlInstall.CheckExistXbrlInstall();
                    if (!xbrlExists)
                    {
                        XbrlInstall.InstallLocalXbrlProgram(crmId, userData.orgId, userData.projectId);
                        localOnlineEditing.RemoveFile(guid);
                        return;
                    }
                }

                var exceptionFlag = false;
                // The edit lock is taken before anything is opened or downloaded. exceptionFlag
                // comes back through ref and tells whether the server holds a stale lock marker,
                // which is cleared after the local lock check passes.
                var lockFlag = localOnlineEditing.SetEditLock(source, docId, fileId, fileJson["sourceName"].ToString(),
                    fileJson["projectName"].ToString(), userData, ref exceptionFlag);
                // Returning here skips the usage report and the open, so a failed lock leaves no
                // local state behind for this attempt.
                if (!lockFlag)
                {
                    // 文件分享点击  锁定失败的直接弹框
                    FrmAlert.ShowWarning(Global.GetCurrentForm(userData.orgId, userData.projectId),
                        "文件加锁失败，请重试！");
                    return;
                }

                // 添加埋点逻辑
                var rdFlagObj = new string[] {
                    userData.projectId, fileId, userData.userId, "lockByMe", filePath
                };
                // Type 1 is the first report; a reply that carries a data id turns the record into
                // type 2 with that id.
                FileBuryPointModel model = new FileBuryPointModel {
                    type = 1
                };
                model.insideFlag = Convert.ToInt32(fileJson["insideFlag"].ToString());
                model.docId = Convert.ToInt32(docId);
                model.fileId = Convert.ToInt32(fileId);
                model.crmId = Convert.ToInt32(GalviRia.Common.Global.loginout.data.userinfo.crmId);
                model.orgId = Convert.ToInt32(userData.orgId);
                model.projectId = Convert.ToInt32(userData.projectId);
                model.source = source;
                model.docName = fileJson["docName"].ToString();
                GalviRia.Common.Request request = new GalviRia.Common.Request();
                var requestBody = request.HttpPost(ConstOperation.GetFileBuryPointUrl(),
                    JsonConvert.SerializeObject(new {
                        body = model,
                        pageNumber = 1,
                        pageSize = 10,
                        isNeedResult = false
                    }),
                    "application/json");
                // A failed or non-JSON report loses only the usage record; the open goes on.
                JObject modelJson = null;
                try
                {
                    modelJson = JObject.Parse(requestBody);
                }
                catch (JsonReaderException ex)
                {
                    Logger.Default.Error("文件埋点返回异常:" + requestBody, ex);
                }
                // A missing data field, like an unparsable reply, leaves the record at type 1
                // without a data id.
                if (modelJson != null && modelJson.TryGetValue("data", out var dataId)) {
                    model.dataId = dataId.ToString();
                    model.type = 2;
                }

                // Both delegates return the same model, so an earlier record under this key is
                // always replaced by the one from this attempt.
                BuryPointInfoCollection.BuryData.AddOrUpdate(guid, //key
                    s => model, //key不存在时，设置为model
                    (s, newmodel) => model); //key存在时，更新为model
                var ProcessName = string.Empty;
                // The version-match branch reopens the existing local file without downloading;
                // the else branch downloads and writes a new rdflag record first.
                if (flagOk) // 版本号一致
                {
                    Logger.Default.Debug("rdfalg存在，且版本号一致，直接打开本地文件" + filePath, LogCategory.RequestStatus);
                    var fi = new FileInfo(filePath);
                    // insideFlag fills OpenDocument's xbType parameter and xbType fills
                    // isXBPermissions, so the plugin path is taken for a .docx when both of these
                    // flags equal 1.
                    OpenDocument(fi, insideFlag, xbType, userData, localOnlineEditing, fileJson, filePath, ref ProcessName);
                    // When PdfprocessName accepts the started PDF program, the lock is released
                    // and the local state removed at once, and no listening follows.
                    if (fi.Extension.ToUpper().Equals(".PDF") && localOnlineEditing.PdfprocessName(ProcessName))
                    {
                        localOnlineEditing.SetUnEditLock(source, docId, fileId, fileJson["sourceName"].ToString(),
                            fileJson["projectName"].ToString(), userData);
                        localOnlineEditing.RemoveFile(guid);
                        return;
                    }

                    try
                    {
                        // The executable path becomes a readable line with description and
                        // versions; an empty path, or any error in reading the version, gives the
                        // fixed fallback text instead.
                        if (ProcessName != string.Empty)
                        {
                            var version1 = FileVersionInfo.GetVersionInfo(ProcessName);
                            ProcessName = "  软件名称：" + version1.FileDescription + "  FileVersion:" + version1.FileVersion +
                                          "  ProductVersion:" + version1.ProductVersion;
                        }
                        else
                        {
                            ProcessName = "本次未获取到编辑软件版本";
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Default.Error("GetVersionInfo  软件版本出现异常" + e.Message, e);
                        ProcessName = "本次未获取到编辑软件版本";
                    }

                    // The result is not checked on this branch, unlike on the download branch,
                    // where a false result stops the open.
                    localOnlineEditing.FileRdLock(rdFlagObj, guid);
                    rdflagJsonObject = JsonConvert.DeserializeObject<JObject>(rdflagTxt);
                    // State 1 means the lock was released during the check and state 2 means the
                    // file could not be locked; any other value goes on to clearing the server
                    // marker and listening.
                    var state = Doc.localFileIsLockeds(guid, filePath, DateTime.Now,
                        new int[] {
                            Convert.ToInt32(docId),
                            Convert.ToInt32(userData.orgId)
                        });
                    switch (state)
                    {
                        case 1:
                            Logger.Default.Debug(filePath + "在检测锁定阶段，解除了锁定");
                            return;
                        case 2:
                            FrmAlert.ShowWarning(Global.GetCurrentForm(userData.orgId, userData.projectId),
                                "文件无法被系统锁定，请下载后编辑!");
                            return;
                    }

                    // 后台解锁异常标识已经标记的状态(通知服务器异常锁定已被消除)
                    if (exceptionFlag)
                    {
                        var inpParams = new UpdateLockExceptionFlagInputArgs {
                            data = new UpdateLockExceptionFlagInfo {
                                docId = Convert.ToInt32(docId),
                                orgId = Convert.ToInt32(userData.orgId),
                                exceptionFlag = 0
                            }
                        };
                        ServerOperation.UpdateLockExceptionFlag(inpParams);
                    }

                    // Hands the file, the record and the editor description to LocalOnlineEditing,
                    // and the returned status picks which warning to show.
                    var fileOperatingStatus = localOnlineEditing.OpenFileAndListen(guid, rdflagJsonObject, filePath,
                        userData,
                        ProcessName);
                    // Statuses 2 and 3 release the edit lock, status 4 keeps it, and any other
                    // status shows nothing.
                    switch (fileOperatingStatus)
                    {
                        case 2:
                            FrmAlert.ShowWarning(Global.GetCurrentForm(userData.orgId, userData.projectId),
                                "网络异常，请重试!");
                            Logger.Default.Debug(fileJson["projectName"].ToString() + "请求锁定接口失败",
                                LogCategory.RequestStatus);
                            localOnlineEditing.SetUnEditLock(source, docId, fileId,
                                fileJson["sourceName"].ToString(),
                                fileJson["projectName"].ToString(), userData);
                            break;
                        case 3:
                            FrmAlert.ShowWarning(Global.GetCurrentForm(userData.orgId, userData.projectId),
                                "文件编辑失败，请关闭文件后重新打开！");
                            Logger.Default.Debug(fileJson["projectName"].ToString() + "文件编辑失败",
                                LogCategory.RequestStatus);
                            localOnlineEditing.SetUnEditLock(source, docId, fileId,
                                fileJson["sourceName"].ToString(),
                                fileJson["projectName"].ToString(), userData);
                            break;
                        case 4:
                            FrmAlert.ShowWarning(Global.GetCurrentForm(userData.orgId, userData.projectId),
                                "编辑完成的文件上传失败，请关闭文件后重新打开！");
                            Logger.Default.Debug(fileJson["projectName"].ToString() + "编辑完成的文件上传失败",
                                LogCategory.RequestStatus);
                            break;
                    }
                }
                else
                {
                    var isReBuildDocPath = false;
                    Logger.Default.Debug("rdfalg不存在重新下载本地文件", LogCategory.RequestStatus);
                    // An existing file at the path is not reused without a version match, so
                    // FilePath is asked again with the same arguments and its result replaces the
                    // path.
                    if (File.Exists(filePath))
                    {
                        Logger.Default.Debug("路径" + filePath + "存在，重新构建路径", LogCategory.RequestStatus);
                        filePath = localOnlineEditing.FilePath(GalviRia.Common.Global.loginout.data.userinfo.crmId,
                            userData.userId, userData.orgId, userData.projectId, docId,
                            fileJson["docName"].ToString(),
                            time.Replace(":", "").Replace(" ", ""));
                        Logger.Default.Debug("重新构建路径为" + filePath, LogCategory.RequestStatus);
                    }

                    // A false result goes to the retry dialogs. isReBuildDocPath comes back
                    // through ref and, when true, suppresses those dialogs.
                    var judge = localOnlineEditing.DownEditFile(userData.orgId, source, userData.projectId, fileId,
                        fileJson["rfsId"].ToString(), filePath,
                        fileJson["docSize"].ToString(), docId, fileJson["docName"].ToString(), userData, crmId,
                        crmType, ref isReBuildDocPath);

                    // The new rdflag record is built in memory here and written to disk only after
                    // the document has been started.
                    if (judge)
                    {
                        // Each FlagCreateElement call returns the updated object, which must be
                        // assigned back or that key is lost.
                        rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject, "lockStatus",
                            "lockByMe");
                        rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject, "docVersionNum",
                            version.ToString());
                        rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject, "filepath", filePath);
                        rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject, "sourceName",
                            fileJson["sourceName"].ToString());
                        rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject, "projectName",
                            fileJson["projectName"].ToString());
                        rdflagJsonObject =
                            localOnlineEditing.FlagCreateElement(rdflagJsonObject, "paperFlag", paperFlag.ToString());
                        rdflagJsonObject =
                            localOnlineEditing.FlagCreateElement(rdflagJsonObject, "paperFlag", paperFlag.ToString());
                        rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject, "orgId",
                            userData.orgId);
                        rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject, "userId",
                            userData.userId);
                        //增加内容hash码
                        var docHashCode = GalviRia.Util.HashFileUtil.HashFile(filePath,
                            GalviRia.Util.HashFileUtil.Md5Type);
                        // The MD5 of the downloaded file records its content at open time.
                        rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject, "docHashcode",
                            docHashCode);
                        //初次下载成功的文档，也要更新最后修改时间
                        var fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                        // The last-write time of the fresh download is stored as the starting
                        // point for later change checks.
                        rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject,
                            "localFirstModifyTime", fileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));

                        // When the server gives no lock information, lockType is stored as "0".
                        var fileLockTypeInfo =
                            localOnlineEditing.FileStatusMessage(fileId, source,
                                userData); //获取 是否为部分邀请人加锁 还是全部加锁
                        if (fileLockTypeInfo.getLockInfo() != string.Empty)
                        {
                            rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject, "lockType",
                                GalviRia.Util.ToolUtils.getJsonObj(fileLockTypeInfo.getLockInfo())["lockType"].ToString());
                        }
                        else
                        {
                            rdflagJsonObject = localOnlineEditing.FlagCreateElement(rdflagJsonObject, "lockType", "0");
                        }

                        // The result gates the open: false shows a warning and releases the edit
                        // lock.
                        var write = localOnlineEditing.FileRdLock(rdFlagObj, guid);
                        if (write)
                        {
                            var fi = new FileInfo(filePath);
                            // Same argument order as on the reopen branch: insideFlag fills xbType
                            // and xbType fills isXBPermissions.
                            OpenDocument(fi, insideFlag, xbType, userData, localOnlineEditing, fileJson, filePath,
                                ref ProcessName);
                            if (fi.Extension.ToUpper().Equals(".PDF") && localOnlineEditing.PdfprocessName(ProcessName))
                            {
                                localOnlineEditing.SetUnEditLock(source, docId, fileId,
                                    fileJson["sourceName"].ToString(),
                                    fileJson["projectName"].ToString(), userData);
                                localOnlineEditing.RemoveFile(guid);
                                return;
                            }

                            try
                            {
                                if (ProcessName != string.Empty)
                                {
                                    var version1 = FileVersionInfo.GetVersionInfo(ProcessName);
                                    ProcessName = "  软件名称：" + version1.FileDescription + "  FileVersion:" +
                                                  version1.FileVersion + "  ProductVersion:" + version1.ProductVersion;
                                }
                                else
                                {
                                    ProcessName = "本次未获取到编辑软件版本";
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Default.Error("GetVersionInfo  软件版本出现异常" + e.Message, e);
                                ProcessName = "本次未获取到编辑软件版本";
                            }

                            // The lock check and listening only start once the record is written;
                            // a failed write shows a warning and ends the attempt with the edit
                            // lock still held.
                            var rdflagJsonCreateSuccess =
                                localOnlineEditing.WriteFlagTxt(rdflagPath, rdflagJsonObject);
                            if (rdflagJsonCreateSuccess)
                            {
                                // Same state handling as on the reopen branch: 1 and 2 end the
                                // attempt, and any other value continues.
                                var onceState = Doc.localFileIsLockeds(guid, filePath, DateTime.Now,
                                    new int[] { Convert.ToInt32(docId), Convert.ToInt32(userData.orgId) });
                                switch (onceState)
                                {
                                    case 1:
                                        Logger.Default.Debug(filePath + "在检测锁定阶段，解除了锁定");
                                        return;
                                    case 2:
                                        FrmAlert.ShowWarning(Global.GetCurrentForm(userData.orgId, userData.projectId),
                                            "文件无法被系统锁定，请下载后编辑!");
                                        return;
                                }

                                // 后台解锁异常标识已经标记的状态(通知服务器异常锁定已被消除)
                                if (exceptionFlag)
                                {
                                    var inpParams = new UpdateLockExceptionFlagInputArgs {
                                        data = new UpdateLockExceptionFlagInfo {
                                            docId = Convert.ToInt32(docId),
                                            orgId = Convert.ToInt32(userData.orgId),
                                            exceptionFlag = 0
                                        }
                                    };
                                    ServerOperation.UpdateLockExceptionFlag(inpParams);
                                }
                                
                                // Statuses 2 and 3 release the lock, status 4 keeps it, and any
                                // other status shows nothing.
                                var fileOperatingStatus = localOnlineEditing.OpenFileAndListen(guid,
                                    rdflagJsonObject, filePath, userData,
                                    ProcessName);
                                switch (fileOperatingStatus)
                                {
                                    case 2:
                                        FrmAlert.ShowWarning(
                                            Global.GetCurrentForm(userData.orgId, userData.projectId),
                                            "网络异常，请重试!");
                                        Logger.Default.Debug(fileJson["projectName"].ToString() + "请求锁定接口失败",
                                            LogCategory.RequestStatus);
                                        localOnlineEditing.SetUnEditLock(source, docId, fileId,
                                            fileJson["sourceName"].ToString(),
                                            fileJson["projectName"].ToString(), userData);
                                        break;
                                    case 3:
                                        FrmAlert.ShowWarning(
                                            Global.GetCurrentForm(userData.orgId, userData.projectId),
                                            "文件编辑失败，请关闭文件后重新打开！");
                                        Logger.Default.Debug(fileJson["projectName"].ToString() + "文件编辑失败",
                                            LogCategory.RequestStatus);
                                        localOnlineEditing.SetUnEditLock(source, docId, fileId,
                                            fileJson["sourceName"].ToString(),
                                            fileJson["projectName"].ToString(), userData);
                                        break;
                                    case 4:
                                        FrmAlert.ShowWarning(
                                            Global.GetCurrentForm(userData.orgId, userData.projectId),
                                            "编辑完成的文件上传失败，请关闭文件后重新打开！");
                                        Logger.Default.Debug(fileJson["projectName"].ToString() + "编辑完成的文件上传失败",
                                            LogCategory.RequestStatus);
                                        break;
                                }
                            }
                            else
                            {
                                // Only a warning is shown here; the edit lock taken earlier stays
                                // in place.
                                FrmAlert.ShowWarning(FrmMain.GetInstance(), "文件编辑失败，请关闭文件后重新打开！");
                            }
                        }
                        else
                        {
                            // Nothing was opened on this path, so the edit lock taken earlier is
                            // released after the warning.
                            FrmAlert.ShowWarning(FrmMain.GetInstance(), "文件编辑失败，请关闭文件后重新打开！");
                            localOnlineEditing.SetUnEditLock(source, docId, fileId, fileJson["sourceName"].ToString(),
                                fileJson["projectName"].ToString(), userData);
                        }
                    }
                    else
                    {
                        // The local state for this key is removed before the dialogs, so a retry
                        // starts again from the rdflag check.
                        localOnlineEditing.RemoveFile(guid);
                        // The dialogs are shown through Invoke so they run on the main form's UI
                        // thread, since this method may run on a background task.
                        if (!isReBuildDocPath)
                            FrmMain.Instance.Value.Invoke((Action)delegate
                            {
                                // With dialogCount counted at the start of each call, the first
                                // three failures offer a retry and the fourth shows only a closing
                                // notice; from the fifth call on, no dialog appears.
                                if (dialogCount <= 3)
                                {
                                    var result = OpenFileDialogMessage.ShowConfrimDialog("提示",
                                        "由于网络不稳定文件打开失败，请更换网络后点击重试", "取消", "重试");
                                    if (result)
                                    {
                                        // The retry runs on a new task with the same instance, so
                                        // objArgs is read again and dialogCount keeps rising.
                                        Task.Factory.StartNew(() => { OpenFileChecked(); });
                                    }
                                }

                                // Only the exact count of 4 shows the closing notice, and it has
                                // no retry option.
                                if (this.dialogCount == 4)
                                {
                                    var result1 =
                                        OpenFileDialogMessage.ShowConfrimDialog("提示",
                                            "您好 由于本地网络环境不稳定，请更换网络环境后尝试，或联系售后 13800000000", "",
                                            "确定");
                                }
                            });
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure that no inner handler caught ends here with only a log entry, and
                // any lock or local state already set up is left as it is.
                Logger.Default.Error("OpenFileChecked  单人本地编辑出现异常" + e.Message, e);
            }
        }
    }
}
