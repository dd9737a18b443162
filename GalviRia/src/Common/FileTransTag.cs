namespace GalviRia.Common
{
    /// <summary>
    /// Transfer tags and entry types. The fields are static and not readonly, so any code can
    /// reassign them at runtime.
    /// </summary>
    public class FileTransTag
    {
       /// <summary>
       /// 服务器上传标志
       /// </summary>
        public static string Trans_FromUpload = "SA";
       /// <summary>
       /// 服务器下载标志
       /// </summary>
        public static string Trans_FromDownload = "SB";
       /// <summary>
       /// 服务器上传标志【单文件上传用】
       /// </summary>
        public static string Trans_FromSpLinkUpload = "SC";
       /// <summary>
       /// 服务器下载标志【单文件下载用】
       /// </summary>
        public static string Trans_FromSpLinkDownload = "SD";
       /// <summary>
       /// 服务器预览标志【单文件预览用】
       /// </summary>
        public static string Trans_FromSpPreview = "SE";
       /// <summary>
       /// 服务器只读打开标志【单文件预览用】
       /// </summary>
        public static string Trans_FromSpOpen = "SF";
       /// <summary>
       /// 服务器文件更新标志【单文件更新使用】
       /// </summary>
        public static string Trans_FromSpUpdate = "SG";
       /// <summary>
       /// 服务器文件新版本上传标志【有版本的单文件上传用】
       /// </summary>
        public static string Trans_FromSpUpVersion = "SH";
       /// <summary>
       /// 服务器文件新版本上传（有客户端）
       /// </summary>
        public static string Trans_FromSpUpCus = "SI";
       /// <summary>
       /// 服务器文件下载，自定义服务器
       /// </summary>
        public static string Trans_FromSpDownCus = "SJ";
       /// <summary>
       /// 服务器文件下载
       /// </summary>
        public static string Trans_FromSpDown = "SK";

       /// <summary>
       /// 文件
       /// </summary>
        public static string Type_file = "1";
       /// <summary>
       /// 文件夹
       /// </summary>
        public static string Type_dir = "0";
    }
   
}
