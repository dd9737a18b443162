using PririVio.Dapper.Attributes;
using System;

namespace PririVio.Model
{
    /// <summary>
    /// ProjectMemberEntity
    /// </summary>              
    public class Project_Member
    {
        /// <summary>
        /// id
        /// </summary>
        [Id(CheckAutoId = true)]
        public int id { get; set; }

        /// <summary>
        /// 项目组id
        /// </summary>           
        public string pi_id { get; set; }

        /// <summary>
        /// 项目id
        /// </summary>      
        public string proj_id { get; set; }
        /// <summary>
        /// 用户id
        /// </summary>           
        public string user_id { get; set; }

        /// <summary>
        /// 用户当前角色
        /// </summary>        
        public string role_id { get; set; }

        /// <summary>
        /// 是否同意加入项目(1: 已同意加入 2: 已邀请但未同意  3:未邀请/拒绝加入)
        /// </summary>        
        public string status { get; set; }

        /// <summary>
        /// 邀请时间
        /// </summary>        
        public string call_time { get; set; }

        /// <summary>
        /// 加入时间
        /// </summary>        
        public string join_time { get; set; }


        /// <summary>
        /// 用户姓名---账户名称使用
        /// </summary>        
        [Ignore]
        public String name { get; set; }
    }
}
