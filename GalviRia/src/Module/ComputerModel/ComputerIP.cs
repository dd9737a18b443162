/*
 * Request payload that sends the client machine's system details, login terminal, IPv6 and MAC
 * address under data, next to the shared input arguments.
 */
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia.Module.ComputerModel
{
    public class ComputerModel : BaseInputArgs  // 计算机型号
    {
        public CompMsg data { get; set; }
    }
    public class CompMsg
    {   //系统类型
        public string systemType { get; set; }
        //系统名称
        public string systemName { get; set; }
        // 系统号
        public string systemId { get; set; }
        //登陆的终端类型
        public string loginTerminal { get; set; }
        //ipv6
        public string ipv6 { get; set; }
        //终端系统
        public string terminalSystem { get; set; }
        //mac地址
        public string macAddr { get; set; }
    }
}
