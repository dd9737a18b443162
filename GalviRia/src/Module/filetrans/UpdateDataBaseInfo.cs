using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalviRia.Common;
using GalviRia.Module.filetrans.Model;
using GalviRia.Trasnfer.Services;
using GalviRia.Util;
using PririVio.Dapper;
using PririVio.SeqNlog;

namespace GalviRia.Module.filetrans
{
    /// <summary>
    /// 上传/下载完成后的记录：服务端文件信息与版本、下载日志，本地传输记录与分片上传进度
    /// </summary>
    public class UpdateDataBaseInfo
    {
        /// <summary>
        /// 写入一条本地传输记录后通知传输列表
        /// </summary>
        public EventHandler<LoadTransRecordEventArgs> LoadTransRecordHandler;

        /// <summary>
        /// 上传完成的文件信息插入服务端（项目、底稿、个人），返回是否成功并带回 docId 与 rfsId
        /// </summary>
        public bool InsertFileInfoDataBase(InsertFileInfoArgs args, ref string fileId, ref string rfsId)
        {
            return NewInsertFileInfoDataBase(args, ref fileId, ref rfsId) == 0;
        }

        /// <summary>
        /// 同上，返回服务端的 code：0 成功；请求失败或无法解析返回 1
        /// </summary>
        public int NewInsertFileInfoDataBase(InsertFileInfoArgs args, ref string fileId, ref string rfsId)
        {
            string source = args.InsertFileInfoData?.DocSource;
            string path = source == "0" ? "/doc/project/insertFileInfo"
                : source == "1" ? "/doc/paper/insertFileInfo"
                : ConstOperation.PERSON_upload;
            string result = new Request().submitRequest(ConstOperation.DOC_URL + path, args, null, null, 60000, false);
            if (!int.TryParse(ToolUtils.getJson(result, ConstOperation.KeyOfStatus), out int code))
            {
                Logger.Default.Error("插入文件信息失败：" + result);
                return 1;
            }
            if (code == 0)
            {
                string data = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
                fileId = ToolUtils.getJson(data, "docId");
                rfsId = ToolUtils.getJson(data, "rfsId");
            }
            return code;
        }

        /// <summary>
        /// 上传新版本（改名）信息提交服务端
        /// </summary>
        public OssUploadService.Result InsertUploadNewVerRenameInfo(UploadNewVerRenameRequestArgs args, string url)
        {
            string result = new Request().submitRequest(url, args, null, null, 60000, false);
            string code = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
            return new OssUploadService.Result
            {
                State = ServerResultStatus.S200.Equals(code),
                Msg = result,
                code = int.TryParse(code, out int value) ? value : 99999
            };
        }

        /// <summary>
        /// 上传新版本并解锁，res 带回是否成功
        /// </summary>
        public OssUploadService.Result InsertUploadNewVerRenameInfoAndUnlock(UploadNewVerRenameRequestArgs args, string url, ref bool res)
        {
            OssUploadService.Result result = InsertUploadNewVerRenameInfo(args, url);
            res = result.State;
            return result;
        }

        /// <summary>
        /// 下载日志提交服务端
        /// </summary>
        public bool AddDownloadFileLog(object args, string url)
        {
            return new Request().isSuccess(new Request().submitRequest(url, args, null, null, 60000, false));
        }

        /// <summary>
        /// 写入本地传输记录并通知传输列表
        /// </summary>
        public void UpdateLocalFileTransInfo(string docName, string sourceAddress, string procId, string refTransFileId, string docSource, string transType, string orgId, string orgName)
        {
            File_Trans_Log log = new File_Trans_Log
            {
                id = Guid.NewGuid().ToString("N"),
                filename = docName,
                parentpath = sourceAddress,
                parentname = Path.GetFileName(sourceAddress),
                create_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                type = transType,
                file_id = refTransFileId,
                pi_id = docSource,
                proj_id = procId,
                orgId = orgId,
                orgName = orgName,
                userId = Global.LoginUserId
            };
            InsertFileTransInfoToLocalDB(log);
            LoadTransRecordHandler?.Invoke(this, new LoadTransRecordEventArgs
            {
                FileName = docName,
                TransType = transType,
                FileTransRecordId = log.id,
                DocSource = docSource
            });
        }

        #region 本地数据库（当前用户的个人库）
        private static DbBase PersonalDb()
        {
            string userId = Global.LoginUserId;
            string file = Path.Combine(Application.StartupPath, ConstOperation.config, "userInfos", userId, userId + ".db");
            return new DbBase($"Data Source={file};Initial Catalog=main;Integrated Security=True;Max Pool Size=10");
        }

        public static void InsertFileTransInfoToLocalDB(File_Trans_Log log)
        {
            using (DbBase db = PersonalDb())
            {
                SqlMapper.Execute(db.DbConnecttion,
                    "insert into file_trans_log(id, pi_name, proj_name, parentname, filename, parentpath, create_date, type, file_id, pi_id, proj_id, orgId, orgName, userId) " +
                    "values(@id, @pi_name, @proj_name, @parentname, @filename, @parentpath, @create_date, @type, @file_id, @pi_id, @proj_id, @orgId, @orgName, @userId)",
                    new { log.id, log.pi_name, log.proj_name, log.parentname, log.filename, log.parentpath, log.create_date, log.type, log.file_id, log.pi_id, log.proj_id, log.orgId, log.orgName, log.userId });
            }
        }

        public static FileUploadInfo SelectLocalDBFileUploadInfo(string md5)
        {
            using (DbBase db = PersonalDb())
            {
                return SqlMapper.Query<FileUploadInfo>(db.DbConnecttion, "select * from FileUploadInfo where Md5 = @md5", new { md5 }).FirstOrDefault();
            }
        }

        public static void InsertFileUploadInfoToDB(FileUploadInfo info)
        {
            using (DbBase db = PersonalDb())
            {
                SqlMapper.Execute(db.DbConnecttion,
                    "insert into FileUploadInfo(Md5, UploadId, UploadedFileSize, FilePath, HasCompleted, CreateTime, UpdateTime, ObjectName) " +
                    "values(@Md5, @UploadId, @UploadedFileSize, @FilePath, @HasCompleted, @CreateTime, @UpdateTime, @ObjectName)",
                    new { info.Md5, info.UploadId, info.UploadedFileSize, info.FilePath, info.HasCompleted, info.CreateTime, info.UpdateTime, info.ObjectName });
            }
        }

        public static void UpdateFileUploadInfoToDB(FileUploadInfo info)
        {
            using (DbBase db = PersonalDb())
            {
                SqlMapper.Execute(db.DbConnecttion,
                    "update FileUploadInfo set UploadId = @UploadId, UploadedFileSize = @UploadedFileSize, FilePath = @FilePath, HasCompleted = @HasCompleted, UpdateTime = @UpdateTime, ObjectName = @ObjectName where Id = @Id",
                    new { info.UploadId, info.UploadedFileSize, info.FilePath, info.HasCompleted, info.UpdateTime, info.ObjectName, info.Id });
            }
        }

        public static void DeleteFileUploadInfoToDB(FileUploadInfo info)
        {
            if (info == null)
            {
                return;
            }
            using (DbBase db = PersonalDb())
            {
                SqlMapper.Execute(db.DbConnecttion, "delete from FileUploadInfo where Id = @Id or Md5 = @Md5", new { info.Id, info.Md5 });
            }
        }
        #endregion
    }
}
