/*
 * One export row with name, type name, date and site, all kept as strings.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class FileExportDataArgs
    {
        [JsonProperty(PropertyName = "name")]
        public string Name;
        [JsonProperty(PropertyName = "typeName")]
        public string TypeName;
        [JsonProperty(PropertyName = "date")]
        public string Date;
        [JsonProperty(PropertyName = "site")]
        public string Site;
    }
}
