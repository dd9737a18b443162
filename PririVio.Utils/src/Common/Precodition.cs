/*
 * Checks whether the network and the server can be reached. LocalConnectionStatus asks WinInet
 * whether a modem or LAN connection exists, PingNet and PingNetOne send an ICMP ping, and TcpTest
 * opens and closes a TCP connection. CheckNetState chains them: it returns -2 at once without a
 * local connection, then pings for port 80 and tries a TCP connect for any other port. CheckPort
 * reads the static SYS_URL, splits an optional port suffix, and reports a blocked port through its
 * out message and the log, returning false on any exception.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using PririVio.SeqNlog;

namespace GalviRia.Common {
    public class Precodition
    {
        /// <summary>
        /// Bit flags in the value WinInet writes to dwFlag; only these two are tested below.
        /// </summary>
        const int INTERNET_CONNECTION_MODEM = 1;
        const int INTERNET_CONNECTION_LAN = 2;

        /// <summary>
        /// 服务器地址（主程序的 ConstOperation.SYS_URL，CheckPort 检查它）
        /// </summary>
        public static string SYS_URL { get; set; }

        [System.Runtime.InteropServices.DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref  int dwFlag, int dwReserved);

        /// <summary>
        /// 本地网络连通性
        /// </summary>
        /// <returns></returns>
        public bool LocalConnectionStatus()
        {
            int Desc = 0;
            if (!InternetGetConnectedState(ref  Desc, 0))
            {
                return false;
            }
            // A successful call whose flags carry neither bit still yields false.
            if ((Desc & INTERNET_CONNECTION_MODEM) !=0)
                return true; 
            if ((Desc & INTERNET_CONNECTION_LAN) != 0)
                return true;
            
           return false;
        }

        /// <summary>
        /// ping指定的地址
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public PingReply PingNet(string address)
        {
            // Any exception while creating or sending the ping, such as an unresolvable host,
            // yields null instead of propagating, so callers must check for null.
            Ping ping = null;
            try
            {
                ping = new Ping();

                PingReply pr = ping.Send(address);

                return pr;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                try
                {
                    if (ping != null)
                    {
                        ((IDisposable)ping).Dispose();
                        ping.Dispose();
                    }
                }
                catch (Exception e)
                {

                }
            }
        }

        /// <summary>
        /// ping指定地址
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool PingNetOne(string address)
        {
            bool isConnect = false;
            PingReply pr = PingNet(address);
            if (pr != null)
            {
                // A timed-out reply still counts as connected; any other status or a null reply
                // gives false.
                if (pr.Status == IPStatus.Success || pr.Status == IPStatus.TimedOut)
                {
                    isConnect = true;
                }
            }

            return isConnect;
        }

        /// <summary>
        /// 检查是否可连通
        /// </summary>
        /// <param name="address"></param>
        /// <param name="port"></param>
        /// <returns>1-可连通 -1地址 -2本地网络 0端口</returns>
        public int CheckNetState(string address, int port = 80)
        {
            int iret = 1;

            if (!LocalConnectionStatus())
            {
                return -2;
            }

            // Port 80 is checked only by ping; any other port by a TCP connect, whose failure
            // yields 0 rather than -1.
            if (port == 80)
            {
                if (!PingNetOne(address))
                {
                    iret = -1;
                }
            }
            else
            {
                iret = TcpTest(address, port) ? 1 : 0;
            }
            return iret;
        }

        /// <summary>
        /// 端口是否可用
        /// </summary>
        /// <param name="hostName">主机名</param>
        /// <param name="port">端口</param>
        /// <returns></returns>
        public bool TcpTest(string hostName, int port)
        {
            bool bResult = false;
            try
            {
                // The TcpClient constructor connects synchronously and throws SocketException when
                // it cannot; that is caught as false, while other exceptions, such as an
                // out-of-range port, reach the caller.
                using (TcpClient tcpClient = new TcpClient(hostName, port))
                {
                    bResult = tcpClient.Connected;
                }
            }
            catch (SocketException ex)
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// 检查服务器端口通道是否连通
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool CheckPort(out string message)
        {
            message = string.Empty;
            try
            {
                // If SYS_URL is null, IndexOf throws, and the catch below logs it and returns
                // false.
                string[] hostIps = new string[] { SYS_URL };
                foreach (string ip in hostIps)
                {
                    string hostName = string.Empty;
                    int port = 80;

                    if (ip.IndexOf(':') < 0)
                    {
                        hostName = ip;
                        port = 80;
                    }
                    else
                    {
                        // A value such as host:8080 gives host and 8080; a non-numeric port makes
                        // Convert throw, which also ends in false.
                        string[] arrPath = ip.Split(new char[1] { ':' });
                        hostName = arrPath[0];
                        port = Convert.ToInt32(arrPath[1]);
                    }
                    //检查端口是否禁用
                    if (!TcpTest(hostName, port))
                    {
                        message = string.Format("服务器{0}端口{1}可能被禁用", hostName, port);
                        Logger.Default.Info(message);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return false;
            }
        }
    }
}
