/*
 * Reply wrapper for the storage-path query: msg, code, and the document record under data.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans
{
	public class BatchesGetStoragePathsResponseArgs
	{
		[JsonProperty("msg")]
		public string Message;
		[JsonProperty("code")]
		public string Code;
		[JsonProperty("data")]
		public BatchesGetStoragePathsResponseDataArgs Data;
	}
}
