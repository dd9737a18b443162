/*
 * Carries the parsed command-line input: the source file's absolute path and the numeric export
 * type, 0 for Docx or 1 for PDF.
 */
namespace PririVio.ConsoleExportDocument.XBRLModel
{
    public class ExportDocumentInputModel
    {
        /// <summary>
        /// 文件绝对路径
        /// </summary>
        public string FileFullPath { get; set; }
        /// <summary>
        /// 导出清洁版文档类型（0：清洁版文档导出为Docx格式；1：清洁版文档导出为PDF格式）
        /// </summary>
        public int ExportCleanDocumentType { get; set; }
    }
}
