/*
 * Shared-URL record tying a link to a file, group, project and user, with a status, a code, a URL
 * number and text start and end times.
 */
namespace PririVio.Model
{
    public class File_url
    {
        public string Url_id { get; set; }

        public string File_id { get; set; }

        public string Pi_id { get; set; }

        public string Proj_id { get; set; }

        public string Url { get; set; }

        public string Status { get; set; }

        public string User_id { get; set; }

        public string Start_time { get; set; }

        public string End_time { get; set; }

        public string Code { get; set; }
        public string Url_number { get; set; }
    }
}
