/*
 * Wraps a member key and a change type in data; the type is a string even though its listed codes
 * are numbers.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
     public class EditCustStatusInputArgs : BaseInputArgs
    {
        public CutsStatusData data { get; set; }
    }

    public class CutsStatusData
    {
        //! 企业成员key ，标识唯一性
        public string crmId { get; set; }

        //! 修改类型 1: 修改在线状态，2：修改默认洞察时间，3：修改用户共享上限，4：修改企业共享上限 5查询用户的客户端在线情况
        public string type { get; set; }
    }

}
