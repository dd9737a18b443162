using System;

namespace GalviRia.ExceptionFileTable
{
    /// <summary>
    /// OpenProcess 的访问权限
    /// </summary>
    [Flags]
    public enum ProcessAccessFlags : uint
    {
        PROCESS_QUERY_LIMITED_INFORMATION = 0x1000
    }
}
