/*
 * Defines two code-based login payloads: VerificationLoginArgs sends mobile, authCode and
 * internationalAreaCode flat in data, while VerificationLoginCheckedArgs nests mobile and authCode
 * under userLogin beside environmentType. Both preset loginType to "pc".
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
    /// <summary>
    ///  登录传入参数对象
    /// </summary>
    public class VerificationLoginArgs : BaseInputArgs
    {

        public VerificationArgsLoginData data { get; set; }

        public string loginType { set; get; } = "pc";
    }

    public class VerificationArgsLoginData
    {
        public string mobile { get; set; }
        public string authCode { get; set; }

        //添加手机区号
        public string internationalAreaCode { get; set; }
    }

    public class VerificationLoginCheckedArgs : BaseInputArgs
    {
        public VerificationArgsLoginChekedData data { get; set; }

        public string loginType { set; get; } = "pc";

    }


    public class VerificationArgsLoginChekedData
    {
        public VerificationArgsLoginChekedUserData userLogin { get; set; }

        public int environmentType { get; set; }//权限范围(0:外网  1 ：内网)
    }

    /// <summary>
    /// Unlike VerificationArgsLoginData, this nested type has no internationalAreaCode member.
    /// </summary>
    public class VerificationArgsLoginChekedUserData
    {
        //手机号
        public string mobile { get; set; }
        //验证码
        public string authCode { get; set; }
      
    }
}
