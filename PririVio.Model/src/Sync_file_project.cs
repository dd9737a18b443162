/*
 * Same member list as Sync_file_folder, kept as a separate type. key, id and file_id are distinct
 * strings, and only id carries the Id attribute.
 */
using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    public class Sync_file_project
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

        public string parent_id { get; set; }

        public string type { get; set; }

        public string name { get; set; }

        public string len_path { get; set; }

        public string len_rev { get; set; }

        public string size { get; set; }

        /// <summary>
        /// version and len_rev are both text, so "10" sorts before "9" unless they are parsed.
        /// </summary>
        public string version { get; set; }

        public string modify_time { get; set; }

        public string hashcode { get; set; }

        public string filePath { get; set; }

        public string parent_Ids { get; set; }
    }
}
