namespace GalviRia.Forms
{
    /// <summary>
    /// 更新提示窗体的状态：None 未显示过，Show 显示中，Hide 随主窗体最小化隐藏，NextRemind 用户选择下次提醒
    /// </summary>
    public enum UpdateState
    {
        None,
        Show,
        Hide,
        NextRemind
    }
}
