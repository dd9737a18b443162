/*
 * Holds the namespace URIs used for mapping data, plus a document-type property. ExportCleanDoc
 * reads MAPPINGFRAGMENT_NAMESPACE as a prefix when matching schema references. Its own namespace
 * list repeats the other three values.
 */
using PririVio.ConsoleExportDocument.Enums;

namespace PririVio.ConsoleExportDocument.XBRLModel
{
    public class XBRLMapping
    {
        #region 常量声明
        /// <summary>
        /// 内容控件的命名空间
        /// </summary>
        public const string NAMESPACE = "http://docvendor.example/dms/mapping";

        /// <summary>
        /// 内容控件的命名空间（备份）
        /// </summary>
        public const string NAMESPACE_BAK = "http://docvendor.example/dms/mapping/bak";

        /// <summary>
        /// 内容控件不一致的命名空间
        /// </summary>
        public const string CONSISTENCE_NAMESPACE = "http://docvendor.example/dms/mapping/consistence";

        /// <summary>
        /// mapping片段命名空间
        /// </summary>
        public const string MAPPINGFRAGMENT_NAMESPACE = "http://docvendor.example/dms/mappingfragment/";
        #endregion

        #region 属性
        /// <summary>
        /// 文档类型
        /// </summary>
        public EldeToXbrlDocumentType DocType { get; set; }
        #endregion
    }
}
