namespace GalviRia.Common.RequestArgs.BuryingPoint
{
    /// <summary>
    /// 埋点客户端类型（loginType）
    /// </summary>
    public enum BuryingPointClientTypeEnum
    {
        客户端埋点 = 1
    }
}
