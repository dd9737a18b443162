namespace PririVio.WPF.ViewModels
{
    /// <summary>
    /// 重名处理方式，上传方式 uploadWay 为其值加一
    /// </summary>
    public enum SelectType
    {
        Rename = 0,
        Uversion = 1,
        Skip = 2,
        FILE_AND_FOLDER = 3
    }
}
