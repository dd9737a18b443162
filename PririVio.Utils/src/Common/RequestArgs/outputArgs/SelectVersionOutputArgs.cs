/*
 * Returns one version record under data, with version, type, url, hash and includeWeb all as
 * strings.
 */
using System;

namespace GalviRia.Common.RequestArgs.outputArgs
{
    public class SelectVersionOutputArgs : BaseOutputArgs
    {

        public VersionInfo data { get; set; }
    }

    /// <summary>
    /// version is a string, so ordinal comparison misorders releases ("1.10" sorts before "1.9");
    /// parse it before comparing.
    /// </summary>
    public class VersionInfo
    {
        public string id { get; set; }

        /*版本号*/
        public string version { get; set; }

        /*创建时间*/
        public string createTime { get; set; }

        /*版本更新说明*/
        public string descr { get; set; }

        /*升级类型:
        强制-QZ；
        更新-GX；
        静默-JM；
        修复-XF；*/
        public string type { get; set; }

        /*下载链接*/
        public string url { get; set; }

        //hash值
        public string HashCode { get; set; }

        /// <summary>
        /// This is also a string code, so test it against "0" or "1" text.
        /// </summary>
        public string includeWeb { get; set; } //包含前端标识（0包含，1不包含）
    }
}
