namespace PririVio.ConsoleExportDocument.Enums
{
    /// <summary>
    /// XBRL模板类型
    /// </summary>
    public enum EldeToXbrlDocumentType
    {
        /// <summary>
        /// Unknown carries -1 so that all defined document types stay at 0 and above.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// 空白模板
        /// </summary>
        Template = 0,
        /// <summary>
        /// 填报之后的空白模板
        /// </summary>
        Report = 1,
        /// <summary>
        /// 文档模板（自由上传的文档，但是内部使用XBRL标签记录了一些自定义标签）
        /// </summary>
        Document = 2,
    }
}
