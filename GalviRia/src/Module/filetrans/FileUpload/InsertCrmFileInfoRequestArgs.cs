/*
 * Request payload that records an uploaded file against a crmId. GetInsertCrmFileInfoRequestArgs
 * copies names, ids and size from an UploadFrontEndFileArgs, adds the rfsId and fileId passed in,
 * and wraps them with the session token and user id. The token comes from the static loginout
 * state, while the user id and userdata come from info, so both must be populated before the call.
 */
using GalviRia.Common.RequestArgs.inputArgs;
using Newtonsoft.Json;
using GalviRia.Common;
using static GalviRia.Common.Global;

namespace GalviRia.Module.filetrans.FileUpload
{
    public class InsertCrmFileInfoRequestArgs : BaseInputArgs
    {
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("sourceName")]
        public string SourceName;
        [JsonProperty("data")]
        public InsertCrmFileInfoRequestDataArgs Data;

        /// <summary>
        /// Builds new objects on each call; no parameter is checked, so null rfsId or fileId values
        /// are passed through as they are.
        /// </summary>
        public static InsertCrmFileInfoRequestArgs GetInsertCrmFileInfoRequestArgs(string rfsId,
            string fileId, UploadFrontEndFileArgs info)
        {
            // DocType is fixed to "0" and ProjectId is left unset; DocSize is copied from the
            // string already held in info.FileSize, with no fresh size lookup.
            var requestData = new InsertCrmFileInfoRequestDataArgs
            {
                CrmId = info.CrmId,
                ParentId = info.ParentId,
                DocName = info.FileName,
                LoginType = ConstOperation.loginType,
                RfsId = rfsId,
                DocSize = info.FileSize,
                FileId = fileId,
                CrmType = info.CrmType,
                DocType = "0"
            };
            // A null info.userdata or loginout.data throws NullReferenceException while this
            // initializer runs.
            var requestArgs = new InsertCrmFileInfoRequestArgs
            {
                Token = loginout.data.token,
                UserId = info.userdata.userId,
                SourceName = info.SourceName,
                Data = requestData,
                userdata = info.userdata
            };
            return requestArgs;
        }

    }

    public class InsertCrmFileInfoRequestDataArgs
    {
        [JsonProperty("crmId")]
        public string CrmId;
        [JsonProperty("docId")]
        public string FileId;
        [JsonProperty("docType")]
        public string DocType;
        [JsonProperty("parentId")]
        public string ParentId;
        [JsonProperty("docName")]
        public string DocName;
        [JsonProperty("rfsId")]
        public string RfsId;
        [JsonProperty("crmType")]
        public string CrmType;
        [JsonProperty("docSize")]
        public string DocSize;
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("loginType")]
        public string LoginType;

    }
}
