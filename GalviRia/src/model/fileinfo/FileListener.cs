/*
 * Watches a locally opened copy of a cloud document and, once editing ends, either uploads it as a
 * new version or releases the cloud lock. StartCheckModifyDocAsync polls the file until it can be
 * locked on several checks in a row. It then compares the file's hash and last write time with the
 * values stored in joFileInfo. A real change is uploaded through ShowProcess; otherwise the modify
 * flag file is deleted and an unlock request is sent. updateTxtFile runs the same comparison
 * synchronously and hands unlocking to UnLockTxt. Callers set joFileInfo, filepath, UserData and
 * key before calling, and the async path drops key from the shared listener registries when its
 * monitoring block ends.
 */
#region namespace

using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Common.FileListenerManger;
using GalviRia.Common.ProcessManager;
using GalviRia.Module.filetrans.OnlineEditing;
using GalviRia.Module.JavaScriptBiningNet;
using GalviRia.Util;
using PririVio.Common;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace GalviRia.model.fileinfo
{
    /// <summary>
    /// One instance holds the state for one watched file; the empty constructor sets nothing, so
    /// the creator fills the public fields.
    /// </summary>
    public class FileListener
    {
        public FileListener()
        {
        }
        /// <summary>
        /// 是否正在编辑文件
        /// </summary>
        public bool hasmodify = false;
        /// <summary>
        /// When true, the no-change branch of StartCheckModifyDocAsync keeps the modify flag file
        /// instead of deleting it; the upload-success branch deletes the flag regardless of this
        /// value.
        /// </summary>
        public bool hasspcialmodifyFlag = false;

        /// <summary>
        /// 正常编辑文件
        /// </summary>
        public static Dictionary<string, bool> formStatus = new Dictionary<string, bool>();

        /// <summary>
        /// Read at the top of each outer poll, by the inner comparison loop and before upload, so
        /// setting it false from another thread ends monitoring; once comparison has started, a
        /// false value skips the upload and takes the no-change branch, which still deletes the
        /// flag and may unlock.
        /// </summary>
        public bool IsListener { get; set; } = true;
        /// <summary>
        /// Cloud metadata for the document. Most keys are read with GetValue(...).ToString() or the
        /// indexer, so they must be present; projectId, xbType and (on the no-change path) lockType
        /// are the ones checked for null first.
        /// </summary>
        public JObject joFileInfo;
        /// <summary>
        /// Local working copy that is polled for locks, hashed and measured; updateTxtFile also
        /// hashes this path and sends joFileInfo's filePath value only as the recorded path.
        /// </summary>
        public string filepath;
        /// <summary>
        /// updateTxtFile compares write times against this field, while StartCheckModifyDocAsync
        /// parses its own local value from localFirstModifyTime.
        /// </summary>
        public DateTime oldModifyTime;
        public PririVio.Model.UserDataInfo UserData;

        /// <summary>
        /// Passed unchanged into the upload model and the unlock request of
        /// StartCheckModifyDocAsync.
        /// </summary>
        public string editor = string.Empty;

        /// <summary>
        /// Identifies this listener in FileListenerManger and FilePreview.ModifyFileLifeDic; both
        /// entries are removed together when monitoring ends.
        /// </summary>
        public string key;


        public event EventHandler OnChanged;
        /// <summary>
        /// 异步编辑文件
        /// </summary>
        public static Dictionary<string, JObject> txtFileResult = new Dictionary<string, JObject>();
        /// <summary>
        /// Returns 1 after a successful upload, a cancelled upload, a no-change unlock or a stop
        /// through IsListener; 2 when an exception is caught inside the monitoring block; 4 when
        /// the server's result field reports the upload as failed.
        /// </summary>
        public async Task<int> StartCheckModifyDocAsync()
        {
            string proj_id = string.Empty;
            // projectId may be absent; it is used only for progress reports and the unlock
            // request, and stays empty otherwise.
            if (joFileInfo.GetValue("projectId") != null)
            {
                proj_id = joFileInfo.GetValue("projectId").ToString();
            }
            var id = joFileInfo.GetValue("id").ToString();
            var docId = joFileInfo.GetValue("docId").ToString();
            var modify_time = joFileInfo.GetValue("updateTime").ToString();
            // These reads come before the try block, so a missing key or an unparsable source,
            // date or number throws straight to the caller: no code 2 is returned and the finally
            // cleanup does not run.
            var source = int.Parse(joFileInfo["source"].ToString());
            var docname = joFileInfo.GetValue("docName").ToString();
            var oldhashcode = joFileInfo.GetValue("docHashcode").ToString();
            string sourceName = joFileInfo.GetValue("sourceName").ToString();
            string projectName = joFileInfo.GetValue("projectName").ToString();
            string paperFlag = joFileInfo.GetValue("paperFlag").ToString();
            FileInfo fileinfo = new FileInfo(filepath);
            string oldModifyTimeStr = joFileInfo.GetValue("localFirstModifyTime").ToString();
            // This local value hides the oldModifyTime field and is what the change check uses.
            DateTime oldModifyTime = DateTime.Parse(oldModifyTimeStr);
            string uniqueFolderName = string.Empty;
            FilePreview filePrieview = new FilePreview();
            // The flag file name is the per-user, per-document folder name plus
            // FilePreview.spcialmodifyFlag, stored under the buffer folder file\content\<modify
            // flag folder>.
            uniqueFolderName = filePrieview.GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, UserData.userId, UserData.orgId, UserData.projectId, docId);
            string OnlyKey = uniqueFolderName + FilePreview.spcialmodifyFlag;
            string OnlyKeyPath = Path.Combine(Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content + "\\" + ConstOperation.content_modifyFlagFold), OnlyKey);
            try
            {
                Logger.Default.Debug("  开始监控文件" + docname + "修改操作：" + filepath, LogCategory.JavaScriptExecuteError);
                int count = 0;

                // Each pass checks lockability. A locked file waits 2 seconds; a lockable file
                // must stay lockable for several passes before the content is compared.
                while (IsListener)
                {
                    Logger.Default.Info("  正在进行监控文件" + docname + "修改操作：" + IsListener, LogCategory.JavaScriptExecuteError);
                    Console.WriteLine(IsListener);
                    // The logs treat true as the editor having released the file and false as a
                    // local editor still holding it.
                    bool canLockFile = Doc.canLockLocalFile(filepath);
                    fileinfo.Refresh();
                    Logger.Default.Debug($" {docname} 最新更新时间{fileinfo.LastWriteTime:yyyy-MM-dd HH:mm:ss}", LogCategory.JavaScriptExecuteError);
                    // Debounce: lockable checks 1, 2 and 3 raise count to 3 with a 1-second wait
                    // each, and only the fourth consecutive lockable check falls through; a locked
                    // check in between resets count, so the run starts over.
                    if (canLockFile && count < 3)
                    {
                        count++;
                        Logger.Default.Debug("  编辑" + docname + "监控中，文件解除了锁定，解除次数：count=" + count + " FilePath=" + filepath, LogCategory.JavaScriptExecuteError);
                        await Task.Delay(1000);
                        continue;
                    }
                    // count is reset here and reused below as the attempt counter of the
                    // comparison loop.
                    count = 0;
                    //判断文件是否正在被编辑
                    if (canLockFile && IsListener)
                    {
                        DateTime newModifyTime = default(DateTime);
                        Logger.Default.Debug("  编辑" + docname + "行为结束", LogCategory.JavaScriptExecuteError);
                        //比较文件内容是否发生了变化
                        string hashcode = "";
                        bool HashCodeIsChange = false;
                        bool ModifyTimeIsChange = false;
                        count = 0;
                        // Retries the comparison up to three times, 300 ms apart, because a
                        // freshly saved file may not yet show its new content or time; it exits
                        // early as soon as both the hash and the write time show a change.
                        while (IsListener)
                        {
                            fileinfo.Refresh();
                            newModifyTime = fileinfo.LastWriteTime;
                            // Truncates the write time to whole seconds. For example, 10:00:05.700
                            // becomes 10:00:05, so a save within the same second as
                            // localFirstModifyTime does not count as later.
                            newModifyTime = DateTime.Parse(newModifyTime.ToString("yyyy-MM-dd HH:mm:ss"));
                            count++;
                            hashcode = HashFileUtil.HashFile(filepath, HashFileUtil.Md5Type);

                            HashCodeIsChange = !oldhashcode.Equals(hashcode);
                            // A change needs both a different MD5 hash and a strictly later time;
                            // a touched but identical file, or a same-content write, is treated as
                            // unchanged.
                            ModifyTimeIsChange = DateTime.Compare(newModifyTime, oldModifyTime) == 1;
                            if (!(HashCodeIsChange & ModifyTimeIsChange))
                            {
                                Logger.Default.Debug("  对比文件" + docname + "是否发成变换" + count, LogCategory.JavaScriptExecuteError);
                                if (count >= 3)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                            await Task.Delay(300);
                            continue;
                        }
                        Logger.Default.Debug("  记录原有文件" + docname + "oldHashCode =" + oldhashcode + "  新的文件" + docname + "newHashCode=" + hashcode, LogCategory.JavaScriptExecuteError);

                        // The single & binds tighter than &&, so this means (hash changed and time
                        // changed) and still listening.
                        if (HashCodeIsChange & ModifyTimeIsChange && IsListener)
                        {
                            FileInfo fi = new FileInfo(filepath);
                            string size = fi.Length.ToString();
                            modify_time = newModifyTime.ToString("yyyy/MM/dd HH:mm:ss");
                            Dictionary<string, string> datas = new Dictionary<string, string>();
                            // The field set below is the metadata sent with the new version; the
                            // description marks it as a version produced by editing.
                            datas.Add("auditProjectId", "");
                            datas.Add("createBy", UserData.userId);
                            datas.Add("docDescript", "修改生成新版本");
                            datas.Add("docSize", size);
                            datas.Add("docName", joFileInfo["docName"].ToString());
                            datas.Add("docSource", joFileInfo["docSource"].ToString());

                            datas.Add("projId", UserData.projectId);
                            datas.Add("docId", joFileInfo["docId"].ToString());
                            datas.Add("updateBy", UserData.userId);
                            datas.Add("docHashcode", hashcode);
                            datas.Add("parentId", joFileInfo["parentId"].ToString());
                            datas.Add("source", joFileInfo["source"].ToString());
                            datas.Add("id", joFileInfo["id"].ToString());
                            datas.Add("sourceName", sourceName);
                            datas.Add("projectName", projectName);
                            datas.Add("paperFlag", paperFlag);
                            //other  start
                            datas.Add("type", joFileInfo["type"].ToString());
                            datas.Add("lockType", joFileInfo["lockType"].ToString());
                            datas.Add("logType", "1");
                            //不是虚拟目录  id  为主键  否则 没有主键预留字段
                            datas.Add("xbType", (joFileInfo.GetValue("xbType") == null) ? "0" : joFileInfo["xbType"].ToString());
                            //other   end
                            ShowProcessModel model = new ShowProcessModel();
                            // In this model path carries the new hash and filePath the local file;
                            // OperateType selects upload.
                            model = new ShowProcessModel
                            {
                                editor = editor,
                                source = source.ToString(),
                                orgid = UserData.orgId,
                                proj_id = UserData.projectId,
                                file_id = id,
                                path = hashcode,
                                filePath = filepath,
                                UpdateInfo = datas,
                                OperateType = OperateType.Upload
                            };

                            ShowProcess sp = new ShowProcess(model);
                            sp.UserData = UserData;
                            ProgressAsyncToJs progressAsyncToJs = new ProgressAsyncToJs(DateTime.Now);
                            // Forwards each progress report to the page as type 4, open type 3,
                            // tagged with the org, project and cloud file id; after a cancel,
                            // every report is marked completed so the page closes its progress
                            // display.
                            sp.onReportInfo += delegate (ShowProcessResult r)
                            {
                                if (sp.IsCancel)
                                {
                                    r.IsCompleted = true;
                                }

                                ProgressAsyncToJsModel d = new ProgressAsyncToJsModel();
                                d.orgId = UserData.orgId;
                                d.projectId = proj_id;
                                d.cloud_file_id = id;
                                d.Message = r.Message;
                                d.Progress = r.Progress;
                                d.IsCompleted = r.IsCompleted;
                                d.ProgressType = 4;
                                d.DateTimeNow = DateTime.Now;
                                d.IsNetError = r.IsNetError;
                                d.OpenType = 3;

                                progressAsyncToJs.ProgressAsyncSend(d);
                            };

                            sp.Start();
                            // The result is read as soon as Start returns; a cancel returns 1 and
                            // skips both the flag deletion and the server result.
                            if (sp.IsCancel)
                            {
                                return 1;
                            }
                            string json = sp.Result.Return;

                            // Success is decided only by the result field of the returned JSON.
                            var status = ToolUtils.getJson(json, "result");
                            if (Convert.ToBoolean(status))
                            {

                                try
                                {
                                    // The flag file is removed only after a confirmed upload; a
                                    // failed delete is logged and the method still returns 1.
                                    File.Delete(OnlyKeyPath);
                                    Logger.Default.Debug("  文件上传成功。则将标识删除" + OnlyKeyPath);
                                    // The same removal also runs in finally; the ContainsKey guard
                                    // makes the repeat harmless.
                                    if (FilePreview.ModifyFileLifeDic.ContainsKey(key))
                                    {
                                        FileListenerManger.Instance.Remove(key);
                                        object outobj = null;
                                        FilePreview.ModifyFileLifeDic.TryRemove(key, out outobj);
                                    }

                                }
                                catch (Exception ex)
                                {
                                    Logger.Default.Error("  删除本地文件" + docname + "编辑锁失败：HashCodeIsChange" + HashCodeIsChange, ex);
                                }
                                return 1;
                            }
                            else
                            {

                                if (FilePreview.ModifyFileLifeDic.ContainsKey(key))
                                {
                                    FileListenerManger.Instance.Remove(key);
                                    object outobj = null;
                                    FilePreview.ModifyFileLifeDic.TryRemove(key, out outobj);
                                }
                                Logger.Default.Info("  文件" + docname + "上传失败 ： key" + key);
                                // A failed upload keeps the flag file and returns 4.
                                return 4;
                            }
                        }
                        else
                        {
                            try
                            {
                                // With no change, the flag file is dropped unless
                                // hasspcialmodifyFlag asks to keep it.
                                if (!hasspcialmodifyFlag)
                                {
                                    Alphaleonis.Win32.Filesystem.File.Delete(OnlyKeyPath);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Default.Error("删除本地" + docname + " rdflag失败 HashCodeIsChange" + HashCodeIsChange, ex);
                            }
                            //解锁云文件
                            try
                            {
                                // Only lockType "0" sends an unlock. Source 0 sends just the
                                // docId; sources 1 and 2 also send the project and record id to
                                // their own endpoints. Any other source leaves url empty.
                                if (joFileInfo.GetValue("lockType") != null && joFileInfo.GetValue("lockType").ToString() == "0")
                                {
                                    SetDocUnLockRequestDataArgs requestData = new SetDocUnLockRequestDataArgs();
                                    requestData.logType = 6;
                                    string url = string.Empty;
                                    if (joFileInfo["source"].ToString().Equals("0"))
                                    {
                                        requestData.FileId = joFileInfo["docId"].ToString();
                                        url = ConstOperation.DOC_URL + ConstOperation.Setun_Lock_File;
                                    }
                                    if (joFileInfo["source"].ToString().Equals("1"))
                                    {
                                        requestData.FileId = docId;
                                        requestData.projid = proj_id;
                                        requestData.id = id;
                                        url = ConstOperation.DOC_URL + ConstOperation.SetunDoc_Lock_File;
                                    }
                                    if (joFileInfo["source"].ToString().Equals("2"))
                                    {
                                        requestData.FileId = docId;
                                        requestData.projid = proj_id;
                                        requestData.id = id;
                                        url = ConstOperation.DOC_URL + ConstOperation.SetCrm_UnLock_File;
                                    }
                                    SetDocUnLockRequestArgs requestArgs = new SetDocUnLockRequestArgs()
                                    {
                                        Token = ConstOperation.ParaTokenValue,
                                        LoginType = ConstOperation.loginType,
                                        UserId = UserData.userId,
                                        ProjectId = UserData.projectId,
                                        SourceName = sourceName,
                                        ProjectName = projectName,
                                        PaperFlag = paperFlag,
                                        userdata = UserData,
                                        editor = editor,
                                        Data = requestData
                                    };

                                    Request req = new Request();
                                    string html = req.submitRequest(url, requestArgs);
                                    FrmMain main = FrmMain.GetInstance();
                                    // After the unlock request, the main form gets the parent id,
                                    // source and project so it can update the locking display.
                                    main.toUpLockingFile(joFileInfo["parentId"].ToString(), source, UserData.projectId);
                                    // Leaves the outer loop; control then reaches the final return
                                    // 1 after the finally block.
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Default.Error("文件" + docname + "解锁失败", ex);
                            }
                            // Reached when lockType is not "0" or the unlock threw; the failure is
                            // only logged.
                            return 1;
                        }
                    }
                    else
                    {

                        // The file is still held by an editor, so polling slows to 2 seconds.
                        await Task.Delay(2000);
                        Logger.Default.Info("文件" + docname + "正在被本地编辑软件锁定 FilePath=" + filepath, LogCategory.JavaScriptExecuteError);
                        continue;
                    }
                }

                Console.WriteLine(IsListener);
                Logger.Default.Debug(docname + "编辑文件结束" + IsListener, LogCategory.JavaScriptExecuteError);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(docname + "文件编辑监控行为发生错误", ex);
                return 2;
            }
            finally
            {
                // Runs on every return inside the try, including 2 from the catch, so key is
                // removed from both registries however monitoring ends.
                if (FilePreview.ModifyFileLifeDic.ContainsKey(key))
                {
                    FileListenerManger.Instance.Remove(key);
                    object outobj = null;
                    FilePreview.ModifyFileLifeDic.TryRemove(key, out outobj);
                }
            }
            return 1;
        }

        /// <summary>
        /// This runs synchronously and blocks the calling thread during hashing, retries and
        /// upload. IsSuccessFul is set to false when the server refuses the new version, and
        /// otherwise to true whenever no exception occurs, including when nothing changed. The
        /// returned isOk field stays false on every path.
        /// </summary>
        public JObject updateTxtFile(string opera_type, ref bool IsSuccessFul)
        {
            var id = joFileInfo.GetValue("id").ToString();
            var projectId = joFileInfo.GetValue("projectId").ToString();
            var docId = joFileInfo.GetValue("docId").ToString();
            // An absent hashcode becomes empty, so any computed hash counts as changed and only
            // the write time decides.
            var oldhashcode = (joFileInfo.GetValue("hashcode") == null) ? "" : joFileInfo.GetValue("hashcode").ToString();
            var oldModifyTimeStr = joFileInfo.GetValue("localFirstModifyTime").ToString();
            var filePath = joFileInfo.GetValue("filePath").ToString();
            var type = joFileInfo.GetValue("type").ToString();
            var source = joFileInfo.GetValue("source").ToString();
            var parentId = joFileInfo.GetValue("parentId").ToString();
            string docname = joFileInfo.GetValue("docName").ToString();
            string ProjectName = joFileInfo.GetValue("projectName").ToString();
            string sourceName = joFileInfo.GetValue("sourceName").ToString();
            FileInfo fileinfo = new FileInfo(filepath);
            DateTime newModifyTime = fileinfo.CreationTime;
            JObject result = new JObject();
            result.Add("isOk", false);
            string hashcode = "";
            bool HashCodeIsChange = false;
            bool ModifyTimeIsChange = false;
            int count = 0;
            // Loops until both checks show a change, or at most four times 10 ms apart: count 1 to
            // 3 keeps looping, and count 4 breaks because 4 > 3.
            while (true)
            {
                count++;
                fileinfo = new FileInfo(filepath);
                newModifyTime = fileinfo.LastWriteTime;
                hashcode = HashFileUtil.HashFile(filepath, HashFileUtil.HashType);

                HashCodeIsChange = !oldhashcode.Equals(hashcode);
                // This compares against the oldModifyTime field at full precision, with no
                // truncation to seconds.
                ModifyTimeIsChange = DateTime.Compare(newModifyTime, oldModifyTime) == 1;
                if (!(HashCodeIsChange & ModifyTimeIsChange))
                {
                    if (count > 3)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }

                System.Threading.Thread.Sleep(10);
            }

            Logger.Default.Info("[File is no locked] HashCodeIsChange = " + HashCodeIsChange + " ModifyTimeIsChange = " + ModifyTimeIsChange);
            FileInfo fi = new FileInfo(filepath);
            string size = fi.Length.ToString();
            var modify_time = newModifyTime.ToString("yyyy/MM/dd HH:mm:ss");
            Dictionary<string, string> dic_UpdateInfo = new Dictionary<string, string>();
            // The modifying user comes from the main form's logged-in user, not from UserData.
            dic_UpdateInfo.Add("modify_user", FrmMain.Instance.Value.main_userId);
            dic_UpdateInfo.Add("modify_time", modify_time);
            dic_UpdateInfo.Add("id", id);
            dic_UpdateInfo.Add("projectId", projectId);
            dic_UpdateInfo.Add("docId", docId);
            dic_UpdateInfo.Add("rev", "");
            dic_UpdateInfo.Add("path", filePath);
            dic_UpdateInfo.Add("size", size);
            dic_UpdateInfo.Add("type", type);
            dic_UpdateInfo.Add("hashcode", hashcode);
            dic_UpdateInfo.Add("descript", "修改生成新版本");
            dic_UpdateInfo.Add("source", source);
            dic_UpdateInfo.Add("parentId", parentId);
            dic_UpdateInfo.Add("logType", "1");
            dic_UpdateInfo.Add("docName", docname);
            dic_UpdateInfo.Add("projectName", ProjectName);
            dic_UpdateInfo.Add("sourceName", sourceName);
            dic_UpdateInfo.Add("lockType", joFileInfo["lockType"].ToString());
            if (HashCodeIsChange & ModifyTimeIsChange)
            {
                //模拟进度条 start
                ShowProcessModel model = new ShowProcessModel
                {
                    source = source,
                    orgid = UserData.orgId,
                    pi_id = id,
                    proj_id = projectId,
                    file_id = docId,
                    path = filePath,
                    filePath = filepath,
                    UpdateInfo = dic_UpdateInfo,
                    OperateType = OperateType.Upload
                };
                // A save uploads without the lock flag that the other operation types use.
                if (opera_type.Equals("save"))
                {
                    model.IsLockUpload = false;
                }
                ShowProcess sp = new ShowProcess(model);
                sp.UserData = UserData;
                // An empty handler, so nothing is reported to the page during a text upload.
                sp.onReportInfo += delegate (ShowProcessResult r)
                {
                };

                sp.Start();
                // On cancel IsSuccessFul is not assigned, so the caller keeps whatever value it
                // passed in.
                if (sp.IsCancel)
                {
                    result.Add("iscancel", "cancel");
                    result.Add("hashcode", "");
                    return result;
                }
                string json = sp.Result.Return;

                var status = ToolUtils.getJson(json, "result");
                if (Convert.ToBoolean(status))
                {
                    IsSuccessFul = true;
                    return result;
                }
                IsSuccessFul = false;
                return result;
            }
            else
            {
                // Only non-save operations release the cloud lock when nothing changed; a save
                // keeps the document locked.
                if (!opera_type.Equals("save"))
                {
                    UnLockTxt(dic_UpdateInfo, Convert.ToInt32(source));
                }
            }

            IsSuccessFul = true;
            return result;
        }
        /// <summary>
        /// 解锁文件
        /// </summary>
        /// <param name="dic_UpdateInfo"></param>
        /// <param name="source"></param>
        public void UnLockTxt(Dictionary<string, string> dic_UpdateInfo, int source)
        {
            // Unlocking happens only for lockType "0". Sources 0, 1 and 2 choose an endpoint
            // here, and any other source leaves url empty.
            if (dic_UpdateInfo["lockType"].Equals("0"))
            {
                // PaperFlag is derived from the source instead of being read from joFileInfo, and
                // is sent as bool text: source 1 gives "True", any other source "False".
                bool paperFlag = 1 == source;
                Request req = new Request();

                SetDocUnLockRequestDataArgs requestData = new SetDocUnLockRequestDataArgs();
                string url = string.Empty;
                if (source.Equals(0))
                {
                    requestData.FileId = dic_UpdateInfo["docId"];
                    url = ConstOperation.DOC_URL + ConstOperation.Setun_Lock_File;
                }
                if (source.Equals(1))
                {
                    requestData.FileId = dic_UpdateInfo["docId"];
                    requestData.projid = dic_UpdateInfo["projectId"];
                    requestData.id = dic_UpdateInfo["id"].ToString();
                    url = ConstOperation.DOC_URL + ConstOperation.SetunDoc_Lock_File;
                }
                if (source.Equals(2))
                {
                    requestData.FileId = dic_UpdateInfo["docId"];
                    requestData.projid = dic_UpdateInfo["projectId"];
                    requestData.id = dic_UpdateInfo["id"].ToString();
                    url = ConstOperation.DOC_URL + ConstOperation.SetCrm_UnLock_File;
                }

                // Unlike the async path, this request uses the fixed login type "pc" and sends no
                // editor or user data object.
                SetDocUnLockRequestArgs requestArgs = new SetDocUnLockRequestArgs
                {
                    UserId = UserData.userId,
                    LoginType = "pc",
                    PaperFlag = paperFlag.ToString(),
                    ProjectId = UserData.projectId,
                    ProjectName = dic_UpdateInfo["projectName"],
                    SourceName = dic_UpdateInfo["sourceName"],
                    Token = ConstOperation.ParaTokenValue,
                    Data = requestData
                };

                string html = req.submitRequest(url, requestArgs);
            }
        }
    }
}
