/*
 * Request envelope for asking where uploads should be stored: token, userId, projectId and
 * loginType, with the file types under data.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans
{
	public class BatchesGetUploadStoragePathsRequestArgs
	{
		[JsonProperty("token")]
		public string Token;
		[JsonProperty("userId")]
		public int UserId;
		[JsonProperty("projectId")]
		public int ProjectId;
		[JsonProperty("loginType")]
		public string LoginType;
		[JsonProperty("data")]
		public BatchesGetUploadStoragePathsRequestDataArgs Data;
	}
}
