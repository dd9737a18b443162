namespace PririVio.Model.XBRLModel
{
    using Newtonsoft.Json;

    /// <summary>
    /// Generic envelope for permission responses: msg, code, traceId and a payload whose type the
    /// caller chooses through T.
    /// </summary>
    public class XbrlEditPriviledgeResponseModel<T>
    {
        /// <summary>
        /// An explicit parameterless constructor lets Json.NET create the object before it fills
        /// the mapped properties.
        /// </summary>
        public XbrlEditPriviledgeResponseModel()
        {
        }

        [JsonProperty("msg")]
        public string Msg { get; set; }

        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("traceId")]
        public string TraceId { get; set; }

        /// <summary>
        /// Left as default(T) when the response has no "data" field, so it is null for reference
        /// types.
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }

    }
}
