namespace PririVio.Model.Emun
{
    /// <summary>
    /// 传输状态
    /// </summary>
    public enum TransferState
    {
        /// <summary>
        /// 暂停传输
        /// </summary>
        Pause = 0,
        /// <summary>
        /// 等待传输
        /// </summary>
        Wait,
        /// <summary>
        /// 准备传输，如获取文件大小，及其他预处理工作
        /// </summary>
        Prepare,
        /// <summary>
        /// 正在传输
        /// </summary>
        OnTransfer,
        /// <summary>
        /// 传输成功
        /// </summary>
        Successed,
        /// <summary>
        /// 传输失败
        /// </summary>
        Error,
        /// <summary>
        /// 重复上传
        /// </summary>
        Repeat

    }
}
