namespace GalviRia.Common.RequestArgs.BuryingPoint
{
    /// <summary>
    /// 埋点模块（eventType）
    /// </summary>
    public enum BuryingPointModuleEnum
    {
        系统管理设置 = 18
    }
}
