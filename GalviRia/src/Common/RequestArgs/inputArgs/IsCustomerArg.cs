using System.Collections.Generic;

namespace GalviRia.Common.RequestArgs.inputArgs
{
    /// <summary>
    /// 在线状态
    /// </summary>
    public class IsCustomerArg : BaseInputArgs
    {
        
        public Customer data { get; set; }

        public string loginType { set; get; } = "pc";
    }
    /// <summary>
    /// Starts as an empty list, so it serializes as [] and is never null unless reassigned.
    /// </summary>
    public class Customer
    {
        //! crm 账户 ,类型 array ,规则 is_array , "crmIds"="13134,21111"
        public List<string> crmIds { get; set; } = new List<string>();
    }
    


    /// <summary>
    ///数据
    /// </summary>
    public class CustomerData
    {
        /// <summary>
        ///id 
        /// </summary>
        public string id { get; set; }

        /// <summary>
        ///crm id 
        /// </summary>
        public string crmId { get; set; }

        /// <summary>
        ///web 最后登录 时间
        /// </summary>
        public string webOnline { get; set; }

        /// <summary>
        ///pc 最后登录 时间
        /// </summary>
        public string pcOnline { get; set; }

        /// <summary>
        ///app 最后登录 时间
        /// </summary>
        public string appOnline { get; set; }

        /// <summary>
        ///android 最后登录 时间
        /// </summary>
        public string androidOnline { get; set; }

        /// <summary>
        ///ios 最后登录 时间
        /// </summary>
        public string iosOnline { get; set; }

        /// <summary>
        ///web 在线 次数
        /// </summary>
        public int onlineCounter { get; set; }

        /// <summary>
        ///云端在线状态 1web在线，2pc在线，4app在线，8安卓在线，16ios在线 
        /// </summary>
        public int onlineStatus { get; set; }

        /// <summary>
        ///用户头像
        /// </summary>
        public string userImg { get; set; }

        /// <summary>
        ///用户身份 （1：客户经理）
        /// </summary>
        public int userIdentity { get; set; }


        /// <summary>
        ///用户在线状态 (0不在线，1在线)
        /// </summary>
        public int isOnline { get; set; }

        /// <summary>
        ///用户昵称
        /// </summary>
        public string userName { get; set; }

    }


}
