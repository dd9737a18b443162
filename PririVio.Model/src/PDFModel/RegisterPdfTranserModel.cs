namespace PririVio.Model.PDFModel
{
    using System.Collections.Generic;

    /// <summary>
    /// Payload of the PDF registration response. Another Data class exists in MsgCls, so qualify by
    /// namespace when both are imported.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Kept as a string, so the caller decides which text counts as enabled.
        /// </summary>
        public string enable { get; set; }
        /// <summary>
        /// Null when the response omits the list. Check before enumerating.
        /// </summary>
        public List<string> editableSoftware { get; set; }
    }

    /// <summary>
    /// Response envelope for PDF registration, with the same msg/code/traceId shape as the other
    /// envelopes.
    /// </summary>
    public class Root
    {
        public string msg { get; set; }
        public int code { get; set; }
        public string traceId { get; set; }
        public Data data { get; set; }

    }

}
