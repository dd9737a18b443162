namespace PririVio.WPF.ViewModels
{
    /// <summary>
    /// 托盘消息提示的数据上下文
    /// </summary>
    public class MessageNotifyViewModel : BindableBase
    {
    }
}
