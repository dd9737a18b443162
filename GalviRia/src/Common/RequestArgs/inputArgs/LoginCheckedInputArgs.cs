/*
 * Nests the username, password and public key under data.user, next to an environmentType int;
 * loginType defaults to "pc".
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
    public class LoginCheckedInputArgs : BaseInputArgs
    {
        public LoginCheckedInfo data { get; set; }

        public string loginType { set; get; } = "pc";

    }
   

    public class LoginCheckedInfo
    {
        /// <summary>
        /// This extra nesting level sets it apart from LoginInputArgs, which keeps the credentials
        /// directly in data.
        /// </summary>
        public LoginUser user { get; set; }

        public int environmentType { get; set; }//权限范围(0:外网  1 ：内网)
    }

    public class LoginUser
    {
        public string username { get; set; }
        public string password { get; set; }
        public string publicKey { get; set; }//公钥
    }
   
}
