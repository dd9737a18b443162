/*
 * Data part of the download log request: integer log type, type, parent id and project id, plus
 * the operated item's name and the user id as a string.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownloadFileLogRequestDataArgs
    {
        [JsonProperty(PropertyName = "logType")]
        public int LogType;

        [JsonProperty(PropertyName = "type")]
        public int Type;

        [JsonProperty(PropertyName = "parentId")]
        public int ParentId;

        [JsonProperty(PropertyName = "operatedName")]
        public string OperatedName;

        [JsonProperty(PropertyName = "userId")]
        public string UserId;

        [JsonProperty(PropertyName = "projectId")]
        public int ProjectId;
    }
}
