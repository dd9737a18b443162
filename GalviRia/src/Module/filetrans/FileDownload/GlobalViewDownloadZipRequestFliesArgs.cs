/*
 * One entry of a zip request: folder name, file name and path, bound to the JSON keys dirName,
 * name and path.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class GlobalViewDownloadZipRequestFliesArgs
    {
        [JsonProperty(PropertyName = "dirName")]
        public string DirName;
        [JsonProperty(PropertyName = "name")]
        public string Name;
        [JsonProperty(PropertyName = "path")]
        public string Path;
    }

}
