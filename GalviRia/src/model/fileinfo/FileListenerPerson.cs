/*
 * Watches a file that is open in a local program and, once the file is released, checks whether it
 * changed and sends a new version. StartCheckModifyDoc reads its metadata from joFileInfo and
 * polls the file's lock state while IsListener is true. After a release that holds steady, it
 * compares the MD5 hash with docHashcode and the write time with the time taken at start. If both
 * changed, it runs a ShowProcess of type Upload, sends progress through FrmMain's browser bridge,
 * and deletes the modify-flag file when the reply reports success. Setting IsListener to false
 * from another thread ends the polling loop.
 */
using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Module.JavaScriptBiningNet;
using GalviRia.Util;
using PririVio.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalviRia.model.fileinfo
{
    /// <summary>
    /// 文件监听人
    ///     多个人监听一个文件，
    /// </summary>
    public class FileListenerPerson
    {
        /// <summary>
        /// 文件信息
        /// </summary>
        public JObject joFileInfo;
        /// <summary>
        /// 文件路径
        /// </summary>
        public string filepath;
        /// <summary>
        /// 旧修改时间
        /// </summary>
        public DateTime oldModifyTime;
        /// <summary>
        /// 用户信息
        /// </summary>
        public UserDataInfo UserData;
        /// <summary>
        /// 健
        /// </summary>
        public string key;


        public bool hasmodify = false;
        public bool hasspcialmodifyFlag = false;
        /// <summary>
        /// 是否监听中;
        /// 文件释放锁及文件关闭情况下 = false
        /// </summary>
        public bool IsListener = true;

        /// <summary>
        /// 开始检查修改文档
        /// </summary>
        public async Task StartCheckModifyDoc()
        {
            var userId = UserData.userId;
            // Every key read here must exist; a missing key makes GetValue return null and
            // ToString throw before the try block, so the error ends the returned Task instead of
            // being logged.
            var proj_id = joFileInfo.GetValue("projectId").ToString();//从workSpace加载时不会带上projId,所以从初始化的时候传进来
            var id = joFileInfo.GetValue("id").ToString();
            string modify_time = ((JToken)joFileInfo.GetValue("updateTime")).ToString();
            var doc_type = joFileInfo.GetValue("docType").ToString();
            var oldhashcode = joFileInfo.GetValue("docHashcode").ToString();
            var source = joFileInfo.GetValue("source").ToString();
            var sourceName = joFileInfo.GetValue("sourceName").ToString();
            var projectName = joFileInfo.GetValue("projectName").ToString();
            var paperFlag = joFileInfo.GetValue("paperFlag").ToString();

            FileSystemInfo fileinfo = new FileInfo(filepath);
            fileinfo.Refresh();
            // This local shadows the oldModifyTime field, so the baseline is the file's write time
            // on disk when the method starts, not the field's value.
            DateTime oldModifyTime = fileinfo.LastWriteTime;
            JObject jos = new JObject();
            jos.Add("isOk", false);
            var uniqueFolderName = String.Empty;
            FilePreview filePrieview = new FilePreview();
            // The flag file name is built from the login crmId and the user, org, project and file
            // ids plus FilePreview.spcialmodifyFlag, and it lives in the buffer's modify-flag
            // folder.
            uniqueFolderName = filePrieview.GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, UserData.userId, UserData.orgId, proj_id, id);
            string OnlyKey = uniqueFolderName + FilePreview.spcialmodifyFlag;

            var OnlyKeyPath = Alphaleonis.Win32.Filesystem.Path.Combine(Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content + "\\" + ConstOperation.content_modifyFlagFold), OnlyKey);
            try
            {
                var fileextension = "." + Doc.getDocType(filepath);
                var isOfficeFile = ToolUtils.isOfficeFile(fileextension);
                int count = 0;
                while (IsListener)
                {
                    // A file that can be locked is taken as released by its editor.
                    var canLockFile = Doc.canLockLocalFile(filepath);


                    var ownerLock = canLockFile;
                    // The first three lockable polls only increase count and wait one second. So
                    // if polls 1, 2 and 3 find the file lockable, count reaches 3, and only the
                    // fourth lockable poll in a row goes on to processing. Any locked poll resets
                    // count to 0.
                    if (ownerLock && count<3)
                    {
                        count++;
                        PririVio.SeqNlog.Logger.Default.Info("[FilePerson StartCheckModifyDoc FileIsNoLock] 文件未锁定 count=" +count+ " FilePath=" + filepath);
                        await Task.Delay(1000);
                        continue;
                    }
                    else
                    {
                        count = 0;
                    }
                    if (ownerLock)
                    {
                        PririVio.SeqNlog.Logger.Default.Info("[FilePerson StartCheckModifyDoc FileIsNoLock] 文件未锁定");
                        var hashcode = "";
                        var HashCodeIsChange = false;
                        var ModifyTimeIsChange = false;
                        count = 0;
                        DateTime newModifyTime;
                        // Retries up to three times, two seconds apart. It stops early only when
                        // both the hash and the write time differ; for example, with no change it
                        // ends after count 3, with both flags false.
                        while (true)
                        {
                            fileinfo.Refresh();
                            newModifyTime = fileinfo.LastWriteTime;
                            count++;
                            hashcode = GalviRia.Util.HashFileUtil.HashFile(filepath, GalviRia.Util.HashFileUtil.Md5Type);
                            // The hash is compared with the stored docHashcode as a plain
                            // case-sensitive string.
                            HashCodeIsChange = oldhashcode.Equals(hashcode) ? false : true;
                            // Only a write time strictly later than the baseline counts as a
                            // change; an equal time does not.
                            ModifyTimeIsChange = DateTime.Compare(newModifyTime, oldModifyTime) == 1 ? true : false;

                            if (HashCodeIsChange && ModifyTimeIsChange || count >= 3)
                            {
                                break;
                            }
                            await Task.Delay(2000);
                        }
                        PririVio.SeqNlog.Logger.Default.Info("[FilePerson StartCheckModifyDoc FileIsNoLock] oldHashCode =" + oldhashcode + " newHashCode=" + hashcode);
                        
                        // Both conditions are required, so a hash change with an unchanged write
                        // time takes the else branch and deletes the flag file without sending
                        // anything.
                        if (HashCodeIsChange && ModifyTimeIsChange)
                        {
                            var fi = new FileInfo(filepath);
                            string size = fi.Length.ToString();
                            modify_time = newModifyTime.ToString("yyyy/MM/dd HH:mm:ss");
                            Dictionary<string, string> datas = new Dictionary<string, string>();
                            datas.Add("auditProjectId", "");
                            datas.Add("createBy", userId);
                            datas.Add("docDescript", "修改生成新版本");
                            datas.Add("docSize", size);
                            datas.Add("docName", ((JToken)joFileInfo["docName"]).ToString());
                            datas.Add("docSource", ((JToken)joFileInfo["docSource"]).ToString());
                            datas.Add("projId", UserData.projectId);
                            datas.Add("docId", ((JToken)joFileInfo["docId"]).ToString());
                            datas.Add("updateBy", userId);
                            datas.Add("docHashcode", hashcode);
                            datas.Add("parentId", ((JToken)joFileInfo["parentId"]).ToString());
                            // source is taken from docSource, not from the source key read
                            // earlier, and projId comes from UserData rather than from the file's
                            // projectId.
                            datas.Add("source", ((JToken)joFileInfo["docSource"]).ToString());
                            datas.Add("id", ((JToken)joFileInfo["id"]).ToString());
                            datas.Add("sourceName", sourceName);
                            datas.Add("projectName", projectName);
                            datas.Add("paperFlag", paperFlag);
                            // With no type, the text after the last dot of docName is used:
                            // "report.final.docx" gives LastIndexOf 12, start 13 and length
                            // 17-12-1=4, so "docx". A name with no dot gives start 0 and the full
                            // length, so the whole name.
                            if (((JToken)joFileInfo["type"]).ToString() == string.Empty)
                            {
                                var extension = ((JToken)joFileInfo["docName"]).ToString();
                                extension = extension.Substring(extension.LastIndexOf(".") + 1, extension.Length - extension.LastIndexOf(".") - 1);
                                datas.Add("type", extension);
                            }
                            else
                            {
                                datas.Add("type", ((JToken)joFileInfo["type"]).ToString());
                            }

                            datas.Add("logType", "1");


                            // The model's path carries the new hash, and UpdateInfo carries the
                            // metadata dictionary built above.
                            Common.ProcessManager.ShowProcessModel model = new Common.ProcessManager.ShowProcessModel()
                            {
                                source = source,
                                orgid = UserData.orgId,
                                proj_id = UserData.projectId,
                                file_id = id,
                                path = hashcode,
                                filePath = filepath,
                                UpdateInfo = datas,
                                OperateType = Common.ProcessManager.OperateType.Upload,
                            };
                            Common.ProcessManager.ShowProcess sp = new Common.ProcessManager.ShowProcess(model);
                            sp.UserData = UserData;
                            // Each progress report is copied into a ProgressAsyncToJsModel with
                            // fixed ProgressType 4 and OpenType 2, serialized, and sent to the
                            // event "PC.CsToJS_DownloadShowProgress".
                            sp.onReportInfo += new Common.ProcessManager.ReportInfo(r =>
                            {
                                ProgressAsyncToJsModel pam = new ProgressAsyncToJsModel();
                                pam.orgId = UserData.orgId;
                                pam.projectId = proj_id;
                                pam.cloud_file_id = id;
                                pam.Message = r.Message;
                                pam.Progress = r.Progress;
                                pam.IsCompleted = r.IsCompleted;
                                pam.ProgressType = 4;
                                pam.DateTimeNow = DateTime.Now;
                                pam.IsNetError = r.IsNetError;
                                pam.OpenType = 2;
                                FrmMain.GetInstance().cw.addCSharpToJsEventHandler("PC.CsToJS_DownloadShowProgress", JsonConvert.SerializeObject(pam));
                            });
                            sp.Start();
                            // A cancelled process leaves the outer loop at once, so the flag file
                            // is kept.
                            if (sp.IsCancel)
                            {
                                break;
                            }
                            string json = sp.Result.Return;
                            // Convert.ToBoolean returns false for null and throws FormatException
                            // for other non-boolean text, which the outer catch logs.
                            string status = ToolUtils.getJson(json, "result");

                             
                            // The flag file is deleted only when the reply reports success; on
                            // false it stays in place.
                            if (Convert.ToBoolean(status))
                            {
                                try
                                {
                                    File.Delete(OnlyKeyPath);
                                }
                                catch (Exception ec)
                                {
                                    PririVio.SeqNlog.Logger.Default.Error("[FilePerson StartCheckModifyDoc 删除本地编辑锁失败]：HashCodeIsChange" + HashCodeIsChange, ec);
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                File.Delete(OnlyKeyPath);
                            }
                            catch (Exception ec)
                            {
                                PririVio.SeqNlog.Logger.Default.Error("[FilePerson StartCheckModifyDoc 删除本地编辑锁失败]：HashCodeIsChange" + HashCodeIsChange, ec);
                            }
                        }
                        // Exits after one release has been handled, so each call deals with one
                        // edit session at most.
                        break;

                    }
                    else
                    {
                        try
                        {
                            // While another program holds the file, the loop waits two seconds,
                            // logs at error level, and polls again for as long as IsListener is
                            // true.
                            await Task.Delay(2000);
                            PririVio.SeqNlog.Logger.Default.Error("[FilePerson StartCheckModifyDoc FileIsLock] 文件正在被本地编辑软件锁定 FilePath=" + filepath);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the loop are only logged, never rethrown, so the returned Task
                // completes normally after a failure inside the try.
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }



        }
    }
}
