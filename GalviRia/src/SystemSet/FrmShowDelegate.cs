namespace GalviRia.SystemSet
{
    /// <summary>
    /// 在主窗体线程上显示窗体
    /// </summary>
    public delegate void FrmShowDelegate();
}
