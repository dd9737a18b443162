/*
 * Inner data of the storage-path query, holding document ids as docIdList.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalviRia.Module.filetrans
{
	public class BatchesGetStoragePathsRequestDataArgs
	{
		[JsonProperty("docIdList")]
		private readonly List<string> DocIdList;
	}
}
