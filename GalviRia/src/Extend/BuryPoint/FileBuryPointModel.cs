/*
 * Carries the fields of one file tracking record for JSON serialization. docName is left out of
 * the JSON, but fileName and fileType, which are derived from it, are written. Both split on every
 * dot. For example, "report.v2.docx" gives fileName "report" and fileType "docx". A name with no
 * dot, such as "readme", gives "readme" for both, and a null docName gives empty strings.
 */
using Newtonsoft.Json;
using System.Linq;

namespace GalviRia.Extend.BuryPoint
{
    public class FileBuryPointModel
    {
        public string dataId { get; set; }
        public int docId { get; set; }
        public int fileId { get; set; }
        public int crmId { get; set; }
        [JsonIgnore]
        public string docName { get; set; }
        public int? orgId { get; set; }
        public int source { get; set; }
        public int projectId { get; set; }
        public int insideFlag { get; set; }
        public string fileCurrCreateTime { get; set; }

        /// <summary>
        /// 文件名（根据源文件自动分割）
        /// </summary>
        public string fileName => docName?.Split('.')?.FirstOrDefault() ?? string.Empty;

        /// <summary>
        /// 文件类型（根据源文件自动分割）
        /// </summary>
        public string fileType => docName?.Split('.')?.LastOrDefault() ?? string.Empty;

        public int loginType { get; set; } = 1;
        public int type { get; set; } = 2;
        public int eventType { get; set; } = 10;
        public int fileCurrVersion { get; set; }
    }
}
