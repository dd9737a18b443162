/*
 * One version snapshot of a file: ids, parent, modify time, version, rev, hashcode and both remark
 * segments, all strings, with no Id member.
 */
namespace PririVio.Model
{
    public class File_ver_temp
    {
        public string file_id { get; set; }

        public string pi_id { get; set; }

        public string proj_id { get; set; }

        public string parent_id { get; set; }

        public string modify_time { get; set; }

        public string version { get; set; }

        public string rev { get; set; }

        public string hashcode { get; set; }

        public string remark1 { get; set; }

        public string remark2 { get; set; }

    }
}
