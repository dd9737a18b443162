/*
 * Stores a per-user disturb setting as text, keyed by id.
 */
namespace PririVio.Model
{
    public class User_disturb
    {
        [PririVio.Dapper.Attributes.Id]
        public string id { get; set; }

        public string user_id { get; set; }

        public string disturb { get; set; }
    }
}
