using System;

namespace GalviRia
{
    /// <summary>
    /// String constants for message types and statuses, plus a check whether a given type is one of
    /// them.
    /// </summary>
    public class CommonMessage
    {
        #region 定义消息类型
        /// <summary>
        /// 项目部人员邀请
        /// </summary>
        public const string inv_jion = "inv_jion";
        /// <summary>
        /// 项目部人员申请
        /// </summary>
        public const string apply_jion = "apply_jion";

        /// <summary>
        /// 项目部人员移出
        /// </summary>
        public const string deletepimember = "deletepimember";

        /// <summary>
        /// 通用的通知消息
        /// </summary>
        public const string comnotice = "comnotice";

        /// <summary>
        /// 系统消息
        /// </summary>
        public const string systemmesg = "systemmesg";

        /// <summary>
        /// 同意
        /// </summary>
        public const string agree = "agree";

        /// <summary>
        /// 拒绝
        /// </summary>
        public const string refuse = "refuse";
        /// <summary>
        /// 已失效
        /// </summary>
        public const string invalid = "invalid";

        /// <summary>
        /// 当前登陆用户被踢，重新进入客户端
        /// </summary>
        public const string reload = "reload";

        /// <summary>
        /// 在项目部中删除了当前登陆用户
        /// </summary>
        public const string delporjmember = "delporjmember";

        /// <summary>
        /// 因无效申请(已失效)会自动更改成该状态 未添加 false
        /// </summary>
        [Obsolete]
        public const string addFailed = "addFailed";
        #endregion
        /// <summary>
        /// 返回消息类型是否为以上其中之一
        /// </summary>
        /// <returns></returns>
        public static bool IsCommon(string type)
        {
            // Null or empty input throws instead of returning false, so callers must check first.
            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentNullException("type is null or empty");
            }

            // Comparison is ordinal and case-sensitive. The obsolete addFailed is not in this
            // list, so it returns false. A new type constant must also be added here to be
            // recognized.
            if (type.Equals(inv_jion) || type.Equals(apply_jion) || type.Equals(deletepimember) || type.Equals(comnotice)||type.Equals(systemmesg)||type.Equals(agree)||type.Equals(refuse)||type.Equals(invalid)||type.Equals(reload)||type.Equals(delporjmember))
                return true;
            else
                return false;
        }
    }
}
