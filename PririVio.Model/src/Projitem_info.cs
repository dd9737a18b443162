using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    /// <summary>
    /// 表映射:Projitem_info  企业关系
    /// </summary>             
    public class Projitem_info
    {
        /// <summary>
        /// 项目组ID 
        /// </summary>  
        [Id]      
        public string pi_id { get; set; }

        /// <summary>
        /// 项目组编号 
        /// </summary>        
        public string pi_number { get; set; }

        /// <summary>
        /// 项目组名称 
        /// </summary>        
        public string pi_name { get; set; }

        /// <summary>
        /// 公司名称 
        /// </summary>        
        public string pi_company { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>        
        public string user_id { get; set; }

        /// <summary>
        /// 项目组Logo 
        /// </summary>        
        public string logo { get; set; }

        /// <summary>
        /// 创建日期 
        /// </summary>        
        public string create_time { get; set; }

        /// <summary>
        /// 项目组简介 
        /// </summary>        
        public string pi_info { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>        
        public string create_by { get; set; }

        /// <summary>
        /// 创建日期 
        /// </summary>        
        public string create_date { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>        
        public string update_by { get; set; }

        /// <summary>
        /// 修改日期 
        /// </summary>        
        public string update_date { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>        
        public string remarks { get; set; }

        /// <summary>
        /// 删除标记 0:正常 1：删除
        /// </summary>        
        public string del_flag { get; set; }

        /// <summary>
        /// 使用心态标识 0:未显示1:显示
        /// </summary>        
        public string tip_flag { get; set; }

        /// <summary>
        /// 所有项目组新建项目或进入项目的存储类型 0 本地 1 共享 
        /// </summary>        
        public string store_type { get; set; }


    }
}
