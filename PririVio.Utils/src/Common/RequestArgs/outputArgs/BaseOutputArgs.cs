/*
 * Common response fields, a message and a code, both strings.
 */
namespace GalviRia.Common.RequestArgs.outputArgs
{
    public class BaseOutputArgs
    {
        public string msg { get; set; }
        public string code { get; set; }
    }
}
