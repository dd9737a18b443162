namespace PririVio.Model.UpdateModel
{
    /// <summary>
    /// Result of an update check: whether to update, and when the install should run.
    /// </summary>
    public class UpdateResultModel
    {
        /// <summary>
        /// 是否需要更新
        /// </summary>
        public bool IsUpdate { get; set; }

        /// <summary>
        /// 是否定时安装的类型
        /// </summary>
        public UpdateTimerType Timer { get; set; }
    }
}
