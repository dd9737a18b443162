/*
 * One document record in the storage-path reply, covering name, size, type, version, hash, storage
 * references, path, audit and source fields, and an OSS URL. Fields are renamed from the JSON doc*
 * keys to File* names.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans
{
	public class BatchesGetStoragePathsResponseDataArgs
	{
		/// <summary>
		/// docId, docSize, docVersionNumber, createBy and updateBy are ints, so a non-integer or
		/// out-of-range JSON value makes deserialization throw. Every other field is a string,
		/// including projId.
		/// </summary>
		[JsonProperty("docId")]
		public int FileId;
		[JsonProperty("docName")]
		public string FileName;
		[JsonProperty("docSize")]
		public int FileSize;
		[JsonProperty("docType")]
		public string FileType;
		[JsonProperty("docVersionNumber")]
		public int FileVersionNum;
		[JsonProperty("docHashcode")]
		public string FileHashCode;
		[JsonProperty("docVersionRfs")]
		public string FileVesionRfs;
		[JsonProperty("docParsStatus")]
		public string FileParsStatus;
		[JsonProperty("createBy")]
		public int CreateBy;
		[JsonProperty("createTime")]
		public string CreateTime;
		[JsonProperty("updateBy")]
		public int UpdateBy;
		[JsonProperty("updateTime")]
		public string UpdateTime;
		[JsonProperty("docPath")]
		public string FilePath;
		[JsonProperty("id")]
		public string Id;
		[JsonProperty("projId")]
		public string ProjectId;
		[JsonProperty("docRfs")]
		public string DocRfs;
		[JsonProperty("docDescript")]
		public string DocDescript;

		[JsonProperty("rfsId")]
		public string rfsId;
		[JsonProperty("suffix")]
		public string Suffix;
		[JsonProperty("docSource")]
		public string DocSource;

		[JsonProperty("parentId")]
		public string ParentId;
		[JsonProperty("auditProjectId")]
		public string AuditProjectId;
		[JsonProperty("validateName")]
		public string ValidateName;
		[JsonProperty("sourceId")]
		public string SourceId;
		[JsonProperty("docIds")]
		public string DocIds;
		[JsonProperty("ossUrl")]
		public string OssUrl;
	}
}
