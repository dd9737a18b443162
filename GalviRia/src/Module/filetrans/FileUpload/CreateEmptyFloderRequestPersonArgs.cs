/*
 * Request payloads for creating entries keyed by crmId instead of by user and project ids.
 * CreateEmptyFloderRequestPersonArgs wraps one CreateEmptyFloderRequestDataPersonArgs under
 * "data", and CreateEmptyFloderRequestPersonArgsNew wraps a list of them. Each data entry
 * describes one item by id, name, type, parent, path, size, suffix and hash.
 */
using GalviRia.Common.RequestArgs.inputArgs;
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans.FileUpload
{

    public class CreateEmptyFloderRequestPersonArgs : BaseInputArgs
    {
        [JsonProperty("token")]
        public string token;
        [JsonProperty("loginType")]
        public string loginType;
        [JsonProperty("crmId")]
        public string crmId;
        [JsonProperty("data")]
        public CreateEmptyFloderRequestDataPersonArgs Data;

    }
    public class CreateEmptyFloderRequestDataPersonArgs
    {
        [JsonProperty("id")]
        public string id;
        [JsonProperty("docName")]
        public string docName;

        [JsonProperty("docType")]
        public int docType;
        [JsonProperty("parentId")]
        public string parentId;
        [JsonProperty("docPath")]
        public string docPath;
        /// <summary>
        /// docSize is a long, so sizes above Int32.MaxValue fit without overflow.
        /// </summary>
        [JsonProperty("docSize")]
        public long docSize;
        [JsonProperty("filePath")]
        public string filePath;
        /// <summary>
        /// uploadWay is the only member of this class without a JsonProperty attribute.
        /// </summary>
        public string uploadWay { get; set; }

        [JsonProperty("docSuffix")]
        public string docSuffix;
        [JsonProperty("hashcode")]
        public string hashcode;
    }

    //创建目录，多个
    public class CreateEmptyFloderRequestPersonArgsNew : BaseInputArgs
    {
        [JsonProperty("token")]
        public string token;
        [JsonProperty("loginType")]
        public string loginType;
        [JsonProperty("crmId")]
        public string crmId;
        [JsonProperty("data")]
        public System.Collections.Generic.List<CreateEmptyFloderRequestDataPersonArgs> Data;

    }
}
