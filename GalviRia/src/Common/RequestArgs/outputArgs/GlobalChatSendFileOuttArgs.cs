/*
 * Returns a traceId string and, under data, an ossUrl string.
 */
namespace GalviRia.Common.RequestArgs.outputArgs
{
    public class GlobalChatSendFileOuttArgs : BaseOutputArgs
    {
        public string traceId { get; set; }

        public GlobalChatContent data { get; set; }
    }


    public class GlobalChatContent
    {
        public string ossUrl { get; set; }
    }
}
