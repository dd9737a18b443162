using System.ComponentModel;

namespace GalviRia.Module.filetrans.FileDowload
{
    /// <summary>
    /// 对象存储传输异常（传输列表显示其说明）
    /// </summary>
    public enum TransFileInfoOssException
    {
        [Description("未知错误")]
        NoKnown,
        [Description("文件不存在")]
        NotExistException,
        [Description("文件不存在")]
        FileNotExist,
        [Description("文件分片不存在")]
        FilePartNotExist,
        [Description("文件分片已过期")]
        FilePartStale,
        [Description("无效的分片")]
        InvalidPart,
        [Description("分片顺序错误")]
        InvalidPartOrder,
        [Description("拒绝访问")]
        AccessDenied,
        [Description("签名不匹配")]
        SignatureDoesNotMatch,
        [Description("本机时间与服务器时间相差过大")]
        RequestTimeTooSkewed,
        [Description("请求超时")]
        RequestTimeout,
        [Description("服务器内部错误")]
        InternalError,
        [Description("网络异常")]
        WebExceptionError,
        [Description("文件校验失败")]
        CheckedExceptionError,
        [Description("磁盘空间不足")]
        DISHSPACELESS,
        [Description("磁盘空间不足")]
        InsufficientDisksSpace,
        [Description("路径过长")]
        IsPathTooLong,
        [Description("文件已在其他位置下载")]
        FileDownOther,
        [Description("没有文件存储权限")]
        FileNostoragepermission
    }
}
