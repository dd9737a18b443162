using System.ComponentModel;

namespace GalviRia.Module.filetrans.FileDownload
{
    /// <summary>
    /// 下载异常（传输列表显示其说明）
    /// </summary>
    public enum DownloadFileInfoException
    {
        [Description("文件不存在")]
        NotExistException,
        [Description("获取文件信息失败")]
        FailedToGetFileMetaInfo,
        [Description("文件名包含特殊字符")]
        HaveSpecialChar,
        [Description("路径过长")]
        IsPathTooLong
    }
}
