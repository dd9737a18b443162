/*
 * Sync record for one file or folder whose id carries the Id attribute. It pairs its ids, type,
 * name and hashcode with size, version and modify time, all held as strings. Sync_file_project has
 * the same member list.
 */
using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    public class Sync_file_folder
    {
        [Id]
        public string id { get; set; }

        public string key { get; set; }

        /// <summary>
        /// 企业Id
        /// </summary>
        public string pi_id { get; set; }

        /// <summary>
        /// 项目Id
        /// </summary>
        public string proj_id { get; set; }

        public string file_id { get; set; }

        /// <summary>
        /// 父文件Id
        /// </summary>
        public string parent_id { get; set; }

        public string type { get; set; }

        public string name { get; set; }

        public string len_path { get; set; }

        public string len_rev { get; set; }

        /// <summary>
        /// size is a string here, unlike the long in File_info, so parse it before comparing sizes.
        /// </summary>
        public string size { get; set; }

        public string version { get; set; }

        public string modify_time { get; set; }

        public string hashcode { get; set; }

        public string filePath { get; set; }

        public string parent_Ids { get; set; }
    }
}
