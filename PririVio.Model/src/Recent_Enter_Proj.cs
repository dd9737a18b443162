/*
 * Records when a project was last entered, with group and project ids and a recent_time stored as
 * text.
 */
namespace PririVio.Model
{
    public class Recent_Enter_Proj
    {
        [PririVio.Dapper.Attributes.Id]
        public string id { get; set; }

        public string pi_id { get; set; }

        public string proj_id { get; set; }

        public string recent_time { get; set; }
    }
}
