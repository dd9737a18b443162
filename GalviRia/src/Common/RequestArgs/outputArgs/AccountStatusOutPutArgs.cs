/*
 * Response shapes built on BaseOutputArgs: each outer class inherits its msg and code and adds a
 * data property whose payload class holds either an account status string or a set of URL strings.
 */
namespace GalviRia.Common.RequestArgs.outputArgs
{
    /// <summary>
    /// 账号状态输出参数
    /// </summary>
    public class AccountStatusOutPutArgs : BaseOutputArgs
    {
        public AccountStatusData data { get; set; }
    }
    /// <summary>
    /// 账号状态数据
    /// </summary>
    public class AccountStatusData
    {
        /// <summary>
        /// 账号状态(1删除 2正常)
        /// </summary>
        public string status { get; set; }

    }
    /// <summary>
    /// 获取URL输出参数
    /// </summary>
    public class AllUrl : BaseOutputArgs
    {
        /// <summary>
        /// Payload holding the URL set; each property is a plain string.
        /// </summary>
        public UrlPramater data { get; set; }



    }
    /// <summary>
    /// 获取URL输出参数
    /// </summary>
    public class UrlPramater
    {
        public string eLangShenUrl { get; set; }
        public string eldeToKeJiUrl { get; set; }
        public string checkUrl { get; set; }
        public string onlineServer { get; set; }
        public string cloudEldeToUrl { get; set; }

    }

}
