using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    /// <summary>
    /// 表映射:Project_info
    /// </summary>           
    public class Project_info
    {
        /// <summary>
        /// 版本Id 
        /// </summary>        
        [Id]
        public string proj_id { get; set; }

        /// <summary>
        /// 项目组Id 
        /// </summary>        
        public string pi_id { get; set; }

        /// <summary>
        /// 项目名称 
        /// </summary>        
        public string proj_name { get; set; }

        /// <summary>
        /// 创建人Id 
        /// </summary>        
        public string user_id { get; set; }

        /// <summary>
        /// 项目Logo 
        /// </summary>        
        public string logo { get; set; }

        /// <summary>
        /// 创建日期 
        /// </summary>        
        public string create_time { get; set; }

        /// <summary>
        /// 项目简介 
        /// </summary>        
        public string proj_info { get; set; }

        /// <summary>
        /// 状态 
        /// </summary>        
        public string status { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>        
        public string create_by { get; set; }

        /// <summary>
        /// Audit timestamp, kept as a string like the other dates.
        /// </summary>
        public string create_date { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>        
        public string update_by { get; set; }

        /// <summary>
        /// Set on update. Because it is a string, ordering depends on a consistent format.
        /// </summary>
        public string update_date { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>        
        public string remarks { get; set; }

        /// <summary>
        /// 删除标记
        /// </summary>        
        public string del_flag { get; set; }

        /// <summary>
        /// 项目编号 
        /// </summary>        
        public string proj_number { get; set; }

        /// <summary>
        /// 项目类型  1：文档协作 2：评审（标书、答疑）
        /// </summary>        
        public string project_type { get; set; }

        /// <summary>
        /// 模板类型 0: 默认模板  1: 自定义模板 
        /// </summary>       
        public string proj_temp_type { get; set; }

    }
}
