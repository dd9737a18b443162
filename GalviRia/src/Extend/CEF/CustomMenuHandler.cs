using CefSharp;

namespace GalviRia.Extend.CEF
{
    /// <summary>
    /// 页面右键菜单处理：不加入浏览器默认菜单项
    /// </summary>
    public class CustomMenuHandler : IContextMenuHandler
    {
    }
}
