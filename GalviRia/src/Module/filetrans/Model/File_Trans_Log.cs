using System.Windows.Forms;

namespace GalviRia.Module.filetrans.Model
{
  
    /// <summary>
    /// Transfer log entry shown in a grid row. All fields are strings, including ids and dates.
    /// </summary>
    public class File_Trans_Log:FileUploadDownloadBase
    {
       
        /// <summary>
        /// 日志id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// pi名称
        /// </summary>
        public string pi_name { get; set; }
        /// <summary>
        /// 课题名称
        /// </summary>
        public string proj_name { get; set; }
        /// <summary>
        /// 上级目录
        /// </summary>
        public string parentname { get; set; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string filename { get; set; }
        /// <summary>
        /// 存储的上级目录
        /// </summary>
        public string parentpath { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public string create_date { get; set; }
        /// <summary>
        /// w类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 文件id
        /// </summary>
        public string file_id { get; set; }
        /// <summary>
        /// pi用户id
        /// </summary>
        public string pi_id { get; set; }
        /// <summary>
        /// 课题id
        /// </summary>
        public string proj_id { get; set; }
        /// <summary>
        /// 组织id
        /// </summary>
        public string orgId { get; set; }
        /// <summary>
        /// 组织名称
        /// </summary>
        public string orgName { get; set; }
        /// <summary>
        /// 用户id
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 是否添加到浏览记录
        /// </summary>
        public string IsAddToRecordList { get; set; }


        /// <summary>
        /// datagridView.Rows 的行属性
        /// </summary>
        public DataGridViewRow dgr;
        

        /// <summary>
        /// Log text built from path, parent, type and file name.
        /// </summary>
        public override string ToString()
        {
            return $"存储的上级目录{parentpath}上级目录{parentname}w类型{type}文件名称{filename}";
            

        }
    }
}
