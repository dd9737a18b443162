/*
 * ExportFileOutputArgs carries identity strings and an ExportData with a random string, a zip name
 * and a list of docId and docName pairs; getUnCheckedUrlOutputArgs carries msg, code and four URL
 * strings.
 */
using System.Collections.Generic;

namespace GalviRia.Common.RequestArgs.outputArgs
{
    public class ExportFileOutputArgs: BaseOutputArgs
    { 
        public string userId { get; set; }
        public string projectId { get; set; }
        public string loginType { get; set; }
        public string token { get; set; }
        public ExportData data { get; set; }
       
    }
    public class ExportData
    {
        /// <summary>
        /// A string here, while GlobalDownInputArgs declares its random as an int.
        /// </summary>
        public string random { get; set; }
        public List<Docinfo> docIdStr { get; set; }
        public string zipName { get; set; }
    }
      
    public class Docinfo
    {
        public string docId { get; set; }
        public string docName { get; set; }
    }

    public class getUnCheckedUrlOutputArgs : BaseOutputArgs
    {
        public string msg { get; set; }
        public string code { get; set; }
        public  Data data { get; set; }    
    }
    /// <summary>
    /// This type is simply named Data in this namespace, so an unqualified Data used inside the
    /// namespace resolves here.
    /// </summary>
    public class Data
    {
        public string crmUrl { get; set; }
        
        public string cloudEldeToUrl { get; set; }
        public string eldeToKeJiUrl { get; set; }
        public string agreementUrl { get; set; }
    }
}
