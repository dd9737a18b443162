namespace GalviRia.Common.RequestArgs.inputArgs
{
   /// <summary>
   /// data is a plain string here, not an object.
   /// </summary>
   public class LoginTokenArg : BaseInputArgs
    {
        //登录类型   pc:pc端登录  web: 网页登录   app:
        public string loginType { get; set; }

        public string data { get; set; }

    }

    public class LoginToken
    {
        /// <summary>
        /// token值
        /// </summary>
        public string token { get; set; }
    }
}
