/*
 * Puts username, password, publicKey and autoLoginType directly in data, unlike the checked login
 * args that nest the user one level deeper.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
    public class LoginInputArgs : BaseInputArgs
    {

        public LoginInfo data { get; set; }

        public string loginType { set; get; } = "pc";
    }


    public class LoginInfo
    {
        public string username { get; set; }
        public string password { get; set; }

        public string publicKey { get; set; }//公钥


        public string autoLoginType { set; get; }
    }
}
