/*
 * Request whose data holds one integer id, parsed from a string when the object is built.
 */
using GalviRia.Common.RequestArgs.inputArgs;
using Newtonsoft.Json;
using System;

namespace GalviRia.Module.filetrans.FileUpload
{
    public class FolderIsExistArgs:BaseInputArgs
    {
        public FolderIsExistArgs(string id)
        {
            // Int32.Parse throws on null, non-numeric or out-of-range text, so construction fails
            // then; "42" becomes data.id = 42.
            data = new FolderIsExistInnerArgs { id = Int32.Parse(id) };
        }
        public FolderIsExistInnerArgs data { get; set; }
    }
    public class FolderIsExistInnerArgs
    {

        [JsonProperty("id")]
        public int id { get; set; }
    }
}
