/*
 * Carries the member crmId and a logout time string under data, with loginType preset to "pc" as a
 * property.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
    public class LogOutInputArgs : BaseInputArgs
    {


        public LogOutInfo data { get; set; }

        public string loginType { set; get; } = "pc";
    }


    public class LogOutInfo
    {
        //登录用户唯一标识
        public string crmId { get; set; }

        //退出时间
        public string datetime { get; set; }
    }
}
