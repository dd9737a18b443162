/*
 * Export request with token, user id, project id and login type, and the rows to export as a list
 * under data.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class FileExportArgs
    {
        [JsonProperty(PropertyName = "token")]
        public string Token;
        [JsonProperty(PropertyName = "userId")]
        public int UserId;
        [JsonProperty(PropertyName = "projectId")]
        public int ProjectId;
        [JsonProperty(PropertyName = "loginType")]
        public string LoginType;
        [JsonProperty(PropertyName = "data")]
        public List<FileExportDataArgs> FileExportDataArgs;
    }
}
