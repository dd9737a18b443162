using System;

namespace GalviRia.Util
{
    /// <summary>
    /// RegisterHotKey 的修饰键
    /// </summary>
    [Flags]
    public enum KeyModifiers
    {
        None = 0,
        Alt = 1,
        Ctrl = 2,
        Shift = 4
    }
}
