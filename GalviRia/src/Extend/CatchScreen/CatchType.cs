namespace GalviRia.Extend.CatchScreen
{
    /// <summary>
    /// 截图方式；Default 取系统设置中的方式
    /// </summary>
    public enum CatchType
    {
        Default = 0,
        Hide = 1,
        Normal = 2
    }

    /// <summary>
    /// 设置界面显示的截图方式，数值与 CatchType 对应
    /// </summary>
    public enum CatchTypeChinese
    {
        截图并隐藏智慧云窗口 = 1,
        屏幕截图 = 2
    }
}
