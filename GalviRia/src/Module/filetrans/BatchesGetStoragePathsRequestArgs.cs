/*
 * Request envelope for looking up document storage paths: token, userId, loginType and projectId,
 * with the query itself under data.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans
{
	public class BatchesGetStoragePathsRequestArgs
	{
		[JsonProperty("token")]
		public string Token;
		[JsonProperty("userId")]
		public int UserId;
		[JsonProperty("loginType")]
		public string LoginType;
		[JsonProperty("projectId")]
		public int ProjectId;
		[JsonProperty("data")]
		public BatchesGetStoragePathsRequestDataArgs Data;
	}
}
