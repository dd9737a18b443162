namespace GalviRia.Common.RequestArgs.BuryingPoint
{
    /// <summary>
    /// 埋点操作（menuBtnAddress）
    /// </summary>
    public enum BuryingPointOperationEnum
    {
        确认升级 = 1,
        取消升级 = 2
    }
}
