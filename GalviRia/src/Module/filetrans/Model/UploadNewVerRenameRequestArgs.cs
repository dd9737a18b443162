/*
 * Builds the request body for an upload record and picks the endpoint it is sent to.
 * GetUploadNewRenameRequestArgs copies fields from an UploadFrontEndFileArgs, refreshes the size
 * through Doc.GetFileSize, trims the file name off the relative directory, and writes the full URL
 * back through the ref parameter. The returned object wraps that data under "data" with token,
 * project and user fields. The caller then sends it to the URL the method set.
 */
using Newtonsoft.Json;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Common;
using System;
using GalviRia.Util;

namespace GalviRia.Module.filetrans.Model
{
    public class UploadNewVerRenameRequestArgs : BaseInputArgs
    {
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("projectName")]
        public string ProjectName;
        [JsonProperty("paperFlag")]
        public string PaperFlag;
        [JsonProperty("sourceName")]
        public string SourceName;
        [JsonProperty("data")]
        public UploadNewVerRenameRequestDataArgs NewVerRenameRequestDataArgs;

        /// <summary>
        /// url is output only: its incoming value is replaced, first with DOC_URL and then with
        /// DOC_URL plus the chosen path.
        /// </summary>
        public static UploadNewVerRenameRequestArgs GetUploadNewRenameRequestArgs(string rfsId, ref string url,
            string fileId, UploadFrontEndFileArgs info,string objectName)
        {
            var requestData = new UploadNewVerRenameRequestDataArgs();
            requestData.FileName = info.FileName;
            requestData.UpdateBy = info.userdata.userId;
            requestData.UploadDir = info.UploadDir;
            requestData.DocSource = info.DocSource;
            var docSourceNum = requestData.DocSource;
            // DocSource must be numeric text. Int32.Parse throws on null or other text, and it
            // does so before url is touched, so the caller's url then keeps its old value.
            var docSourceConvert = Int32.Parse(docSourceNum);
            url = ConstOperation.DOC_URL;
            requestData.ProjectId = info.userdata.projectId;
            requestData.UploadIdRename = rfsId;
            requestData.FileId = fileId;
            requestData.FileType = "0";
            // info.FileSize is overwritten with the size Doc.GetFileSize returns for
            // info.FilePath, and that string is what gets sent, not the earlier value.
            info.FileSize = Doc.GetFileSize(info.FilePath).ToString();
            requestData.FileSize = info.FileSize;
            requestData.ParentId = info.ParentId;
            requestData.ObjectName = objectName;
            requestData.xbType = Convert.ToInt32(info.xbType);

            // A null FileDir is treated as empty. FileDir is set only if it differs from FileName
            // or contains a slash, and then every "/"+FileName is removed. For example, FileName
            // "a.txt" with FileDir "docs/a.txt" sends "docs", while FileDir "a.txt" leaves FileDir
            // null. A null FileName throws at Equals.
            string fileDir = string.IsNullOrEmpty(info.FileDir) ? "" : info.FileDir;
            if (!requestData.FileName.Equals(fileDir) || fileDir.IndexOf("/") != -1)
            {
                requestData.FileDir = fileDir.Replace("/" + requestData.FileName, "");
            }
            // DocSource 0 picks ProjectDir_Insert_urlweb; any other number, such as 1 or -1, picks
            // PaperDir_Insert_urlweb, and the choice is appended to DOC_URL.
            url = url +
                (docSourceConvert == 0
                ? ConstOperation.ProjectDir_Insert_urlweb
                : ConstOperation.PaperDir_Insert_urlweb);
            // Token is taken from info, and ProjectId from info.userdata at both the outer level
            // and the data level.
            var requestArgs = new UploadNewVerRenameRequestArgs
            {
                UserId = info.userdata.userId,
                Token = info.Token,
                ProjectName = info.ProjectName,
                ProjectId = info.userdata.projectId,
                PaperFlag = info.PaperFlag,
                SourceName = info.SourceName,
                userdata = info.userdata,
                NewVerRenameRequestDataArgs = requestData
            };
            return requestArgs;
        }

    }

    /// <summary>
    /// Several C# names differ from their JSON keys: FileId is docId, UploadId is docRfs,
    /// UploadIdRename is rfsId, FileDir is filePath, FileType is docType and ObjectName is docPath.
    /// </summary>
    public class UploadNewVerRenameRequestDataArgs
    {
        [JsonProperty("id")]
        public string Id;
        [JsonProperty("docId")]
        public string FileId;
        [JsonProperty("docName")]
        public string FileName;
        [JsonProperty("docSize")]
        public string FileSize;
        [JsonProperty("parentId")]
        public string ParentId { get; set; }
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("projId")]
        public string ProjId;
        [JsonProperty("logType")]
        public string logType { get; set; }
        [JsonProperty("docRfs")]
        public string UploadId;
        [JsonProperty("rfsId")]
        public string UploadIdRename;
        [JsonProperty("updateBy")]
        public string UpdateBy;
        [JsonProperty("uploadDir")]
        public string UploadDir;
        /// <summary>
        /// 文档的相对路径
        /// </summary>
        [JsonProperty("uploadFileDir")]
        public string UploadFileDir;
        [JsonProperty("docSource")]
        public string DocSource;
        [JsonProperty("filePath")]
        public string FileDir;
        [JsonProperty("docType")]
        public string FileType;
        [JsonProperty("docPath")]
        public string ObjectName;

        /// <summary>
        /// uploadWay, retry and editorType carry no JsonProperty attribute. The factory above
        /// leaves them unset, along with Id, ProjId, logType, UploadId and UploadFileDir.
        /// </summary>
        public string uploadWay { get; set; }
        [JsonProperty("xbType")]
        public int xbType { get; set; }
        public bool retry { get; set; } = false;
        public string editorType { get; set; }
    }
}
