/*
 * Describes one requested file operation. It adds to the inherited File_info fields the operation
 * type, document id and name, size as text, key-value changes for web storage, and two lock flags.
 * By default an upload locks the file and a read-only open does not.
 */
using System;
using System.Collections.Generic;
using PririVio.Model;

namespace GalviRia.Common.ProcessManager
{
    public class ShowProcessModel : File_info
    {
        public OperateType OperateType { get; set; }
        public String doc_id { get; set; }
        public String doc_name { get; set; }
        //文件大小
        public String size { get; set; }

        //要修改webStorage的相关数据
        public Dictionary<string, string> UpdateInfo { get; set; }

        /// <summary>
        /// 是否对项目文件加锁                  
        /// </summary>
        public bool IsLockUpload { get; set; } = true;

        /// <summary>
        /// 只读打开是否加锁 true 加锁  false 不加锁
        /// </summary>
        public bool IsLockOpen { get; set; } = false;
    }
}
