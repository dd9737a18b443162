/*
 * Same fileFirst/fileLast request shape as the version download models. Here each record binds by
 * property name with no attributes, and every value is a string except docSize.
 */
using Newtonsoft.Json;
using PririVio.Model;

namespace GalviRia.Module.fileinfo
{
    public class FileVersionPerchildDownloadFrontEndArgs
    {
        public string id { get; set; }

        public string docId { get; set; }
        public string hashcode { get; set; }

        public string docPath { get; set; }
        public string rfsId { get; set; }
        /// <summary>
        /// This is the only numeric member, so a non-numeric docSize value makes deserialization
        /// throw.
        /// </summary>
        public int docSize { get; set; }
        public string versionNum { get; set; }
        public string docSuffix { get; set; }
        public string docDescript { get; set; }
        public string updateTime { get; set; }
        public string createTime { get; set; }
        public string createBy { get; set; }
        public string updateBy { get; set; }
        public string docSizeView { get; set; }
        public string docName { get; set; }


    }

    public class FileVersionPerDownloadFrontEndArgs
    {
        [JsonProperty(PropertyName = "fileFirst")]
        public FileVersionPerchildDownloadFrontEndArgs FileFirst;
        [JsonProperty(PropertyName = "fileLast")]
        public FileVersionPerchildDownloadFrontEndArgs FileLast;
        /// <summary>
        /// Binds to the key userdata by name, unlike the two attributed fields above.
        /// </summary>
        public UserDataInfo userdata { get; set; }
    }
}
