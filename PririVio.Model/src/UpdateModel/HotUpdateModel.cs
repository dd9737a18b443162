namespace PririVio.Model.UpdateModel
{
    using PririVio.Model.Emun;

    /// <summary>
    /// Request body for a hot-update query. Fields are lowercase so the JSON names match without
    /// attributes.
    /// </summary>
    public class HotUpdateModel
    {
        /// <summary>
        /// client type
        /// 0本端 1内网端
        /// </summary>
        public int clientType { get; set; }
        /// <summary>
        /// 0测试环境 1是生产环境 2其他环境
        /// </summary>
        public string updateEnv { get; set; }
        /// <summary>
        /// Sent as a plain version string; this model does not parse or compare it.
        /// </summary>
        public string clientRelyVersion { get; set; }
    }
    /// <summary>
    /// Response envelope for a hot-update query. The name is generic, so qualify it by namespace if
    /// another Result is in scope.
    /// </summary>
    public class Result
    {
        public string msg { get; set; }
        public int code { get; set; }
        public string traceId { get; set; }
        /// <summary>
        /// Set to a fresh instance, so data is not null after construction. A JSON null can still
        /// overwrite it.
        /// </summary>
        public HotUpdateResultModel data { get; set; } = new HotUpdateResultModel();
    }
    /// <summary>
    /// One hot-update package record. clientType is a string here but an int in the request and
    /// message models.
    /// </summary>
    public class HotUpdateResultModel
    {
        public int id { get; set; }
        public string versionName { get; set; }
        public string version { get; set; }
        public string clientType { get; set; }
        /// <summary>
        /// 0外网地址 1内网地址
        /// </summary>
        public int updateModel { get; set; }
        /// <summary>
        /// 0测试环境 1是生产环境 2其他环境
        /// </summary>
        public int updateType { get; set; }
        /// <summary>
        /// 0 测试环境 1是生产环境
        /// </summary>
        public string updateEnv { get; set; }
        /// <summary>
        /// 是Win32架构还是x64架构
        /// </summary>
        public int chipType { get; set; }
        public string desc { get; set; }
        /// <summary>
        /// Default used when the response gives no packagePath. Any value from the server replaces
        /// it.
        /// </summary>
        public string packagePath { get; set; } = "https://www.sample-portal.example";
        /// <summary>
        /// Times stay as the strings the server sends. Nothing here parses them.
        /// </summary>
        public string createTime { get; set; }
        public string updateTime { get; set; }
    }
    /// <summary>
    /// Update notice pushed to the client, describing the package and where it is placed.
    /// </summary>
    public class HotUpdateMessageModel
    {
        public int clientType { get; set; }
        /// <summary>
        /// 热更新的形式 兼容市面的热更新模式
        /// 0外网 1内网
        /// </summary>
        public int updateMode { get; set; }
        /// <summary>
        /// Environmental lable
        /// </summary>
        public string updateEnv { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string version { get; set; }
        /// <summary>
        /// Same meaning as HotUpdateResultModel.chipType. Only the int value travels.
        /// </summary>
        public int chipType { get; set; }
        public string content { get; set; }
        /// <summary>
        /// 是否是文件夹
        /// </summary>
        public int updateType { get; set; }
        /// <summary>
        /// Target location for the unpacked package. This model does not check it.
        /// </summary>
        public string pathTo { get; set; }
        /// <summary>
        /// 更新包路径
        /// </summary>
        public string packagePath { get; set; }
    }
    /// <summary>
    /// Entry points of the hosted pages. Only IndexHtml has a default, so the others stay null
    /// until assigned.
    /// </summary>
    public class HotHostHtml
    {
        public string IndexHtml { get; set; } = "https://www.sample-portal.example";
        public string ImChatPhotoPreviewHtml { get; set; }
        public string InternalMsgHtml { get; set; }
        public string ChatFreeWindowHtml { get; set; }
        public string DocFreeWindowHtml { get; set; }
    }
}
