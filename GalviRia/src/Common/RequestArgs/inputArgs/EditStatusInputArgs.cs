/*
 * Pairs a member key with a status string, while token, userId, projectId and loginType sit on the
 * wrapper as public fields beside the data property.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
   public class EditStatusInputArgs:BaseInputArgs
    {
        public string token;
        public string userId;
        public string projectId;
        public StatusData data { get; set; }

        public string loginType="pc";
    }

    public  class StatusData
    {
        public string crmId { get; set; }

        public string status { get; set; }
    }
}
