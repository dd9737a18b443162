/*
 * Sends a single hashCode string under data, plus the inherited userdata.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
    public class GlobalChatSendFileInputArgs: BaseInputArgs
    {
        public DataContent data { get; set; }

    }

    public class DataContent
    {
        public string hashCode { get; set; }
    }

}
