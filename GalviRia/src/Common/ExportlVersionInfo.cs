namespace GalviRia.Common
{
    /// <summary>
    /// Version export request; Id and rfsId identify the cloud file and the working-paper file
    /// respectively.
    /// </summary>
    public class ExportlVersionInfo
    {
        /// <summary>
        /// 文件Id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 文件docId
        /// </summary>
        public string docId { get; set; }
        /// <summary>
        /// 版本名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 底稿文件id
        /// </summary>
        public string rfsId { get; set; }
        /// <summary>
        /// 源目录
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// 用户参数
        /// </summary>
        public PririVio.Model.UserDataInfo userdata { get; set; }
    }
}
