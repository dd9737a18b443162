/*
 * Per-user, per-device sync setting for one folder: an is_syn flag, the folder name, group,
 * project, parent and folder ids, all_parent_ids as one string, and the sync path.
 */
using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    public class Sync_config_folder
    {
        [Id]
        public string id { get; set; }

        public string is_syn { get; set; }

        public string folder_name { get; set; }

        public string user_id { get; set; }

        public string pi_id { get; set; }

        public string proj_id { get; set; }

        public string parent_id { get; set; }

        public string folder_id { get; set; }
        public string all_parent_ids { get; set; }

        public string device_id { get; set; }

        public string syn_path { get; set; }
    }
}
