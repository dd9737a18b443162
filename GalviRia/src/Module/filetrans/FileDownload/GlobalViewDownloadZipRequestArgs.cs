/*
 * Zip download request that names the archive, a random value and the files to include. Each file
 * is described by GlobalViewDownloadZipRequestFliesArgs.
 */
using Newtonsoft.Json;
using GalviRia.Common.RequestArgs.inputArgs;
using System.Collections.Generic;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class GlobalViewDownloadZipRequestArgs : BaseInputArgs
    {
        [JsonProperty(PropertyName = "random")]
        public string random;
        [JsonProperty(PropertyName = "fileName")]
        public string fileName;
        [JsonProperty(PropertyName = "files")]
        public List<GlobalViewDownloadZipRequestFliesArgs> Files;
    }
}
