namespace PririVio.Model.Emun
{
    /// <summary>
    /// Download is 0 and Upload is 1. Finished rows store these values.
    /// </summary>
    public enum TaskType
    {
        Download=0,
        Upload,
        All,
        OssDownload = Download,
        Downlooad = Download,
        OssUpload = Upload
    }
}
