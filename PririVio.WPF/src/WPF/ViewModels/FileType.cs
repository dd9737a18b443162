namespace PririVio.WPF.ViewModels
{
    /// <summary>
    /// 文件类型 1.文件夹；2.文件
    /// </summary>
    public enum FileType
    {
        FILE_Dir = 1,
        FILE_DOC = 2
    }
}
