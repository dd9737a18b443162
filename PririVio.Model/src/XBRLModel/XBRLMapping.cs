namespace PririVio.Model.XBRLModel
{
    using PririVio.Enums;

    /// <summary>
    /// Holds the namespace URIs of the mapping documents and the document type one mapping belongs
    /// to.
    /// </summary>
    public class XBRLMapping
    {
        /// <summary>
        /// These URIs are compared as exact strings, so a trailing slash counts. Only
        /// MAPPINGFRAGMENT_NAMESPACE ends with one.
        /// </summary>
        public const string NAMESPACE = "http://alridor.com/rddms/mapping";
        public const string NAMESPACE_BAK = "http://alridor.com/rddms/mapping/bak";
        public const string CONSISTENCE_NAMESPACE = "http://alridor.com/rddms/mapping/consistence";
        public const string MAPPINGFRAGMENT_NAMESPACE = "http://alridor.com/rddms/mappingfragment/";
        public EldeToXbrlDocumentType DocType { get; set; }
    }
}
