/*
 * Step that opens the local copy recorded in the rdflag file, then checks locking and starts edit
 * tracking. The path comes from the rdflag's filepath key. The document is opened before the lock
 * check, so the lock and tracking outcomes decide only the returned Result, not whether the file
 * was opened. Result.result ends true only when the lock check returns neither 1 nor 2 and
 * OpenFileAndListen returns none of 2, 3 or 4.
 */
using System;
using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.model.fileinfo;
using GalviRia.Util;
using PririVio.SeqNlog;
using PririVio.Utils;

namespace GalviRia.ExceptionFileTable
{
    public class FileEditLocaOpen : FileEditBase
    {
        /// <summary>
        /// One Result per instance, reused by each call.
        /// </summary>
        private readonly Result result = new Result();
        public FileEditLocaOpen(string FileMsg) : base(FileMsg)
        {
      
        }
        public override Result FileEditRequest()
        {
            //获取rdflag文件中记录的内容
            string rdflagMsgstr = localOnlineEditing.ReadRdflagTxt(rdflag);
            // When the rdflag content is blank, filePath keeps whatever value it already had.
            if (!String.IsNullOrWhiteSpace(rdflagMsgstr))
            {
                //解析rdflag中记录的文件路径
                JObject rdflag_file = ToolUtils.getJsonObj(rdflagMsgstr);
                filePath = rdflag_file["filepath"].ToString();
            }

            //判断本地文件是否已经开启，直接打开
            Logger.Default.Debug("rdfalg存在，且版本号一致，直接打开本地文件" + filePath, LogCategory.BD);
            FileInfo fileInfo = new FileInfo(filePath);
            //直接打开文档，并对llog日志进行同步
            OpenDocument(fileInfo, xbType, isXBPermissions, userDataInfo, localOnlineEditing, FileJson, filePath);

            // The rdflag content is kept in joFileInfo and handed to OpenFileAndListen below.
            joFileInfo = JsonConvert.DeserializeObject<JObject>(rdflagMsgstr);
            string clientType = localOnlineEditing.GetProcess(fileInfo.Extension);
            // Defaults to failure; only the default branch of the second switch sets it to true.
            result.result = false;
            //开启前先判断一次冲突
            int lockedStatus = Doc.localFileIsLockeds(modifyFileLifeId, filePath, DateTime.Now, new int[0]);
            // Status 1 returns false with no message, and status 2 returns false with a message
            // telling the user to download the file instead; any other value goes on to
            // OpenFileAndListen.
            switch (lockedStatus)
            {
                case 1:
                    Logger.Default.Debug(filePath + "在检测锁定阶段，解除了锁定");
                    return result;
                case 2:
                    result.Msg = "文件无法被系统锁定，请下载后编辑!";
                    return result;
            }
            //对llog文件和说有者文件进行检测,打开
            int isOpenedStatus = localOnlineEditing.OpenFileAndListen(this.modifyFileLifeId, joFileInfo, filePath, userDataInfo, clientType);
            // Statuses 2 and 3 release the edit lock through SetUnEditLock. Status 4 does not, so
            // the lock stays in place after the failed upload.
            switch (isOpenedStatus)
            {
                case 2:
                    result.Msg = "网络异常，请重试!";
                    Logger.Default.Debug(FileJson["projectName"].ToString() + "请求锁定接口失败", LogCategory.BD);
                    localOnlineEditing.SetUnEditLock(source, docId, id, FileJson["sourceName"].ToString(), FileJson["projectName"].ToString(), userDataInfo);
                    break;
                case 3:
                    result.Msg = "文件编辑失败，请关闭文件后重新打开！";
                    Logger.Default.Debug(FileJson["projectName"].ToString() + "文件编辑失败", LogCategory.BD);
                    localOnlineEditing.SetUnEditLock(source, docId, id, FileJson["sourceName"].ToString(), FileJson["projectName"].ToString(), userDataInfo);
                    break;
                case 4:
                    result.Msg = "编辑完成的文件上传失败，请关闭文件后重新打开！";
                    Logger.Default.Debug(FileJson["projectName"].ToString() + "编辑完成的文件上传失败", LogCategory.BD);
                    break;
                default:
                    result.result = true;
                    break;
            }

            return result;
        }

    }
}
