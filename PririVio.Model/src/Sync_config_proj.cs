/*
 * Same shape as Sync_config_folder at project level: an is_syn flag and a sync path per user,
 * device and project, without folder or parent ids.
 */
using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    public class Sync_config_proj
    {
        [Id]
        public string id { get; set; }

        public string is_syn { get; set; }

        public string proj_name { get; set; }

        public string user_id { get; set; }

        public string pi_id { get; set; }

        public string proj_id { get; set; }

        public string device_id { get; set; }

        public string syn_path { get; set; }
    }
}
