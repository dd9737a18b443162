namespace PririVio.Utils
{
    /// <summary>
    /// 日志分类，作为日志参数随日志一起写出
    /// </summary>
    public enum LogCategory
    {
        LocalFileTransfer,
        BD,
        RequestStatus,
        JavaScriptExecuteError,
        UPLOADTASK,
        DOWNLOADTASK,
        UploadFile,
        Exception,
        TS_ZY,
        Detail,
        Resource
    }
}
