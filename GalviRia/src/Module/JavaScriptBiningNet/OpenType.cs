namespace GalviRia.Module.JavaScriptBiningNet
{
    /// <summary>
    /// 文件打开方式（ProgressAsyncToJsModel.OpenType）
    /// </summary>
    public enum OpenType
    {
        /// <summary>
        /// 仅本地打开
        /// </summary>
        onlylocalOpen = 1,
        /// <summary>
        /// 下载最新版本后打开编辑
        /// </summary>
        updateOpen = 2
    }
}
