using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia.Module.onlinebrowser
{
    /// <summary>
    /// 获取云协作本地网页使用的token
    /// </summary>
    public class GetCloudCollaborationTokenRequestArgs: BaseInputArgs
    {
        /// <summary>
        /// 登陆页面的标识 目前有四种   1:审图提醒   VTSK:更多任务  WDNC:网端模型协审 SCYC:上传云创模型
        /// </summary>
        public string loginType;
       
        /// <summary>
        /// 附加数据
        /// </summary>
        public string data;
    }
}
