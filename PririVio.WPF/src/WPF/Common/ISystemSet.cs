using System;
using System.Windows.Forms;

namespace PririVio.WPF.Common
{
    /// <summary>
    /// 系统设置界面调用的服务，由主程序实现
    /// </summary>
    public interface ISystemSet
    {
        SystemSetInfo GetConfig();
        void SaveConfig(SystemSetInfo info);
        bool UpdateHotKey(Keys? keys, string zuhe, string hotKeyKind);
        void CloseBefore();
        void Update();
        void OpenFloder();
        void Paly();
        Tuple<long, long, long> GetCacheSize();
        long ClearCache(int type);
    }
}
