/*
 * Role row whose role_name setter also ranks the role. Each assignment stores the name and then
 * calls SetSort, so sort tracks the latest name unless it is set directly afterwards. sort carries
 * the Ignore attribute, so the mapping leaves it out and it lives only in memory.
 */
using PririVio.Dapper.Attributes;
using System;

namespace PririVio.Model
{
    /// <summary>
    /// 表映射:Role_info
    /// </summary>
    public class Role_info
    {
        private string _role_name=string.Empty;

        /// <summary>
        /// 角色ID 
        /// </summary>       
        [Id]
        public string role_id { get; set; }

        /// <summary>
        /// 项目组ID 
        /// </summary>       
        public string pi_id { get; set; }

        /// <summary>
        /// 项目ID 
        /// </summary>        
        public string proj_id { get; set; }

        /// <summary>
        /// 项目角色名称 
        /// </summary>        
        public string role_name { get {
              return  _role_name;
            } set {
                _role_name = value;
                // Calling SetSort here means a row loaded through the role_name setter gets its
                // rank with no extra call.
                SetSort(value);
            } }

        /// <summary>
        /// 角色管理级别 
        /// </summary>        
        public string perm_type { get; set; }

        /// <summary>
        /// 类型0:系统 1:自定义 
        /// </summary>  
        public string type { get; set; }



        [Ignore]
        public int sort { get;  set; }

        public void SetSort(string roleName)
        {
            // The name is trimmed first, so " 编辑者 " ranks 2. Any name not listed, including an
            // empty one, gets -1, below the 1 to 3 of the known roles.
            switch (roleName.Trim())
            {
                case "项目组管理员":
                case "项目管理员":
                    sort = 3;
                    break;
                case "项目创建者":
                case "编辑者":
                    sort = 2;
                    break;
                case "普通成员":
                case "查看者":
                    sort = 1;
                    break;
                default:
                    sort = -1;
                    break;
            }
        }

    }
}
