namespace PririVio.Model.DataModels
{
    /// <summary>
    /// Notice with a title, text and a URL to open.
    /// </summary>
    public class OfficerNotification
    {
        public string content { get; set; }
        public string url { get; set; }
        public string title { get; set; }
    }
}
