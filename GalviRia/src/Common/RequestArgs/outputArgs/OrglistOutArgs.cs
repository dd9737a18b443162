/*
 * Lists organizations as DataItem entries, with every field typed as string, including counts,
 * space sizes, times and flags.
 */
using System.Collections.Generic;

namespace GalviRia.Common.RequestArgs.outputArgs
{
    public class OrglistOutArgs : BaseOutputArgs
    {
        /// <summary>
        /// The list is null until assigned, so callers must handle a null list separately from an
        /// empty one.
        /// </summary>
        public List<DataItem> data { get; set; }
    }
    public class DataItem
    {
        public string id { get; set; } //企业Id

        public string orgCode { get; set; }  //企业编码

        public string orgName { get; set; }  //企业名称

        public string description { get; set; }  //描述

        /// <summary>
        /// Counts and sizes are strings, so parse them before comparing: ordinally, "10" sorts
        /// before "3".
        /// </summary>
        public string nowNum { get; set; }  //当前数量

        public string totalNum { get; set; }  //总数量

        public string totalSpace { get; set; }  //总存储空间

        public string nowSpace { get; set; }  // 当前存储空间

        public string orgType { get; set; }  // 类型: 企业可多个文集 ，个人用户只能一个文集

        public string verInfo { get; set; }  // 版本信息

        public string version { get; set; }  // 企业运行版本

        /// <summary>
        /// Flags such as delFlag and ifExpiration hold text codes, so test them against "0" or "1"
        /// rather than ints.
        /// </summary>
        public string delFlag { get; set; }  // 删除标记: 0 开启 ，1 删除

        public string expirationTime { get; set; }  // 过期时间

        public string createTime { get; set; }  // 创建时间

        public string updateTime { get; set; }  // 最后一次更新时间

        public string createBy { get; set; }  // 创建人

        public string updateBy { get; set; }  //最后更新人

        public string owner { get; set; }  // 创建人ID

        public string ifExpiration { get; set; }  // 时效性标记 1:过期  0：正常

        public string stockCode { get; set; }  //股票代码名称

        public string orgTypeName { get; set; }  //文集类型

        public string password { get; set; }  //企业文集操作密码

        public string ownerName { get; set; }

        public string isOrgCreate { get; set; }
        public string payMode { get; set; }
        public string payChannel { get; set; }
        public string newMsg { set; get; }
        public string userId { get; set; }
    }
}
