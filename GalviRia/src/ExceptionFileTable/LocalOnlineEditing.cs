/*
 * Supports editing cloud files locally. Each file is tracked in the shared
 * FilePreview.ModifyFileLifeDic under an identification key: AddFileEdit claims the key with an
 * empty string, FileRdLock later stores a string array whose element 4 is the local file path, and
 * RemoveFile drops the entry. Around that, the class builds cache and flag-file paths from crm,
 * user, org, project and doc ids, downloads a file while forwarding progress to the page, and
 * takes and releases the server-side edit lock. It opens the file under a FileListener and blocks
 * until the listener finishes; it also opens online previews and checks whether the PDF handler is
 * an accepted editor.
 */
using System;
using System.Text;

namespace GalviRia.ExceptionFileTable
{
    public class LocalOnlineEditing
    {
        /// <summary>
        /// RdflagPath appends this extension to a flag-file name; the identity key before it
        /// matches the folder name FilePath uses.
        /// </summary>
        public const string spcialmodifyFlag = ".rdflag";
        /// <summary>
        /// parseEditFileName puts this prefix before every edited file name.
        /// </summary>
        public const string qianStrs = "【智慧云编辑】";

        public LocalOnlineEditing() { }

        /// <summary>
        /// 获取在线编辑、文件预览 获取接口请求记录参数
        /// </summary>
        /// <param name="onlyId"></param>
        /// <param name="userId"></param>
        /// <param name="projTempType"></param>
        /// <param name="projectName"></param>
        /// <param name="userName"></param>
        /// <param name="filePath"></param>
        /// <param name="parentId"></param>
        /// <param name="orgName"></param>
        /// <param name="docId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ProjectInfo GetXbrlOpenFileParams(string onlyId, string userId, string projTempType, string projectName, string userName, string filePath, string parentId, string orgName, string docId, string id = "")
        {
            ProjectInfo projectInfo = new ProjectInfo();
            projectInfo.ProjectId = onlyId;
            projectInfo.UserId = userId;
            projectInfo.ProjTempType = projTempType;
            projectInfo.ProjectName = projectName;
            projectInfo.UserName = userName;
            projectInfo.FilePath = filePath;
            // Null-conditional access leaves CrmId null instead of throwing when no login data is
            // present; note that onlyId, not a separate project id, was stored as ProjectId above.
            projectInfo.CrmId = Common.Global.loginout?.data?.userinfo?.crmId;
            projectInfo.ParentId = parentId;
            projectInfo.OrgName = orgName;
            projectInfo.DocId = docId;
            projectInfo.Id = id;
            return projectInfo;
        }

        /// <summary>
        /// 获取文件的路径
        /// </summary>
        /// <param name="xbFileFullPath"></param>
        /// <returns></returns>
        public string GetXbrlOpenFileParamPartial(string xbFileFullPath)
        {
            // Quoting keeps a path with spaces as one argument: C:\a b.docx gives /t "C:\a b.docx"
            // /w. Quotes inside the path are not escaped.
            string xbFileParam = string.Format("/t \"{0}\" /w", xbFileFullPath);
            return xbFileParam;
        }

