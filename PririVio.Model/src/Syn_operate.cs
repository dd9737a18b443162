/*
 * One sync operation: the config, group, project and file it touches, the file type and operation
 * type, two path fields, and rev and version. Operate_num is text holding 0 or 1 per its comment.
 */
using System;

namespace PririVio.Model
{
    public class Syn_operate
    {
        public string Operate_id { get; set; }

        public string Syn_configure_id { get; set; }

        public string Pi_id { get; set; }

        public string Proj_id { get; set; }

        public string File_id { get; set; }

        public string File_type { get; set; }

        public string Operate_type { get; set; }

        public string Lenovo_path { get; set; }

        public string File_path { get; set; }

        public string Rev { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// 操作数量  0：未操作完成   1：已操作完成
        /// </summary>
        public string Operate_num { get; set; }
    }
}
