/*
 * Maps the server's download-list reply, msg, code as a string and a data list of
 * DownloadFileInfo, by Newtonsoft names.
 */
namespace GalviRia.Module.filetrans.FileDowload
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    public class DownloadFileInfoResponse
    {
        [JsonProperty("msg")]
        public string Message;
        [JsonProperty("code")]
        public string Code;

        [JsonProperty("data")]
        public List<DownloadFileInfo> data;
    }
}