        /// <summary>
        /// 是否有正在编辑的文件或修正标记
        /// </summary>
        /// <param name="FileIdentification">文件标识</param>
        /// <returns>true-编辑 ，false-修正标记</returns>
        public bool CheckEditingFile(string FileIdentification)
        {
            try
            {
                // The first two '-'-separated parts of the key go to GetCurrentForm to pick each
                // alert's parent form. A key with fewer parts throws when an alert is due, and the
                // catch turns that into false.
                string[] arr = FileIdentification.Split('-');

                // An existing entry means the file was already claimed, so every path inside this
                // block ends with false and the caller must not start a new edit.
                if (model.fileinfo.FilePreview.ModifyFileLifeDic.ContainsKey(FileIdentification))
                {

                    string values = model.fileinfo.FilePreview.ModifyFileLifeDic[FileIdentification].ToString();
                    // The value is still AddFileEdit's empty placeholder, so no lock information
                    // was stored for that attempt; the entry is left in place.
                    if (values == null || values.Length == 0)
                    {
                        Forms.FrmAlert.ShowWarning(Common.Global.GetCurrentForm(arr[0], arr[1]), "文件编辑失败，请重新双击文件进入单人本地编辑。");
                    }
                    else
                    {
                        // A registered FileListener means OpenFileAndListen is still watching this
                        // file, so a second session is refused.
                        if (Common.FileListenerManger.FileListenerManger.Instance.Find(FileIdentification) != null)
                        {
                            Forms.FrmAlert.ShowWarning(Common.Global.GetCurrentForm(arr[0], arr[1]), "无法编辑该文件，请稍后再试！");
                            return false;
                        }

                        // Here the value is the string array stored by FileRdLock, and element 4
                        // is the local file path. A shorter array or another value type throws
                        // into the catch.
                        string[] lockinfo = (string[])model.fileinfo.FilePreview.ModifyFileLifeDic[FileIdentification];
                        string executfilepath = lockinfo[4];
                        Alphaleonis.Win32.Filesystem.FileInfo TargetFile = new Alphaleonis.Win32.Filesystem.FileInfo(executfilepath);
                        bool success = Util.Doc.canLockLocalFile(executfilepath);
                        // When canLockLocalFile returns false, the file is started again by its
                        // path. When it returns true, the stored session is treated as ended: a
                        // warning is shown and the entry is removed, so the next call takes the
                        // AddFileEdit path.
                        if (success == false)
                        {
                            System.Diagnostics.Process pro1 = new System.Diagnostics.Process();
                            pro1.StartInfo.FileName = TargetFile.FullName;
                            pro1.StartInfo.CreateNoWindow = true;
                            pro1.Start();
                        }
                        else
                        {
                            Forms.FrmAlert.ShowWarning(Common.Global.GetCurrentForm(arr[0], arr[1]), "无法编辑该文件，请稍后再试！");
                            RemoveFile(FileIdentification);
                        }
                    }
                    return false;
                }
                // For an unknown key, the key is claimed with an empty placeholder and true is
                // returned so the caller proceeds; AddFileEdit's return value is not used.
                AddFileEdit(FileIdentification);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 设置本地文件信息缓存
        /// </summary>
        /// <param name="FileIdentification">文件唯一标识</param>
        /// <returns></returns>
        public bool AddFileEdit(string FileIdentification)
        {
            try
            {
                // TryAdd leaves an existing value untouched. The method returns false whether or
                // not the key was added, and true only if TryAdd throws, for example on a null
                // key.
                model.fileinfo.FilePreview.ModifyFileLifeDic.TryAdd(FileIdentification, string.Empty);
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// 根据文件标识，获取本地修正标记
        /// </summary>
        /// <param name="FileIdentification">文件标识</param>
        /// <returns>标记为空与已有标记</returns>
        public string FileEditPath(string FileIdentification)
        {
            string[] lockinfo;
            try
            {
                // A missing key throws in the indexer, a placeholder string fails the cast, and an
                // array shorter than five fails the index; each case yields an empty string.
                lockinfo = (string[])model.fileinfo.FilePreview.ModifyFileLifeDic[FileIdentification];
                return lockinfo[4];
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 单个文件预览
        /// </summary>
        /// <param name="id"></param>
        /// <param name="doctype"></param>
        /// <param name="projectId"></param>
        /// <param name="docId"></param>
        /// <param name="rsfid"></param>
        /// <param name="userData"></param>
        /// <param name="sourceType"></param>
        public void previewFiles(string id, string doctype, string projectId, string docId, string rsfid, PririVio.Model.UserDataInfo userData, string sourceType)
        {
            PririVio.Model.ShowFileToWpsModel shotmodel = new PririVio.Model.ShowFileToWpsModel();
            // The encrypted parameters are appended straight after SHOW_FILE_TOWPS, with no
            // separator added here.
            string showUrl = Common.ConstOperation.DOC_URL + Common.ConstOperation.SHOW_FILE_TOWPS;
            shotmodel.id = id;
            shotmodel.docType = doctype;
            shotmodel.docId = docId;
            shotmodel.rfsId = rsfid;
            shotmodel.sourceType = sourceType;
            shotmodel.token = Common.Global.loginout.data.token;
            // A null crmId is sent as "0".
            shotmodel.crmId = (Common.Global.loginout.data.userinfo.crmId) == null ? "0" : Common.Global.loginout.data.userinfo.crmId;
            shotmodel.orgId = Common.Global.orgid;
            shotmodel.userId = userData.userId;
            shotmodel.loginType = "pc";
            shotmodel.projectId = projectId;
            // Only these two exact sourceType strings, the second a quoted comma-separated pair,
            // turn on needRecordRightLog; a null sourceType throws.
            if (sourceType.Equals("projectDoc") || sourceType.Equals("\'projectDoc\',\'manuscriptmanage\'"))
            {
                shotmodel.needRecordRightLog = true;
            }
            string shotstr = Newtonsoft.Json.JsonConvert.SerializeObject(shotmodel);
            // The whole model is serialized to JSON and AES-encrypted by ParameterEncrypt before
            // it is added to the URL.
            string shotEncrypt = PririVio.Utils.ParameterEncrypt.EncryptByAES(shotstr);
            showUrl += shotEncrypt;
            Module.onlinebrowser.OnlineBrowser onlinerBro = new Module.onlinebrowser.OnlineBrowser();
            onlinerBro.StartBroswerOne(showUrl);
        }

        /// <summary>
        /// 创建代表文件状态信息的实体对象
        /// </summary>
        /// <param name="fileId">文件编号</param>
        /// <param name="source">文件源目录(docId:云空间文件  paper项目审计底稿)</param>
        /// <param name="userData">用户参数对象</param>
        /// <returns></returns>
        public model.fileinfo.FileInfoCheck FileStatusMessage(string fileId, Int32 source, PririVio.Model.UserDataInfo userData)
        {
            // SetEditLock and SetUnEditLock read lock state through the object built here.
            return new model.fileinfo.FileInfoCheck(fileId, source, userData);
        }
        /// <summary>
        /// 修正标记文件路径
        /// </summary>
        /// <param name="crmId">当前用户信息crmId</param>
        /// <param name="userId">当前登录userId</param>
        /// <param name="orgId">当前单位编号orgId</param>
        /// <param name="projId">云空间目录下的projId</param>
        /// <param name="docId">文件的docId</param>
        /// <returns></returns>
        public string RdflagPath(string crmId, string userId, string orgId, string projId, string docId)
        {
            // Joins crmId, userId, orgId, projId and docId with OnlyKeyFlag and ends with .rdflag.
            // For ids c, u, o, p, d and flag F the name is cFuFoFpFd.rdflag; null parts add
            // nothing.
            System.Text.StringBuilder modifyFileLifeIdPartial = new System.Text.StringBuilder(string.Empty);
            modifyFileLifeIdPartial.Append(crmId).Append(model.fileinfo.FilePreview.OnlyKeyFlag);
            modifyFileLifeIdPartial.Append(userId).Append(model.fileinfo.FilePreview.OnlyKeyFlag);
            modifyFileLifeIdPartial.Append(orgId).Append(model.fileinfo.FilePreview.OnlyKeyFlag);
            modifyFileLifeIdPartial.Append(projId).Append(model.fileinfo.FilePreview.OnlyKeyFlag);
            modifyFileLifeIdPartial.Append(docId).Append(spcialmodifyFlag);

            //缓存中临时生成一个标志文件，文本存储了.**中间部分文件的信息
            string OnlyKeyPath = System.IO.Path.Combine(Common.Global.getBufferPath(Common.ConstOperation.file + "\\" + Common.ConstOperation.content + "\\" + Common.ConstOperation.content_modifyFlagFold), modifyFileLifeIdPartial.ToString());
            return OnlyKeyPath;
        }
        /// <summary>
        /// 修正标记文件JSON读取结构
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string ReadRdflagTxt(string filePath)
        {
            try
            {
                string jsonStr = string.Empty;
                using (System.IO.StreamReader r = new System.IO.StreamReader(filePath))
                {
                    // Lines are joined with no separator, which for JSON only drops insignificant
                    // whitespace. A missing or unreadable file returns an empty string, the same
                    // result as an empty file.
                    while (!r.EndOfStream)
                    {
                        string strLine = r.ReadLine();
                        jsonStr += strLine;
                    }
                }
                return jsonStr;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 写入修正标记文件
        /// </summary>
        /// <param name="OnlyKeyPath">路径</param>
        /// <param name="joFileInfo">对象</param>
        /// <returns></returns>
        public bool WriteFlagTxt(string OnlyKeyPath, Newtonsoft.Json.Linq.JObject joFileInfo)
        {
            try
            {
                // Replaces any existing file with the indented JSON text; any I/O failure returns
                // false instead of throwing.
                Alphaleonis.Win32.Filesystem.File.WriteAllText(OnlyKeyPath, joFileInfo.ToString(), System.Text.Encoding.UTF8);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 下载文件从云空间拷贝到指定目录并打开文件
        /// </summary>
        /// <param name="orgId">单位编号</param>
        /// <param name="source">文件下载来源  6-系统消息</param>
        /// <param name="projectId">当前用户项目</param>
        /// <param name="cloud_file_id">文件的fileId</param>
        /// <param name="cloud_newRev">文件的logId</param>
        /// <param name="filepath">文件路径</param>
        /// <param name="cloud_size">文件大小(B) (1M byte = 1024k byte = 1048576byte)</param>
        /// <param name="docId">文件的docId</param>
        /// <param name="cloud_filename">文件的name</param>
        /// <param name="userData">用户参数</param>
        /// <returns></returns>
        public bool DownEditFile(string orgId, object source, string projectId, string cloud_file_id, string cloud_newRev, string filepath, string cloud_size, string docId, string cloud_filename, PririVio.Model.UserDataInfo userData, string crmId, string crmType, ref bool IsCancel)
        {
            Common.ProcessManager.ShowProcessModel showmodel = new Common.ProcessManager.ShowProcessModel();
            showmodel.orgid = orgId;
            // This runs before the try, so a null source throws to the caller; source must also
            // convert to an int for the progress handler below.
            showmodel.source = source.ToString();
            showmodel.proj_id = projectId;
            showmodel.file_id = cloud_file_id;
            showmodel.rev = cloud_newRev;
            showmodel.filePath = filepath;
            showmodel.size = cloud_size;
            showmodel.doc_id = docId;
            showmodel.doc_name = cloud_filename;
            showmodel.OperateType = Common.ProcessManager.OperateType.OpenFile;
            showmodel.crmType = crmType;

            bool result = false;
            Common.ProcessManager.ShowProcess showProcess = new Common.ProcessManager.ShowProcess(showmodel);
            showProcess.UserData = userData;
            try
            {
                //单个文件下载进度日志
                Module.JavaScriptBiningNet.ProgressAsyncToJs progressAsyncToJs = new Module.JavaScriptBiningNet.ProgressAsyncToJs(DateTime.Now);
                // The handler is subscribed before Start so every report reaches the page.
                // ProgressType is source plus one, so source 6 sends 7.
                showProcess.onReportInfo += (Common.ProcessManager.ShowProcessResult showresult) =>
                {
                    Module.JavaScriptBiningNet.ProgressAsyncToJsModel ProgressAsyncModel = new Module.JavaScriptBiningNet.ProgressAsyncToJsModel();
                    ProgressAsyncModel.orgId = orgId;
                    ProgressAsyncModel.projectId = projectId;
                    ProgressAsyncModel.cloud_file_id = cloud_file_id;

                    ProgressAsyncModel.Message = showresult.Message;
                    ProgressAsyncModel.Progress = showresult.Progress;
                    ProgressAsyncModel.IsCompleted = showresult.IsCompleted;
                    ProgressAsyncModel.ProgressType = Convert.ToInt32(source) + 1;
                    ProgressAsyncModel.DateTimeNow = DateTime.Now;
                    ProgressAsyncModel.IsNetError = showresult.IsNetError;
                    ProgressAsyncModel.OpenType = 2;
                    // Only source 2 adds the crm id and crm type to each report.
                    if (Convert.ToInt32(source) == 2)
                    {
                        ProgressAsyncModel.CrmID = crmId;
                        ProgressAsyncModel.CrmType = crmType;
                    }
                    progressAsyncToJs.ProgressAsyncSend(ProgressAsyncModel);
                };
                // If Start throws, result stays false, the error is logged, and the checks below
                // still run.
                result = showProcess.Start();
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }
            // The local file of a cancelled or failed transfer is deleted; a failed delete is only
            // logged.
            if (showProcess.IsCancel || !string.IsNullOrEmpty(showProcess.Result.ErrorMessage))
            {
                try
                {
                    System.IO.File.Delete(filepath);
                }
                catch (Exception ex)
                {
                    PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                }
            }
            IsCancel = showProcess.IsCancel;
            // Returns true only when Start reported success and the file still exists, so a
            // successful start whose file was removed above returns false. IsCancel is copied out
            // whenever execution reaches this point.
            return Alphaleonis.Win32.Filesystem.File.Exists(filepath) ? result : false;
        }

        /// <summary>
        /// 单个文件编辑文件文件生成缓存路径
        /// </summary>
        /// <param name="crmId">当前用户crmId</param>
        /// <param name="userId">当前登录userId</param>
        /// <param name="orgId">当前单位编号orgId</param>
        /// <param name="projId">云空间目录下的projId</param>
        /// <param name="docId">文件的docId</param>
        /// <param name="FileName">文件名</param>
        /// <param name="DateTimeNowFolder">当前时间字符串YYYY-MM-dd hh:mm:ss</param>
        /// <returns>返回拼接结果</returns>
        public string FilePath(string crmId, string userId, string orgId, string projId, string docId, string FileName, string DateTimeNowFolder)
        {
            // The folder name is the same key RdflagPath builds, without the .rdflag extension, so
            // the edit folder and its flag file share one identity.
            StringBuilder modifyFileLifeIdPartial = new StringBuilder(string.Empty);
            modifyFileLifeIdPartial.Append(crmId).Append(model.fileinfo.FilePreview.OnlyKeyFlag);
            modifyFileLifeIdPartial.Append(userId).Append(model.fileinfo.FilePreview.OnlyKeyFlag);
            modifyFileLifeIdPartial.Append(orgId).Append(model.fileinfo.FilePreview.OnlyKeyFlag);
            modifyFileLifeIdPartial.Append(projId).Append(model.fileinfo.FilePreview.OnlyKeyFlag);
            modifyFileLifeIdPartial.Append(docId);

            return parseEditFileName(modifyFileLifeIdPartial.ToString(), FileName, DateTimeNowFolder);
        }
        /// <summary>
        /// 文件当前编辑的路径
        /// </summary>
        /// <param name="OnlyKeyFoldName"></param>
        /// <param name="name"></param>
        /// <param name="DateTimeNowFolder"></param>
        /// <returns></returns>
        public string parseEditFileName(string OnlyKeyFoldName, string name, string DateTimeNowFolder)
        {
            string fileName = qianStrs + name;
            // Both ASCII spaces and full-width ideographic spaces are removed from the prefixed
            // name, so a b.docx becomes qianStrs + ab.docx.
            string fileNametrim = fileName.Replace(" ", "").Replace("　", "");
            //匹配文件的缓存路径
            string filepath = Common.Global.getBufferPath(Common.ConstOperation.file + "\\" + Common.ConstOperation.content) + "\\" + OnlyKeyFoldName + "\\" + DateTimeNowFolder.Replace(" ", "");
            return filepath + "\\" + fileNametrim;
        }


        /// <summary>
        /// 加锁处理
        /// </summary>
        /// <param name="source">文件来源标识</param>
        /// <param name="docId">docId</param>
        /// <param name="id">docId或者rfsId</param>
        /// <param name="sourceName">文件名</param>
        /// <param name="projectName">项目名称</param>
        /// <param name="userData">用户参数对象</param>
        /// <param name="isExceptionLock">异常锁标记</param>
        /// <returns>执行状态</returns>
        public bool SetEditLock(int source, string docId, string id, string sourceName, string projectName, PririVio.Model.UserDataInfo userData, ref bool isExceptionLock)
        {
            bool IsPaperRequest = false;
            // Source 1 marks a paper request, sent as PaperFlag "True" or "False".
            IsPaperRequest = 1 == source;
            //校验已加锁
            model.fileinfo.FileInfoCheck filestatus = FileStatusMessage(id, source, userData);
            // isExceptionLock is reported back through ref on every path, before the lock
            // decision.
            isExceptionLock = filestatus.IsExceptionLock();
            bool haslock = filestatus.hasLock();
            bool isSelfLock = filestatus.isLockBySelf(userData.userId);
            // An unlocked file gets a lock request. An existing lock counts as success only when
            // this user holds it, and in that case no request is sent.
            if (haslock == false)
            {
                //加锁操作
                Module.filetrans.OnlineEditing.SetDocUnLockRequestDataArgs data = new GalviRia.Module.filetrans.OnlineEditing.SetDocUnLockRequestDataArgs();
                data.logType = 1;
                string IsLockUrl = string.Empty;
                // The endpoint and fields depend on which UploadSource value matches source; a
                // source matching none of them leaves IsLockUrl empty.
                if (source == Convert.ToInt32(UploadSource.PROJECT_DOC))
                {
                    data.projid = userData.projectId;
                    data.lockType = "0";
                    data.FileId = docId;

                    IsLockUrl = Common.ConstOperation.DOC_URL + Common.ConstOperation.SetPro_Lock_File;
                }
                if (source == Convert.ToInt32(UploadSource.PAPER_DOC))
                {
                    data.lockType = "0";
                    data.FileId = docId;
                    data.projid = userData.projectId;
                    data.id = id;

                    IsLockUrl = Common.ConstOperation.DOC_URL + Common.ConstOperation.SetDoc_Lock_File;
                }
                if (source == Convert.ToInt32(UploadSource.Crm_DOC))
                {
                    data.lockType = "0";
                    data.FileId = docId;

                    IsLockUrl = Common.ConstOperation.DOC_URL + Common.ConstOperation.SetCrm_Lock_File;
                }
                // The user fields and PaperFlag travel with the request, and userData also goes in
                // as userdata, which the unlock request does not set.
                Module.filetrans.OnlineEditing.SetDocUnLockRequestArgs req = new GalviRia.Module.filetrans.OnlineEditing.SetDocUnLockRequestArgs
                {
                    Token = Common.ConstOperation.ParaTokenValue,
                    LoginType = Common.ConstOperation.loginType,
                    UserId = userData.userId,
                    ProjectId = userData.projectId,
                    SourceName = sourceName,
                    ProjectName = projectName,
                    PaperFlag = IsPaperRequest.ToString(),
                    Data = data,
                    userdata = userData
                };

                Common.Request httpRequest = new Common.Request();
                string result = httpRequest.submitRequest(IsLockUrl, req, null, null, 60000, false);
                string status = Util.ToolUtils.getJson(result, Common.ConstOperation.KeyOfStatus);
                // Only a status equal to S200 counts as locked; any other status returns false.
                if (Common.ServerResultStatus.S200.Equals(status))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (isSelfLock)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 生成标志,.doc/.rddoc 加锁标志
        /// </summary>
        /// <param name="joFileInfo">修正标记JObject对象</param>
        /// <param name="Key">加锁信息标记</param>
        /// <param name="Velua">加锁信息组合结果</param>
        /// <returns></returns>
        public Newtonsoft.Json.Linq.JObject FlagCreateElement(Newtonsoft.Json.Linq.JObject joFileInfo, string Key, string Velua)
        {
            // Removing first makes this an overwrite, because JObject.Add alone throws on an
            // existing key. The same instance is changed and returned.
            joFileInfo.Remove(Key);
            joFileInfo.Add(Key, Velua);
            return joFileInfo;
        }

        /// <summary>
        /// 解锁、必须存在key用于判断标志文件存在与对应文件获取信息
        /// </summary>
        /// <param name="lockInfo">校验的对象</param>
        /// <param name="modifyFileLifeId">缓存中建立的key</param>
        /// <returns></returns>
        public bool FileRdLock(string[] lockInfo, string modifyFileLifeId)
        {
            try
            {
                // Any earlier value, placeholder or array, is replaced by lockInfo.
                // CheckEditingFile and FileEditPath later read element 4 as the file path, so
                // lockInfo needs at least five entries.
                if (model.fileinfo.FilePreview.ModifyFileLifeDic.ContainsKey(modifyFileLifeId))
                {
                    object obj = new object();
                    model.fileinfo.FilePreview.ModifyFileLifeDic.TryRemove(modifyFileLifeId, out obj);
                    model.fileinfo.FilePreview.ModifyFileLifeDic.TryAdd(modifyFileLifeId, lockInfo);
                }
                else
                {
                    model.fileinfo.FilePreview.ModifyFileLifeDic.TryAdd(modifyFileLifeId, lockInfo);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 打开指定路径修正标志文件
        /// </summary>
        /// <param name="modifyFileLifeId">文件标识</param>
        /// <param name="joFileInfo">Json对象</param>
        /// <param name="filepath">文件路径</param>
        /// <param name="userData">用户参数对象</param>
        /// <param name="editor">编辑模式：wps/rd/wpspro</param>
        public int OpenFileAndListen(string modifyFileLifeId, Newtonsoft.Json.Linq.JObject joFileInfo, string filepath, PririVio.Model.UserDataInfo userData, string editor)
        {
            try
            {
                model.fileinfo.FileListener listener = new model.fileinfo.FileListener();
                listener.key = modifyFileLifeId;
                listener.joFileInfo = joFileInfo;
                listener.filepath = filepath;
                listener.UserData = userData;
                listener.editor = editor;

                Alphaleonis.Win32.Filesystem.FileInfo fileinfoTemp = new Alphaleonis.Win32.Filesystem.FileInfo(filepath);
                var temptime = fileinfoTemp.LastWriteTime;
                // The file's write time at open is handed to the listener as oldModifyTime.
                listener.oldModifyTime = temptime;
                listener.hasspcialmodifyFlag = false;
                // Registering the listener before monitoring starts lets CheckEditingFile find it
                // and refuse a second session for the same key.
                Common.FileListenerManger.FileListenerManger.Instance.Add(listener);
                // Sends this key's collected bury-point data in the background without awaiting
                // it. TryRemove means each entry is posted at most once, and the reply is ignored.
                System.Threading.Tasks.Task.Run(() =>
                {
                    if (Extend.BuryPoint.BuryPointInfoCollection.BuryData.TryRemove(modifyFileLifeId,out Extend.BuryPoint.FileBuryPointModel BuryValue))
                    {
                        Common.Request request = new Common.Request();
                        var BuryResult = request.HttpPost(Common.ConstOperation.GetFileBuryPointUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(new { filebuNodes = BuryValue, current = 1, size = 10, hitCount=false }), "application/json", null);
                    }
                });
                System.Threading.Tasks.Task<int> task = listener.StartCheckModifyDocAsync();
                // Wait blocks the calling thread until the listener's check finishes; a faulted
                // task throws here, and the method returns 3, as for any other exception.
                task.Wait();
                task.GetAwaiter().OnCompleted(() =>
                {
                    // The continuation logs the docName field and is attached after the task has
                    // already finished.
                    PririVio.SeqNlog.Logger.Default.Debug(joFileInfo.GetValue("docName").ToString()+"完成了编辑", PririVio.Utils.LogCategory.Resource);
                });
                // The listener's result code is passed through unchanged.
                return task.Result;
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error("OpenFileAndListen-" + ex.Message, ex);
                return 3;
            }
        }

        /// <summary>
        /// 解锁
        /// </summary>
        /// <param name="source">文件下载来源</param>
        /// <param name="docId">docId</param>
        /// <param name="id">docId或者rfsId</param>
        /// <param name="sourceName">文件名</param>
        /// <param name="projectName">项目名称</param>
        /// <param name="userData">用户参数对象</param>
        /// <returns>执行状态</returns>
        public bool SetUnEditLock(int source, string docId, string id, string sourceName, string projectName, PririVio.Model.UserDataInfo userData)
        {
            bool IsPaperRequest = false;
            IsPaperRequest = 1 == source;
            //服务器端文件解锁
            model.fileinfo.FileInfoCheck filestatus = FileStatusMessage(id, source, userData);
            bool isSelfLock = filestatus.isLockBySelf(userData.userId);
            // Only a lock held by this user is released. When the file is unlocked or locked by
            // someone else, nothing is sent and true is returned.
            if (isSelfLock)
            {

                Module.filetrans.OnlineEditing.SetDocUnLockRequestDataArgs data = new GalviRia.Module.filetrans.OnlineEditing.SetDocUnLockRequestDataArgs();
                data.logType = 6;
                string IsLockUrl = string.Empty;
                if (!IsPaperRequest)
                {
                    data.FileId = docId;

                    IsLockUrl = Common.ConstOperation.DOC_URL + Common.ConstOperation.Setun_Lock_File;
                }
                if (IsPaperRequest)
                {
                    data.FileId = docId;
                    data.projid = userData.projectId;
                    data.id = id;

                    IsLockUrl = Common.ConstOperation.DOC_URL + Common.ConstOperation.SetunDoc_Lock_File;
                }
                // This runs after the paper branches, so for source 2, which is not a paper
                // request, it overrides the URL with the crm unlock endpoint and adds the project
                // id and id.
                if (source.Equals(2))
                {
                    data.FileId = docId;
                    data.projid = userData.projectId;
                    data.id = id;

                    IsLockUrl = Common.ConstOperation.DOC_URL + Common.ConstOperation.SetCrm_UnLock_File;
                }
                Module.filetrans.OnlineEditing.SetDocUnLockRequestArgs req = new GalviRia.Module.filetrans.OnlineEditing.SetDocUnLockRequestArgs
                {
                    Token = Common.ConstOperation.ParaTokenValue,
                    LoginType = Common.ConstOperation.loginType,
                    UserId = userData.userId,
                    ProjectId = userData.projectId,
                    SourceName = sourceName,
                    ProjectName = projectName,
                    PaperFlag = IsPaperRequest.ToString(),
                    Data = data
                };
                Common.Request httpRequest = new Common.Request();
                string result = httpRequest.submitRequest(IsLockUrl, req, null, null, 60000, false);
                string status = Util.ToolUtils.getJson(result, Common.ConstOperation.KeyOfStatus);
                // As with locking, only S200 counts as success.
                if (Common.ServerResultStatus.S200.Equals(status))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 清理缓存
        /// </summary>
        /// <param name="modifyFileLifeId">缓存中建立的key</param>
        public void RemoveFile(string modifyFileLifeId)
        {
            // Does nothing for an unknown key; the removed value is discarded.
            if (model.fileinfo.FilePreview.ModifyFileLifeDic.ContainsKey(modifyFileLifeId))
            {
                object obj = new object();
                model.fileinfo.FilePreview.ModifyFileLifeDic.TryRemove(modifyFileLifeId, out obj);
            }
        }

        /// <summary>
        /// 获取当前文件的处理方式
        /// </summary>
        /// <param name="extdefaultvalue">文件扩展名</param>
        /// <returns></returns>
        public string GetProcess(string extdefaultvalue)
        {
            try
            {
                // Reads HKEY_CLASSES_ROOT\<ext>\OpenWithProgids, so the argument needs its dot:
                // .pdf reads HKCR\.pdf\OpenWithProgids. The first value name is returned as the
                // handler's ProgID.
                Microsoft.Win32.RegistryKey OpenWithProgidsKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extdefaultvalue + "\\OpenWithProgids");
                if (OpenWithProgidsKey == null) return string.Empty;
                // A key with no values gives an empty array, so [0] throws, and the catch returns
                // an empty string, as for a missing key.
                var processName = OpenWithProgidsKey.GetValueNames()?[0];
                return processName;
            }
            catch (Exception ex)
            {
                // Failures are logged at debug level only.
                PririVio.SeqNlog.Logger.Default.Debug("GetProcess" + ex.Message);
                return string.Empty;
            }
        }
        /// <summary>
        /// 判断pdf文件是否可编辑
        /// </summary>
        /// <param name="processName">pdf文件的处理方式</param>
        /// <returns></returns>
        public bool PdfprocessName(string processName)
        {
            string status = string.Empty;

            // The editable-software list is fetched once and cached in the shared
            // ConstOperation.root, and later calls only test membership. A non-200 reply leaves
            // root null, so this call returns false and the next call asks again.
            if (Common.ConstOperation.root == null)
            {
                string processNameUrl = Common.ConstOperation.DOC_URL + Common.ConstOperation.PdfProcessName;
                Common.Request pdfrequest = new Common.Request();
                status = pdfrequest.submitRequest(processNameUrl, null, null, null, 60000, false);
                string statusValue = Util.ToolUtils.getJson(status, Common.ConstOperation.KeyOfStatus);
                if (Common.ServerResultStatus.S200.Equals(statusValue))
                {
                    // The full reply is deserialized into PDFModel.Root, and its
                    // data.editableSoftware list is tested for the given handler name.
                    Common.ConstOperation.root = Newtonsoft.Json.JsonConvert.DeserializeObject<PririVio.Model.PDFModel.Root>(status);
                    if (Common.ConstOperation.root.data.editableSoftware.Contains(processName))
                        return true;
                }
            }
            else
            {
                if (Common.ConstOperation.root.data.editableSoftware.Contains(processName))
                    return true;
            }
            return false;

        }
    }
}
