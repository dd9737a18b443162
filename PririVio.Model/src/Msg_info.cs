/*
 * Message record whose id carries the Id attribute, with file name, parent message, group,
 * project, sender, receiver, send time, type, content, status and two flags. Every member is a
 * string, Image_data included.
 */
using System;

namespace PririVio.Model
{
    public class Msg_info
    {
       [PririVio.Dapper.Attributes.Id]
        public string id { get; set; }

        public string File_name { get; set; }

        public string Msg_pid { get; set; }

        public string Pi_id { get; set; }

        public string Proj_id { get; set; }

        public string Send_id { get; set; }

        public string Accept_id { get; set; }

        public string Send_time { get; set; }

        public string Type { get; set; }

        public string Content { get; set; }

        public string Opera_id { get; set; }

        public string Status { get; set; }

        public string Is_multi { get; set; }

        public string Is_pub { get; set; }
        public string Image_data { get; set; }
    }
}
