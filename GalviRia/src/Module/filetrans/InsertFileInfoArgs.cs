/*
 * Builds the request that records an uploaded file. GetInsertFileInfoArgs takes the user and
 * project ids from args.userdata and copies them into both the envelope and the data object. It
 * takes the token and login type from ConstOperation, and the object path, hash and size from the
 * caller. InsertFileInfoResponseArgs maps the reply.
 */
using Newtonsoft.Json;
using GalviRia.Common;
using GalviRia.Common.RequestArgs;
using GalviRia.Common.RequestArgs.inputArgs;
using System;

namespace GalviRia.Module.filetrans
{
    public class InsertFileInfoArgs : BaseInputArgs
    {
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("loginType")]
        public string LoginType;
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("data")]
        public InsertFileInfoData InsertFileInfoData;
        /// <summary>
        /// objectName is the stored object path and becomes docPath. userdata is also kept on the
        /// inherited BaseInputArgs member.
        /// </summary>
        public static InsertFileInfoArgs GetInsertFileInfoArgs(UploadFrontEndFileArgs args, string objectName, string fileHash, long fileSize)
        {
            // Worked example: fileSize 2048 becomes docSize "2048", and ValidateName is
            // false.ToString(), which is "False". FileDesc is empty, and a null xbType converts to
            // 0. The userId value fills userId, createBy and updateBy.
            return new InsertFileInfoArgs()
            {
                UserId = args.userdata.userId,//基本信息
                Token = ConstOperation.ParaTokenValue,
                LoginType = ConstOperation.loginType,
                ProjectId = args.userdata.projectId,

                userdata = args.userdata,
                InsertFileInfoData = new InsertFileInfoData()//驼峰命名
                {
                    ProjectId = args.userdata.projectId,//projId
                    FileName = args.FileName,
                    FilePath = objectName,
                    FileSize = fileSize.ToString(),
                    FileDesc = string.Empty,
                    CreateBy = args.userdata.userId,
                    UpdateBy = args.userdata.userId,
                    DocSource = args.DocSource,//文件来源
                    ValidateName = false.ToString(),
                    FileHashcode = fileHash,
					xbType = Convert.ToInt32(args.xbType)
				},                               
            };
        }
    }
    /// <summary>
    /// Inner data of the insert: sizes and ids are strings on the wire, and xbType is the only
    /// integer.
    /// </summary>
    public class InsertFileInfoData
    {
        [JsonProperty("docName")]
        public string FileName;
        [JsonProperty("docSize")]
        public string FileSize;//为string
        [JsonProperty("docPath")]
        public string FilePath;
        [JsonProperty("docDescript")]
        public string FileDesc;
        [JsonProperty("createBy")]
        public string CreateBy;
        [JsonProperty("updateBy")]
        public string UpdateBy;
        [JsonProperty("projId")]
        public string ProjectId;//为string
        [JsonProperty("docSource")]
        public string DocSource;
        [JsonProperty("validateName")]
        public string ValidateName;
        [JsonProperty("docHashcode")]
        public string FileHashcode;
		[JsonProperty("xbType")]
		public int xbType;
		
	}
	/// <summary>
	/// Reply data for an insert: the stored suffix, docId as an integer, the name, rfsId, and
	/// validateName as a boolean.
	/// </summary>
	class InsertFileInfoResponseArgs
	{
		[JsonProperty("suffix")]
		public string FileType;
		[JsonProperty("validateName")]
		public bool ValidateName;
		[JsonProperty("docId")]
		public int FileId;
		[JsonProperty("docName")]
		public string FileName;
		[JsonProperty("rfsId")]
		public string RfsId;
	}

}
