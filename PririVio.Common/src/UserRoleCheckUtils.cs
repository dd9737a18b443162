/*
 * Checks whether the current Windows identity is in the built-in Administrators role.
 */
using System;
using System.Security.Principal;

namespace PririVio.Common
{
    public static class UserRoleCheckUtils
    {
        /// <summary>
        /// 是否是管理员身份
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static bool? OsCurrentUserIsAdministrator(out Exception ex)
        {
            // result stays null when anything throws, so callers can tell "could not check" (null,
            // ex set) apart from a definite false.
            bool? result = null;
            ex = null;
            try
            {
                //获取操作系统身份信息  
                WindowsIdentity current = WindowsIdentity.GetCurrent();
                //Windows用户安全信息  
                WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
                result = windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception e)
            {
                ex = e;
            }
            return result;
        }


    }
}
