using System.Runtime.InteropServices;

namespace PririVio.UpdateProgram.NetWork
{
    /// <summary>
    /// Asks WinINet whether the machine has an internet connection.
    /// </summary>
    class InternetGetConnected
    {
        const int INTERNET_CONNECTION_MODEM = 1;     //Local system uses a modem to connect to the Internet.
        const int INTERNET_CONNECTION_LAN = 2;       //Local system uses a local area network to connect to the Internet.
        /// <summary>
        /// The second argument is reserved and passed as 0.
        /// </summary>
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
        /// <summary>
        /// True only when the call succeeds and its flags show a modem or LAN connection. Any other
        /// flag combination gives false.
        /// </summary>
        public static bool LocalConnectionStatus()
        {
            int dwFlag = 0;
            if (!InternetGetConnectedState(ref dwFlag, 0))
            {
                return false;
            }
            else
            {
                if ((dwFlag & INTERNET_CONNECTION_MODEM) != 0)       //Local system uses a modem to connect to the Internet.
                {
                    return true;
                }
                else if ((dwFlag & INTERNET_CONNECTION_LAN) != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }
    }
}
