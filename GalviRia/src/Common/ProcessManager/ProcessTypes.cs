namespace GalviRia.Common.ProcessManager
{
    /// <summary>
    /// 进度窗口执行的操作
    /// </summary>
    public enum OperateType
    {
        None,
        DownLoad,
        OpenFile,
        Upload,
        UpVersion,
        DownLoadConnFile,
        UpLoadConnFile,
        SystemTemplateDownLoad,
        CustomerTemplateDownLoad,
        UpLoadCustomerTemplate
    }

    /// <summary>
    /// 进度回报
    /// </summary>
    public delegate void ReportInfo(ShowProcessResult result);
}

namespace GalviRia.Common
{
    /// <summary>
    /// 上传完成通知
    /// </summary>
    public delegate void UpLoadComplete();
}
