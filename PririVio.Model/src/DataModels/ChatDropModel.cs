namespace PririVio.Model.DataModels
{
    /// <summary>
    /// Drop data for the chat window: user data plus the window rectangle.
    /// </summary>
    public class ChatDropModel
    {
        public UserDataInfo userdata { get; set; }

        public ChatClientRect clientRect { get; set; }
    }

    public class ChatClientRect
    {
        public int width { get; set; }
        public int height { get; set; }
        public int top { get; set; }
        public int left { get; set; }
        /// <summary>
        /// Defaults to 600 unless the caller sets another value.
        /// </summary>
        public int Split { get; set; }=600;
    }

}
