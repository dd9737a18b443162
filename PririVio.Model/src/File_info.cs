using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    /// <summary>
    /// 表映射:File_info
    /// </summary>
    public class File_info
    {
        /// <summary>
        /// 文件ID 
        /// </summary>       
        public string file_id { get; set; }

        /// <summary>
        /// OrgId
        /// </summary>        
        public string orgid { get; set; }

        /// <summary>
        /// 项目组ID 
        /// </summary>        
        public string pi_id { get; set; }

        /// <summary>
        /// 项目ID 
        /// </summary>        
        public string proj_id { get; set; }

        /// <summary>
        /// 父文件ID
        /// </summary>        
        public string parent_id { get; set; }

        /// <summary>
        /// 名称 
        /// </summary>        
        public string name { get; set; }

        /// <summary>
        /// 大小 
        /// </summary>        
        public long size { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>        
        public string create_user { get; set; }

        /// <summary>
        /// 创建日期 
        /// </summary>        
        public string create_time { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>        
        public string modify_user { get; set; }

        /// <summary>
        /// 修改日期 
        /// </summary>        
        public string modify_time { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>        
        public string doc_type { get; set; }

        /// <summary>
        /// 类型  Folder：文件夹 File：文件
        /// </summary>        
        public string type { get; set; }

        /// <summary>
        /// Delete marker kept as a string. Compare it with the same literal the writers use.
        /// </summary>
        public string del_flag { get; set; }

        /// <summary>
        /// Stored path of the item. It is separate from filePath, which holds the file key.
        /// </summary>
        public string path { get; set; }

        /// <summary>
        ///  大版本
        /// </summary>        
        public string version { get; set; }

        /// <summary>
        /// 小版本
        /// </summary>        
        public string rev { get; set; }

        /// <summary>
        /// 文件段1 保留16K
        /// </summary>        
        public string remark1 { get; set; }

        /// <summary>
        /// 文件段2 保留16K
        /// </summary>        
        public string remark2 { get; set; }

        /// <summary>
        /// 文件指纹
        /// </summary>        
        public string hashcode { get; set; }

        /// <summary>
        /// 文件Key
        /// </summary>        
        public string filePath { get; set; }
        /// <summary>
        /// 文件名称编辑 才会有
        /// </summary>
         [Ignore]
        public string newName { get; set; }

        /// <summary>
        /// 文件对象存储名
        /// </summary>        
        public string objectName { get; set; }

        /// <summary>
        /// 创建来源 
        /// </summary>        
        public string source { get; set; }

        /// <summary>
        /// CRM来源
        /// </summary>        
        public string crmType { get; set; }

        /// <summary>
        /// 编辑人 程序逻辑字段
        /// </summary>    
        public string editor { get; set; }
    }
}
