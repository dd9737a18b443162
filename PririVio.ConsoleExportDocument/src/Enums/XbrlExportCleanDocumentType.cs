namespace PririVio.ConsoleExportDocument.Enums
{
    /// <summary>
    /// 导出清洁版文档类型
    /// </summary>
    public enum XbrlExportCleanDocumentType
    {
        /// <summary>
        /// Docx格式
        /// </summary>
        Docx=0,
        /// <summary>
        /// Pdf格式
        /// </summary>
        Pdf,
    }
}
