/*
 * Project invitation message holding both the ids and the display names of the group, project and
 * sender, plus the receiver id, send time, type and opera_status. Every field is a string, and
 * none carries the Id attribute.
 */
using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    /// <summary>
    /// ProjInviteMsgInfo 项目邀请消息
    /// </summary>    
    public class ProjInviteMsgInfo
    {

        public string msg_id { get; set; }

        public string pi_id { get; set; }
      
        public string pi_name { get; set; }

        public string proj_id { get; set; }
       
        public string proj_name { get; set; }
     
        public string send_id { get; set; }
     
        public string send_name { get; set; }
      
        public string accept_id { get; set; }
     
        public string send_time { get; set; }
       
        public string type { get; set; }
     
        public string opera_status { get; set; }


    }

   
}
