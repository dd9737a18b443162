namespace PririVio.Model.MsgCls
{
    /// <summary>
    /// Routing fields shared by every pushed message. Read type first to choose which subclass to
    /// deserialize into.
    /// </summary>
    public class BaseMsg
    {
        public string source { get; set; }
        public string type { get; set; }
        public string orgId { get; set; }
    }
}
