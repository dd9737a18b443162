/*
 * Plain key and value string pair with no Id member.
 */
namespace PririVio.Model
{
    public class Sys_config
    {
        public string key { get; set; }

        public string value { get; set; }
    }
}
