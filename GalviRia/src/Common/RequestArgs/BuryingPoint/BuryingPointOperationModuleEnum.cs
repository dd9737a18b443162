namespace GalviRia.Common.RequestArgs.BuryingPoint
{
    /// <summary>
    /// 埋点操作模块（menuBtn）
    /// </summary>
    public enum BuryingPointOperationModuleEnum
    {
        软件升级 = 1
    }
}
