/*
 * Checks whether the network is reachable in two ways. One pings the fixed address in
 * FIELANGSHENCOM and keeps static counters of consecutive successes and failures. The other asks
 * WinINet whether the machine has any connection. The static fields are shared by all callers and
 * rewritten on each ConnectionNetWork call.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace GalviRia.Util
{
    public class CheckNetWork
    {
        public static string FIELANGSHENCOM = "203.0.113.10";

        /// <summary>
        /// Result of the most recent ConnectionNetWork call; it starts as true before any ping has
        /// run.
        /// </summary>
        public static bool current_status = true;

        /// <summary>
        /// Counts consecutive failures and is reset to 0 by any success, so three failed pings in a
        /// row leave it at 3.
        /// </summary>
        public static int failed_times = 0;

        public static int success_times = 0;

        public static bool ConnectionNetWork()
        {
            try
            {
                Ping ping = new Ping();
                PingReply reply = ping.Send(FIELANGSHENCOM, 20000);
                // A timed-out reply still counts as reachable, so only other statuses or an
                // exception count as failure. The 20000 ms timeout can block the caller for up to
                // 20 seconds.
                if (reply.Status == IPStatus.Success || reply.Status == IPStatus.TimedOut)
                {
                    current_status = true;
                    failed_times = 0;
                    success_times++;
                    return true;
                }
                else
                {
                    current_status = false;
                    success_times = 0;
                    failed_times++;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a host name that cannot be resolved, is handled the same
                // way as a failed reply.
                current_status = false;
                success_times = 0;
                failed_times++;
                return false;
            }

        }


        //制定INTERNET_CONNECTION_MODEM是使用的调制解调器 
        private const int INTERNET_CONNECTION_MODEM = 1;
        //制定INTERNET_CONNECTION_LAN是使用的LAN 
        private const int INTERNET_CONNECTION_LAN = 2;
        //引用winInet.dll的InternetGetConnectedState方法，具体定义请查询msdn 
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
        /// <summary> 
        /// 获取本地网络的连接状态（连接状态或未连） 
        /// </summary> 
        /// <returns>如果以连接返回true,否则返回false</returns> 
        public static bool GetNetConStatus()
        {
            int i = 0;
            //判断是否有网络连接 
            if (!InternetGetConnectedState(ref i, 0))
            {
                return false;
            }
            return true;
        }

        #region 局域网的网络断开连接判断
        /// <summary>
        /// 局域网的网络断开连接
        /// </summary>
        /// <param name="strNetAdd">网址（域名或IP地址）</param>
        /// <returns>true联通false断开</returns>
        private static bool PingNetAddress(string strNetAdd)
        {
            bool blnResult = false;

            Ping ping = new Ping();

            try
            {
                PingReply rest = ping.Send(strNetAdd, 20000);
                // Uses the same reachability rule as ConnectionNetWork, but leaves the shared
                // status and counters untouched.
                if (rest.Status == IPStatus.Success || rest.Status == IPStatus.TimedOut)
                {
                    blnResult = true;
                }
                else
                {
                    blnResult = false;
                }
            }
            catch
            {
                blnResult = false;
            }

            return blnResult;
        }
        #endregion

    }
}
