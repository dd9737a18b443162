using GalviRia.Common;
using System.ComponentModel;
using System.Threading.Tasks;

namespace GalviRia.Module
{
    /// <summary>
    ///     客户端数据统计
    /// </summary>
    [Description("PC客户端数据统计")]
    public class Statistics
    {
        /// <summary>
        /// 浏览器客户端控件添加表单
        /// </summary>
        public const string monitor = "monitor";

        /// <summary>
        /// 对比表单
        /// </summary>
        public const string contrast = "contrast";

        /// <summary>
        /// 预览附件
        /// </summary>
        public const string preview = "preview";

        /// <summary>
        /// 附件下载
        /// </summary>
        public const string download = "download";

        /// <summary>
        /// 文件打回统计
        /// </summary>
        public const string reback = "reback";

        /// <summary>
        /// 文件升级
        /// </summary>
        public const string upversion = "upversion";

        /// <summary>
        /// 审核
        /// </summary>
        public const string audit = "audit";

        /// <summary>
        /// 讨论
        /// </summary>
        public const string discuss = "discuss";

        /// <summary>
        /// 创建对接文件
        /// </summary>
        public const string connfile = "connfile";

        /// <summary>
        /// 在表单中评论
        /// </summary>
        public const string formcomment = "formcomment";

        /// <summary>
        /// 取消评论
        /// </summary>
        public const string cancelcomment = "cancelcomment";

        /// <summary>
        /// 消息中心评论
        /// </summary>
        public const string mesgcomment = "mesgcomment";

        /// <summary>
        /// 上传文件点击
        /// </summary>
        public const string uploadclick = "uploadclick";
        /// <summary>
        /// 下载文件点击
        /// </summary>
        public const string downloadclick = "downloadclick";
        /// <summary>
        /// 锁定
        /// </summary>
        public const string lockclick = "lockclick";
        /// <summary>
        /// 解锁点击
        /// </summary>
        public const string unlockclick = "unlockclick";
        /// <summary>
        /// 打印模板
        /// </summary>
        public const string prtemplateclick = "prtemplateclick";
        /// <summary>
        /// 引用模板
        /// </summary>
        public const string citetemplateclick = "citetemplateclick";
        /// <summary>
        /// 订单中心
        /// </summary>
        public const string ordercenterclick = "ordercenterclick";
        /// <summary>
        /// 商务咨询
        /// </summary>
        public const string consultclick = "consultclick";
        /// <summary>
        /// 联系客服
        /// </summary>
        public const string onlineserviceclick = "onlineserviceclick";
        /// <summary>
        /// 续费
        /// </summary>
        public const string orderpayclick = "orderpayclick";
        /// <summary>
        /// 去续费
        /// </summary>
        public const string orderconfirmclick = "orderconfirmclick";
        /// <summary>
        /// 产品指南
        /// </summary>
        public const string helpclick = "helpclick";

        /// <summary>
        /// These three names select the server method and its parameter that record one usage
        /// event.
        /// </summary>
        const string ModuleName = "OperaListenerModel";
        const string MethodName = "pcOperaStatistics";
        const string ParamName = "opera_type";
        /// <summary>
        ///     埋点
        /// </summary>
        public static void Submit(string operateType)
        {
            // Runs on a pool thread so the UI never waits on the network call; the result is
            // thrown away and failures are not reported back.
            Task.Factory.StartNew(() =>
            {
                // A single name/value row: opera_type set to one of the event constants above.
                string[,] parms = new[,]{
                    {
                        ParamName, operateType
                    }
                };

                var ret = ServerOperation.doingMethod(ModuleName, MethodName, parms);
            });
        }
    }
}
