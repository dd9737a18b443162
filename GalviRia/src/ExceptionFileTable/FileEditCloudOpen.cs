/*
 * Handles an edit request when the local marker file is missing: it picks a fresh local path if
 * one is needed, downloads the document, builds a JSON record from the cloud details plus the
 * local hash and write time, opens the file, writes that record as the marker, then checks locking
 * and starts listening for edits. The result starts as false and becomes true only at the end.
 * Each failing branch may set Msg and returns early. The fields filePath, FileJson, userDataInfo
 * and localOnlineEditing are inherited from FileEditBase.
 */
using System;
using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json;
using GalviRia.Common;
using GalviRia.model.fileinfo;
using GalviRia.Util;
using PririVio.Common;
using PririVio.Model;
using PririVio.SeqNlog;
using PririVio.Utils;

namespace GalviRia.ExceptionFileTable
{
    /// <summary>
    /// Downloads a fresh copy from the cloud, writes a new marker file, opens the copy and starts
    /// watching it.
    /// </summary>
    public class FileEditCloudOpen : FileEditBase
    {
        /// <summary>
        /// Because this is a field, repeated calls on one instance share the same Result; only
        /// result.result is reset at the start of each call, so a Msg left by an earlier call
        /// stays.
        /// </summary>
        private readonly Result result = new Result();

        /// <summary>
        /// Passes the message straight to the base class; this class adds no state of its own.
        /// </summary>
        public FileEditCloudOpen(string FileMsg) : base(FileMsg)
        {
          
        }

