/*
 * Help entry with a title, reply and type; prob_id carries the Id attribute, and del_flag is kept
 * as text.
 */
namespace PririVio.Model
{
    public class Help_Problem
    {
        [PririVio.Dapper.Attributes.Id]
        public string prob_id { get; set; }

        public string prob_title { get; set; }

        public string prob_reply { get; set; }

        public string prob_type { get; set; }

        public string del_flag { get; set; }
    }
}
