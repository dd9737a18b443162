namespace GalviRia
{
    /// <summary>
    /// 上传完成后插入页面的位置，按文档来源（其余来源为 CRM）
    /// </summary>
    public enum FileSource
    {
        FILE_DOCLIB = 0,
        FILE_PROJECT = 1,
        FILE_PERSONAL = 8
    }
}