        public override Result FileEditRequest()
        {
            // Reset first so every early return below reports failure.
            result.result = false;
            // DownEditFile fills this through ref; after a failed download it decides whether to
            // report an error message or fall through to success.
            bool is_error = false;
            ///重新下载未发生变化的文件,
            Logger.Default.Debug("rdfalg不存在重新下载本地文件", LogCategory.BD);
            ///设置不同文件名  
            if (System.IO.File.Exists(this.filePath) || this.filePath == null)
            {
                // The colons and space are stripped below, so for example 2024:01:05 09:30:00
                // becomes the folder name "20240105093000"; a new folder per second keeps an
                // existing copy from being overwritten.
                string time = DateTime.Now.ToString("yyyy:MM:dd HH:mm:ss");
                // Reached when a file already exists at the path or no path is set, because
                // File.Exists returns false for null and the null test then applies; the rebuilt
                // path replaces filePath for the rest of the method.
                Logger.Default.Debug($"路径{this.filePath}存在，重新构建路径", LogCategory.BD);
                //设置时间的目的是为了防止rdflag不存在情况下重复新建文件从而覆盖原有的操作文件，造成之前编辑的文件丢失的问题。
                //改为目录都在/local/"userId"/时间,文件名不变
                this.filePath = localOnlineEditing.FilePath(Global.loginout.data.userinfo.crmId, userDataInfo.userId, userDataInfo.orgId, userDataInfo.projectId, docId, FileJson["docName"].ToString(), time.Replace(":", "").Replace(" ", ""));
                Logger.Default.Debug("重新构建路径为" + this.filePath, LogCategory.BD);
            }
            //开始编辑文档体下载
            bool is_xiazai = localOnlineEditing.DownEditFile(userDataInfo.orgId, source, userDataInfo.projectId, id, FileJson["rfsId"].ToString(), filePath, FileJson["docSize"].ToString(), docId, FileJson["docName"].ToString(), userDataInfo, crmid, crmType, ref is_error);
            ///文件下载成功开始构建flag标识，失败则枚举失败原因
            if (is_xiazai)
            {
                ///请求云端文件详情
                FileInfoCheck fileInfo = localOnlineEditing.FileStatusMessage(id, source, userDataInfo);
                ///写入文件数据，以创建方式写入
                joFileInfo = fileInfo.getFileInfo();
                //锁状态不单纯只有云端的状态，还得结合是否是自己的，区分“被其他用户锁定，被我锁定，未被锁定”
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "lockStatus", "lockByMe");
                // The version number comes from the cloud details fetched just above, not from the
                // request message.
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "docVersionNumber", fileInfo.docVersionNumber);
                // Records the path actually downloaded to, which may be the rebuilt time-stamped
                // one.
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "filepath", filePath);
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "sourceName", FileJson["sourceName"].ToString());
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "projectName", FileJson["projectName"].ToString());
                // The same key is written twice; FlagCreateElement is called with identical values
                // both times.
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "paperFlag", source + "");
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "paperFlag", source + "");
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "orgId", userDataInfo.orgId);
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "userId", userDataInfo.userId);
                //通过hash文件获取docHashCode
                string ffilePath = Util.HashFileUtil.HashFile(filePath, Util.HashFileUtil.Md5Type);
                // The MD5 hash is computed from the downloaded bytes before the document is
                // opened, so it reflects the unedited cloud content.
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "docHashcode", ffilePath);
                FileInfo info = new FileInfo(filePath);
                // The last write time is stored to the second in yyyy-MM-dd HH:mm:ss form.
                joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "localFirstModifyTime", info.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));

                ///获取文件锁的类型lockType-文件的锁类型;0-硬锁;1-软锁，0被不可以指向，1允许被指向
                if (fileInfo.getLockInfo() != String.Empty)
                {
                    // lockType 0 is a hard lock and 1 a soft lock; when there is no lock info, 0
                    // is written.
                    joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "lockType", ToolUtils.getJsonObj(fileInfo.getLockInfo())["lockType"].ToString());
                }
                else
                {
                    //软锁已过期或者，不存在情况下走这个无锁状态
                    joFileInfo = localOnlineEditing.FlagCreateElement(joFileInfo, "lockType", "0");
                }
                // Opened before the marker is written; if writing the marker fails, the document
                // is already open but the step fails.
                OpenDocument(info, xbType, isXBPermissions, userDataInfo, localOnlineEditing, FileJson, filePath);
                //创建标识
                if (localOnlineEditing.WriteFlagTxt(rdflag, joFileInfo))
                {
                    //开启前先判断一次冲突
                    int lockedStatus = Doc.localFileIsLockeds(modifyFileLifeId, filePath, DateTime.Now, new int[0]);
                    // Any value other than 1 or 2 continues to the open-and-listen step.
                    switch (lockedStatus)
                    {
                        case 1:
                            // Status 1 returns failure without setting a message.
                            Logger.Default.Debug(filePath + "在检测锁定阶段，解除了锁定");
                            return result;
                        case 2:
                            result.Msg = "文件无法被系统锁定，请下载后编辑!";
                            return result;
                    }
                    // The same path is read again only to get its extension, which GetProcess
                    // turns into the client type passed on below.
                    FileInfo fi = new FileInfo(filePath);
                    string clientType = localOnlineEditing.GetProcess(fi.Extension);
                    //对llog文件和说有者文件进行检测,打开
                    int isOpenedStatus = localOnlineEditing.OpenFileAndListen(this.modifyFileLifeId, joFileInfo, filePath, userDataInfo, clientType);
                    // Statuses 2 and 3 release the edit lock through SetUnEditLock before
                    // returning. Status 4 only logs and sets a message. Any other value falls
                    // through to success.
                    switch (isOpenedStatus)
                    {
                        case 2:
                            result.Msg = "网络异常，请重试!";
                            Logger.Default.Debug(FileJson["projectName"].ToString() + "请求锁定接口失败", LogCategory.BD);
                            localOnlineEditing.SetUnEditLock(source, docId, id, FileJson["sourceName"].ToString(), FileJson["projectName"].ToString(), userDataInfo);
                            return result;
                        case 3:
                            result.Msg = "文件编辑失败，请关闭文件后重新打开！";
                            Logger.Default.Debug(FileJson["projectName"].ToString() + "文件编辑失败", LogCategory.BD);
                            localOnlineEditing.SetUnEditLock(source, docId, id, FileJson["sourceName"].ToString(), FileJson["projectName"].ToString(), userDataInfo);
                            return result;
                        case 4:
                            result.Msg = "编辑完成的文件上传失败，请关闭文件后重新打开！";
                            Logger.Default.Debug(FileJson["projectName"].ToString() + "编辑完成的文件上传失败", LogCategory.BD);
                            // Unlike cases 2 and 3, this path does not call SetUnEditLock.
                            return result;
                        default:
                            break;
                    }
                }
                else
                {
                    // Reached when the marker file could not be written, even though the document
                    // has already been opened.
                    result.Msg = "文件编辑失败，请关闭文件后重新打开！";
                    return result;
                }
            }
            else
            {
                //下载失败时删除文件，避免后续重复打开同一个下载失败的文件
                localOnlineEditing.RemoveFile(modifyFileLifeId);
                //如果文件下载失败，则赋值其他请求无结果
                if (!is_error)
                {
                    // Set only when the download failed without DownEditFile raising is_error; the
                    // file record has already been removed through RemoveFile.
                    result.Msg = "文件下载失败，请重新使用单人本地编辑进入该文件！";
                    return result;
                }
            }
            // Reached after a successful open, and also after a download failure when is_error is
            // true.
            result.result = true;
            // Reached after the document opens and listening starts, or after a download failure
            // with is_error set.
            return result;
        }

    }
}
