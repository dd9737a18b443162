/*
 * Declares a static PDF export method that takes no input and performs no work.
 */
namespace PririVio.ConsoleExportDocument.Common
{
    public class ExportPDF
    {
        /// <summary>
        /// 导出PDF
        /// </summary>
        public static void Export()
        {
        }
    }
}
