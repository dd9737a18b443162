/*
 * Describes the login result: data holds the user summary, token, project id, version hint, a
 * grayscale list, QR code state and a fuller Info profile, while Urls holds a UrlPramater. Most
 * values arrive as strings, including flags such as isNewUser and isCustomerService, so
 * comparisons must use string literals such as "1".
 */
using System.Collections.Generic;

namespace GalviRia.Common.RequestArgs.outputArgs
{
    public class LoginOutputArgs : BaseOutputArgs
    {
        public LoinOutUser data { get; set; }

        public UrlPramater Urls { get; set; }
    }

    public class LoinOutUser
    {
        public Userinfo userinfo { get; set; }

        public string projectId { get; set; }

        public string token { get; set; }

        public string versionHint { get; set; }

        /// <summary>
        /// Each item pairs a v string with a url string; the list stays null unless it is assigned.
        /// </summary>
        public List<GrayscaleListItem> grayscaleList { get; set; }

        public LoginQRCode loginQRCode { get; set; }

        public Info info { get; set; }

        public string isNewUser { get; set; }
    }

    public class GrayscaleListItem
    {
        public string v { get; set; }
        public string url { get; set; }
    }

    public class Userinfo
    {
        public string id { get; set; }
        public string name { get; set; }
        public string userImg { get; set; }
        public string loginTime { get; set; }
        public string crmId { get; set; }

        public string isCustomerService { get; set; }// 是否为视频号客户（1 是，2 不是）

        
    }
    public class LoginQRCode
    {
        public string id { get; set; }
        public string uniqueCode { get; set; }
        public string crmId { get; set; }
        public string buildTime { get; set; }
        public string expiredTime { get; set; }
        public string loginType { get; set; }
        /// <summary>
        /// expired and status are the only ints in this type; buildTime and expiredTime stay
        /// strings.
        /// </summary>
        public int expired { get; set; } //是否过期
        public int status { get; set; }
    }
    public class Info
    {
        public int id { get; set; }
        public string crmId { get; set; }
        public string userName { get; set; }
        public string userImg { get; set; }
        public string userPhone { get; set; }
        public string userCompany { get; set; }
        public string userDept { get; set; }
        public string userPosition { get; set; }
        public string isServerStaff { get; set; }
        public string serverStaffRoleName { get; set; }
        public string userHeadImgColor { get; set; }
        public string userHeadImgText { get; set; }


    }

    /// <summary>
    /// UserMsg spells orgid and projectid in lowercase, unlike projectId on LoinOutUser, so code
    /// that matches names by exact case treats them as different.
    /// </summary>
    public class UserMsg
    {
        public string crmId { get; set; }
        public string userid { get; set; }
        public string name { get; set; }
        public string orgid { get; set; }
        public string projectid { get; set; }

    }
}
