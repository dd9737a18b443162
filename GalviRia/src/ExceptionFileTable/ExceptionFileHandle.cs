/*
 * Records files whose editing ended through a manual unlock in a local FileExceptionMsg table, and
 * lets the user list, count, soft-delete and back up those records. ActiveUnlocking runs only when
 * the file still exists on the server, is not locked by the current user, and has a registered
 * listener. It then stops that listener, fetches the organisation and project names, reads the
 * edited copy's path from a flag file, inserts a row, and deletes the flag file.
 * LoadFileExpationTable and FileCountNum read rows that are not soft-deleted; FileCountNum also
 * skips rows already backed up. DeleteFileMessage and BackupExpationFile update rows and each send
 * an operation log through the shared logServerModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;



using System.Threading;

using System.Web;


using System.Security.Cryptography;


using GalviRia.Util;
using static GalviRia.Module.filetrans.OrgModel;
using GalviRia.Common.FileListenerManger;
using GalviRia.Module.filetrans;
using System.Collections;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.LogServerArgs;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PririVio.Model;
using GalviRia.model.fileinfo;
using GalviRia.Module.filetrans.ActiveUnlock;
using GalviRia.UC;
using PririVio.Dapper;
using PririVio.SeqNlog;
using System.Windows;

namespace GalviRia.ExceptionFileTable
{
    public class ExceptionFileHandle
    {
        /// <summary>
        /// Shared by every log request of this instance: the constructor fills token, loginType and
        /// userId once, and each log call overwrites projectId and data just before sending.
        /// </summary>
        LogServerModel logServerModel = new LogServerModel();
        public ExceptionFileHandle()
        {
            // If reading any of the session values throws, the exception is swallowed and the
            // remaining fields keep their default values.
            try
            {
                logServerModel.token = GalviRia.Common.ConstOperation.ParaTokenValue;
                logServerModel.loginType = GalviRia.Common.ConstOperation.loginType;
                logServerModel.userId = Global.loginout.data.userinfo.id;

            }
            catch { }
        }

        /// <summary>
        /// Parses the file JSON and, under the conditions checked below, writes one
        /// FileExceptionMsg row. Any exception from parsing, the two server requests, the flag file
        /// or the insert is logged by the outer catch, and no row is written or the run stops where
        /// it failed.
        /// </summary>
        public void ActiveUnlocking(string FileJson)
        {
            try
            {
                JObject Json_ExceptionFile = ToolUtils.getJsonObj(FileJson);
                string source = Json_ExceptionFile["source"].ToString();
                string orgId = Json_ExceptionFile["userdata"]["orgId"].ToString();
                string projectId = string.Empty;
                // The top-level projectId takes precedence; the one inside userdata is used only
                // when the top-level key is absent.
                if (Json_ExceptionFile["projectId"] == null)
                {
                    projectId = Json_ExceptionFile["userdata"]["projectId"].ToString();
                }
                else
                {
                    projectId = Json_ExceptionFile["projectId"].ToString();
                }

                string fileId = Json_ExceptionFile["id"].ToString();
                string docId = Json_ExceptionFile["docId"].ToString();
                // Listener key in the form orgId-projectId-fileId-docId, e.g. orgId 5, projectId
                // 12, id 300, docId 7 gives "5-12-300-7".
                string file_id = string.Format("{0}-{1}-{2}-{3}", orgId, projectId, fileId, docId);
                string UserJson = Json_ExceptionFile["userdata"].ToString();
                UserDataInfo userData = JsonConvert.DeserializeObject<UserDataInfo>(UserJson);
                FileInfoCheck fileInfoCheck = new FileInfoCheck(fileId, Convert.ToInt32(source), userData);


                // A file missing on the server gets an alert on the current form and nothing is
                // recorded.
                if (!fileInfoCheck.isExistInfo)
                {
                    ExAlert.GetInstance().ShowAlert("您操作的文件不存在!", Global.GetCurrentForm(orgId, projectId));
                    return;
                }
                bool Lock = fileInfoCheck.isLockBySelf(userData.userId);
                // When the current user still holds the lock, nothing is recorded.
                if (!Lock)
                {
                    // Without a listener registered under the key, the method ends silently.
                    FileListener fl = FileListenerManger.Instance.Find(file_id);
                    if (fl != null)
                    {
                        // The listener is switched off before the server lookups, so it stays off
                        // even if a later step throws.
                        fl.IsListener = false;
                        ActiveUnlockData ExceptionMessage = new ActiveUnlockData();
                        ExceptionMessage.fileName = Json_ExceptionFile["docName"].ToString();
                        ExceptionMessage.fileVersion = Json_ExceptionFile["docVersionNumber"].ToString();
                        // Stored as the integer value of UploadFail.Manualunlocking; the insert
                        // below writes it as text.
                        ExceptionMessage.uploadFail = Convert.ToInt32(UploadFail.Manualunlocking);
                        ExceptionMessage.dateTimes = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        Request request = new Request();
                        GetOrgMassageDatas getOrgJson = new GetOrgMassageDatas();
                        Data getUser = new Data();
                        getUser.id = Convert.ToInt32(orgId);
                        getOrgJson.data = getUser;
                        getOrgJson.loginType = "pc";
                        getOrgJson.projectId = projectId;
                        string url = GalviRia.Common.ConstOperation.DOC_URL + GalviRia.Common.ConstOperation.getOrgParticularInfo;
                        // First request: getUser.id carries the organisation id and no userdata is
                        // set, and the reply's data.orgName becomes orgName.
                        string getOrgMassagejson = request.submitRequest(url, getOrgJson, null, null, 60000, false);
                        JObject getOrgNameJson = GalviRia.Util.ToolUtils.getJsonObj(getOrgMassagejson);
                        ExceptionMessage.orgName = getOrgNameJson["data"]["orgName"].ToString();
                        // The same request objects are reused for the project lookup: id is
                        // replaced by the project id and userdata is added, so this second request
                        // carries both.
                        getUser.id = Convert.ToInt32(projectId);
                        getOrgJson.data = getUser;
                        getOrgJson.userdata = userData;
                        url = GalviRia.Common.ConstOperation.DOC_URL + GalviRia.Common.ConstOperation.getProjectById;
                        getOrgMassagejson = request.submitRequest(url, getOrgJson, null, null, 60000, false);
                        getOrgNameJson = GalviRia.Util.ToolUtils.getJsonObj(getOrgMassagejson);
                        ExceptionMessage.projectName = getOrgNameJson["data"]["name"].ToString();



                        // Serialised into the Json column; DeleteFileMessage later reads
                        // projectId, fileId and source from it, and BackupExpationFile
                        // deserialises it back to FixedPosition.
                        FixedPosition fixedPosition = new FixedPosition();
                        fixedPosition.fileId = fileId;
                        fixedPosition.projectId = projectId;
                        fixedPosition.source = source;
                        // ChatOrMsg is set only when the input JSON contains it.
                        if (Json_ExceptionFile["ChatOrMsg"] != null)
                        {
                            fixedPosition.ChatOrMsg = Convert.ToInt32(Json_ExceptionFile["ChatOrMsg"]);
                        }
                        fixedPosition.orgId = orgId;
                        fixedPosition.userId = userData.userId;
                        fixedPosition.docId = docId;
                        // The flag is read where the edit wrote it (crmId-userId-orgId-projectId-docId).
                        string cmodpath = new LocalOnlineEditing().RdflagPath(Global.loginout.data.userinfo.crmId, userData.userId, orgId, projectId, docId);
                        // If the flag file is missing, ReadAllText throws and the outer catch ends
                        // the method before any row is inserted.
                        string readText = File.ReadAllText(cmodpath, Encoding.UTF8);
                        JObject json = ToolUtils.getJsonObj(readText);
                        // This path is stored in the Path column and is the source file
                        // BackupExpationFile copies.
                        string filepath = json["filepath"].ToString();
                        StringBuilder sb = new StringBuilder();
                        // New rows start with IsDel 0 and IsTwinkle 0, so they are listed by
                        // LoadFileExpationTable and counted by FileCountNum.
                        sb.Append(" insert into FileExceptionMsg(FileName,    OrgName,   ProjectName,   UploadFail,   FileVersion,   Json,   DateTimes, Path,  IsDel, IsTwinkle)");
                        sb.Append(" values(@FileName, @OrgName, @ProjectName, @UploadFail, @FileVersion, @Json, @DateTimes, @Path, 0, 0)");
                        int count = SqlMapper.Execute(FrmMain.GetInstance().FileExceptionDB.DbConnecttion, sb.ToString(), new
                        {
                            FileName = ExceptionMessage.fileName,
                            OrgName = ExceptionMessage.orgName,
                            ProjectName = ExceptionMessage.projectName,
                            UploadFail = ExceptionMessage.uploadFail.ToString(),
                            FileVersion = ExceptionMessage.fileVersion,
                            Json = JsonConvert.SerializeObject(fixedPosition),
                            DateTimes = ExceptionMessage.dateTimes,
                            Path = filepath
                        });
                        // The flag file is removed only after the insert; a delete failure is
                        // logged here so it does not reach the outer catch.
                        try
                        {
                            if (File.Exists(cmodpath))
                            {
                                File.Delete(cmodpath);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Default.Error(e.Message, e);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                Logger.Default.Error(e.Message, e);
            }
        }
        /// <summary>
        /// Returns every row with IsDel = 0, or null if the query throws.
        /// </summary>
        public List<ActiveUnlockData> LoadFileExpationTable()
        {
            try
            {
                string sql = "select * from FileExceptionMsg where IsDel =0";
                IEnumerable<ActiveUnlockData> values = SqlMapper.Query<ActiveUnlockData>(FrmMain.GetInstance().FileExceptionDB.DbConnecttion, sql);
                return (List<ActiveUnlockData>)values;
            }
            catch (Exception e)
            {
                Logger.Default.Info(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Counts rows that are neither soft-deleted (IsDel) nor backed up (IsTwinkle, set by
        /// BackupExpationFile); any error yields 0.
        /// </summary>
        public int FileCountNum()
        {
            try
            {
                string GetCount = "SELECT COUNT(ID) FROM FileExceptionMsg where IsDel=0 and IsTwinkle=0";
                // The single untyped result row is enumerated as name/value pairs, and the loop
                // returns the first value, which is the count.
                foreach (KeyValuePair<string, object> item in SqlMapper.Query(FrmMain.GetInstance().FileExceptionDB.DbConnecttion, GetCount).First())
                {
                    return Convert.ToInt32(item.Value);
                }
                return 0;

            }
            catch (Exception e)
            {
                Logger.Default.Info(e.Message, e);
                return 0;

            }
        }

        /// <summary>
        /// Expects JSON whose "data" holds ids; brackets are stripped and the text split on commas,
        /// so "[3, 8]" yields "3" and " 8", each trimmed before use. Each id is soft-deleted and
        /// then re-read so a manual-unlock log can be sent for it.
        /// </summary>
        public void DeleteFileMessage(string FileID)
        {
            try
            {
                JObject IDJson = ToolUtils.getJsonObj(FileID);

                string[] Data = IDJson["data"].ToString().Replace("[", "").Replace("]", "").Split(',');
                foreach (string Values in Data)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(" update FileExceptionMsg set IsDel =1 where ID=@ID ");
                    Logger.Default.Info(sb.ToString());
                    // The update runs before the select, which does not filter on IsDel, so the
                    // just-deleted row is still found for logging.
                    int count = SqlMapper.Execute(FrmMain.GetInstance().FileExceptionDB.DbConnecttion, sb.ToString(), new { ID = Values.Trim() });
                    string sql = "select * from FileExceptionMsg where ID=@ID ";
                    IEnumerable<ActiveUnlockData> value = SqlMapper.Query<ActiveUnlockData>(FrmMain.GetInstance().FileExceptionDB.DbConnecttion, sql, new { ID = Values.Trim() });
                    foreach (var item in value)
                    {
                        // item.json is the FixedPosition JSON written by ActiveUnlocking.
                        JObject Json_Msg = ToolUtils.getJsonObj(item.json);
                        logServerModel.projectId = Json_Msg["projectId"].ToString();
                        OperationData odata = new OperationData();
                        odata.docId = Convert.ToInt32(Json_Msg["fileId"].ToString());
                        odata.content = 0;
                        odata.docOperation = Convert.ToInt32(DocOperation.Manualunlocking);//手动解锁
                        // The stored version gets a "V" prefix, e.g. "3" becomes "V3".
                        odata.docVersion = "V" + item.fileVersion;
                        odata.docSource = Convert.ToInt32(Json_Msg["source"].ToString());
                        // The log keeps the time of the original unlock, not the time of deletion.
                        odata.createTime = item.dateTimes;
                        logServerModel.data = odata;
                        Request request = new Request();
                        string url = ConstOperation.DOC_URL + ConstOperation.recordDocLog;
                        string result = request.submitRequest(url, logServerModel, null, null, 60000, false);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Default.Info(e.Message, e);
            }
        }

        /// <summary>
        /// Passes the event name "PC.LoadFileExpationTable", matching the method above, to the cw
        /// member of the FrmMain instance.
        /// </summary>
        public void PocExpationTable()
        {
            FrmMain.GetInstance().cw.addCSharpToJsEventHandler("PC.LoadFileExpationTable");
        }
    
        /// <summary>
        /// Expects JSON with "json" (a FixedPosition), "id", "fileName" and "fileVersion". It
        /// copies the row's stored Path into a folder the user picks, then marks the row backed up
        /// and sends a backup log.
        /// </summary>
        public void BackupExpationFile(string Filejson)
        {
            try
            {
                JObject FileMessage = ToolUtils.getJsonObj(Filejson);
                string json = FileMessage["json"].ToString();
                int id = Convert.ToInt32(FileMessage["id"].ToString());
                string Msql = "select * from FileExceptionMsg where id ='" + id.ToString() + "'";
                IEnumerable<ActiveUnlockData> IDValue = SqlMapper.Query<ActiveUnlockData>(FrmMain.GetInstance().FileExceptionDB.DbConnecttion, Msql);
                // First throws when no row has this id, which ends in the catch's failure alert.
                string Path = IDValue.First().Path;
                FixedPosition FileFixe = JsonConvert.DeserializeObject<FixedPosition>(json);
                string Filename = ToolUtils.getJsonObj(Filejson)["fileName"].ToString();
                string floderPath = string.Empty;
                // The stored source file must still exist; otherwise only an alert is shown and
                // the row stays unchanged.
                if (File.Exists(Path))
                {
                    // floderPath is assigned only inside this dialog action; a cancelled dialog
                    // leaves it empty, so the block below is skipped with no copy and no row
                    // update.
                    FrmMain.GetInstance().InvokeDialog(new Action(() =>
                    {
                        DialogResult dr = FrmMain.GetInstance().folder_downfile.ShowDialog();//选择文件夹
                        if (dr == DialogResult.Cancel)
                        {
                            return;
                        }
                        floderPath = FrmMain.GetInstance().folder_downfile.SelectedPath.ToString();


                    }), "浏览文件夹");
                    if (floderPath != string.Empty)
                    {
                        // Copies without overwriting when no file of that name exists in the
                        // chosen folder.
                        if (!File.Exists(floderPath + "\\" + Filename))
                        {
                            File.Copy(Path, floderPath + "\\" + Filename, false);

                        }
                        else
                        {
                            //确保路径唯一
                            #region 确保路径唯一
                            int pos = Filename.LastIndexOf('.');
                            // A "({0})" placeholder goes before the extension, e.g. "report.docx"
                            // becomes "report({0}).docx", and numbered names such as
                            // "report(1).docx" are tried until one is free. A name without a dot
                            // gives pos -1, Insert throws, and the catch shows the failure alert.
                            Filename = Filename.Insert(pos, "({0})");
                            int i = 1;
                            string Copypath = string.Format(Filename, i);
                            while (File.Exists(floderPath + "\\" + Copypath))
                            {
                                Copypath = string.Format(Filename, i);
                                i++;
                            }
                            File.Copy(Path, floderPath + "\\" + Copypath, false);
                            #endregion
                        }
                        StringBuilder sb = new StringBuilder();
                        sb.Append(" update FileExceptionMsg set IsTwinkle =1 where ID=@ID ");
                        // IsTwinkle = 1 removes the row from FileCountNum's count; it is still
                        // listed by LoadFileExpationTable.
                        int count = SqlMapper.Execute(FrmMain.GetInstance().FileExceptionDB.DbConnecttion, sb.ToString(), new { ID = ToolUtils.getJsonObj(Filejson)["id"]?.ToString() });
                        ExAlert.GetInstance().ShowAlert("文件备份成功!", FrmMain.GetInstance());
                        logServerModel.projectId = FileFixe.projectId;
                        OperationData odata = new OperationData();
                        odata.docId = Convert.ToInt32(FileFixe.fileId);
                        odata.content = 0;
                        // Unlike DeleteFileMessage, this log uses the current time and the
                        // fileVersion from the input JSON.
                        odata.docOperation = Convert.ToInt32(DocOperation.Fileonlinebackup);//手动备份
                        odata.docVersion = "V" + FileMessage["fileVersion"].ToString();
                        odata.docSource = Convert.ToInt32(FileFixe.source);
                        odata.createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        logServerModel.data = odata;
                        Request request = new Request();
                        string url = ConstOperation.DOC_URL + ConstOperation.recordDocLog;
                        string result = request.submitRequest(url, logServerModel, null, null, 60000, false);
                    }
                }
                else
                {
                    ExAlert.GetInstance().ShowAlert("文件已经被移动或删除    ，无法进行备份 !", FrmMain.GetInstance());
                }
            }
            catch (Exception e)
            {
                // Any exception from lookup, copy, update or logging shows this alert and is
                // logged.
                ExAlert.GetInstance().ShowAlert("文件无备份失败，请检查目录是否存在重名文件 !", FrmMain.GetInstance());
                Logger.Default.Info("异常文件备份失败：BackupExpationFile" + e.Message, e);
            }
        }
    }
}
