/*
 * Carries one message-like record whose members, including ids, flags and sendTime, are all
 * strings.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
    public class UserApplyInputArgs : BaseInputArgs
    {
        public userdata data { get; set; }

    }

    /// <summary>
    /// This type named userdata is separate from the inherited userdata property, which is a
    /// PririVio.Model.UserDataInfo.
    /// </summary>
    public class userdata
    {
        public string sendId { get; set; }

        public string readFlag { get; set; }

        public string isNew { get; set; }

        public string type { get; set; }

        public string acceptId { get; set; }

        public string orgId { get; set; }

        public string push { get; set; }

        public string sendTime { get; set; }

        public string context { get; set; }

        public string id { get; set; }

        public string projectId { get; set; }

        public string operation { get; set; }

    }
}
