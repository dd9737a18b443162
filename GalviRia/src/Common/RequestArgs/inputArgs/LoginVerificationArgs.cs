/*
 * Sends a mobile number and area code under data, while cipher and publicKey sit on the wrapper
 * itself rather than inside data.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
   public class LoginVerificationArgs : BaseInputArgs
    {
        public LoginVerificationArgsData data { get; set; }
        public string cipher { get; set; }
        public string publicKey { get; set; }
    }

    
    public class LoginVerificationArgsData
    {
        //手机号
        public string mobile { get; set; }
        //手机区号
        public string internationalAreaCode { get; set; }

    }
}
