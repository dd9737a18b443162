/*
 * Request payload with session fields and a data object that names a parent id, a doc type and
 * lists of document and directory names.
 */
using GalviRia.Common.RequestArgs.inputArgs;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalviRia.Module.filetrans.FileUpload
{
    public class GetLockedFileRequestArgs : BaseInputArgs
    {
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("loginType")]
        public string LoginType;
        [JsonProperty("data")]
        public GetLockedFileRequestDataArgs Data;


    }

    public class GetLockedFileRequestDataArgs
    {
        /// <summary>
        /// The parentId field is serialized under the key "id".
        /// </summary>
        [JsonProperty("id")]
        public string parentId;
        [JsonProperty("docType")]
        public int DocType;
        /// <summary>
        /// docNames and dirNames have no JsonProperty attribute, unlike the other members of this
        /// class.
        /// </summary>
        public List<string> docNames;
        public List<string> dirNames;

    }
}
