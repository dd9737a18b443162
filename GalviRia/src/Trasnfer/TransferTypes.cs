namespace GalviRia.Trasnfer
{
    /// <summary>
    /// 下载任务的路径参数
    /// </summary>
    public class DownLoadArgs
    {
        public string TempPath { get; set; }
        public string LocalPath { get; set; }
        public string FileName { get; set; }
        public string ObjectName { get; set; }
    }

    /// <summary>
    /// 传输完成后定位文件所需的参数（传给页面）
    /// </summary>
    public class LocationArgs
    {
        public string fileId { get; set; }
        public string docId { get; set; }
        public string fileName { get; set; }
        public string projectId { get; set; }
        public string orgId { get; set; }
        public string userId { get; set; }
        public string source { get; set; }
        public int chatOrMsg { get; set; }
    }

    /// <summary>
    /// 传输文件的文档类型（与服务端、页面的 docType 一致：0 文件，1 文件夹）
    /// </summary>
    public static class TransferDocType
    {
        public const int 项目文件夹 = 1;
    }
}
