/*
 * Links a user to a project group with a status, call time and join time, all text, with no Id
 * member.
 */
using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    public class Projitem_member
    {
        public string pi_id { get; set; }

        public string user_id { get; set; }

        public string status { get; set; }

        public string call_time { get; set; }

        public string join_time { get; set; }

    }
}
