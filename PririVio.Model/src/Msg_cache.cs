/*
 * Cached message row with parent id, group, project, sender, receiver, send time, type, content,
 * scontent, status and flags, all strings, with no Id member. data_type holds one of the category
 * codes listed on it. Msg_info has a similar shape but capitalizes its member names.
 */
namespace PririVio.Model
{
    public class Msg_cache
    {
        public string msg_id { get; set; }

        public string msg_pid { get; set; }

        public string pi_id { get; set; }

        public string proj_id { get; set; }

        public string send_id { get; set; }

        public string accept_id { get; set; }

        public string send_time { get; set; }

        public string type { get; set; }

        public string content { get; set; }

        public string scontent { get; set; }

        public string opera_id { get; set; }

        public string status { get; set; }

        public string is_multi { get; set; }

        public string is_pub { get; set; }

        public string file_name { get; set; }

        public string remark { get; set; }

        /// <summary>
        /// 1前端关联，方便libMessage 2消息，3下载中心，4我的任务，5收件箱_发下载任务，6移动操作后提示文件消息,7启动全量拉取 
        /// </summary>
        public string data_type { get; set; }
    }
}
