/*
 * Holds server result codes as strings, for comparison against codes parsed from responses.
 */
namespace GalviRia.Common
{
    public class ServerResultCodes
    {
        public ServerResultCodes() { }

        public static string C0 = "0";

        public static string C2007 = "-2007";

        public static string S501 = "-501";
        
        public static string S502 = "-502";

        public static string S591 = "-591";
    }
}
