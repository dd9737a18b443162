/*
 * Inner data of the upload storage-path request: the file types, sent as fileTypeList.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalviRia.Module.filetrans
{
	public class BatchesGetUploadStoragePathsRequestDataArgs
	{
		[JsonProperty("fileTypeList")]
		public List<string> FileTypeList;
	}
}
