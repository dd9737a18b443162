/*
 * Reply to a zip-download request: msg, code, and data read as a single string into OssUrl.
 */
using Newtonsoft.Json;
using System;

namespace GalviRia.Module.filetrans
{
    public class GlobalViewDownloadZipResponseArgs
    {
        [JsonProperty("msg")]
        public string Message;
        [JsonProperty("code")]
        public string Code;
        [JsonProperty("data")]
        public String OssUrl;
    }
}
