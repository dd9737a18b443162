namespace PririVio.Enums
{
    /// <summary>
    /// XBRL模板类型（值与导出程序中的同名枚举一致）
    /// </summary>
    public enum EldeToXbrlDocumentType
    {
        /// <summary>
        /// 不是自有格式的XB文档
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// 填报之后的报告
        /// </summary>
        生产披露报告 = 1,
        NOT_ELDETO = Unknown,
        其他类型 = Unknown,
    }
}
