/*
 * Models a document path response. Root carries msg, code, traceId and a Data payload, and Data
 * holds a file name, a file path and the DocPathItem entries.
 */
using System.Collections.Generic;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class Root
    {
        public string msg { get; set; }
        public int code { get; set; }
        public string traceId { get; set; }
        public Data data { get; set; }
    }

    public class DocPathItem
    {
        public string path { get; set; }
        public int docType { get; set; }
        public string docName { get; set; }
        public string docId { get; set; }
        public string id { get; set; }
        public string parentId { get; set; }
        public string rfsId { get; set; }
        public string source { get; set; }
    }

    public class Data
    {
        public string fileName { get; set; }
        public string filePath { get; set; }
        /// <summary>
        /// Each DocPathItem gives one path entry with its doc type, ids, rfsId and source.
        /// </summary>
        public List<DocPathItem> docPath { get; set; }
    }
}
