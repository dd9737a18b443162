/*
 * Builds a log line that names a called method and shows its argument serialized to JSON.
 */
using Newtonsoft.Json;

namespace PririVio.ConsoleExportDocument.Common.Log
{
    /// <summary>
    /// 日志辅助类
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// 获取日志内容
        /// </summary>
        /// <param name="name">方法名称</param>
        /// <param name="param">参数</param>
        public static string GetLogContent(string name, object param)
        {
            // Null-valued properties are left out, so an object whose properties are all null
            // serializes as {}. A null argument itself gives the text null.
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            string paramStr = JsonConvert.SerializeObject(param, jsonSerializerSettings);
            return $"调用服务方法：{name} ，参数：{paramStr}";
        }
    }
}
