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
        Repeat,
        /// <summary>
        /// 传输任务和传输面板使用的状态
        /// </summary>
        None,
        Ready,
        Begin,
        Check,
        Activated,
        Deactivated,
        Invalid,
        Connecting,
        FreezeBecauseNotnet,
        Paused = Pause,
        Waiting = Wait,
        Doning = OnTransfer,
        Completed = Successed,
        Failed = Error,
        排队中 = Wait,
        连接中 = Connecting,
        下载中 = OnTransfer,
        已暂停 = Pause,
        下载失败 = Error,
        网络异常 = FreezeBecauseNotnet

    }
}
