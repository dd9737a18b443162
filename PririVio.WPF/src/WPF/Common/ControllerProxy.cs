using System;
using System.Collections.Generic;

namespace PririVio.WPF.Common
{
    /// <summary>
    /// 传输面板执行命令的入口，主程序启动时放入各控制器
    /// </summary>
    public static class ControllerProxy
    {
        public static ICmdExecutor UploadCmdExecutor { get; set; }
        public static ICmdExecutor DownloadCmdExecutor { get; set; }
        public static IFinishedCmdExecutor FinishedItemCmdExecutor { get; set; }
    }

    /// <summary>
    /// 上传、下载任务的命令
    /// </summary>
    public interface ICmdExecutor
    {
        void Resume(Guid taskId);
        void Pause(Guid taskId);
        void Cancel(Guid taskId);
        void Location(Guid taskId);
        void CancelAll();
        void PauseAll();
        void StartAll();
        void LoadLocalTask();
        void LoadRemainingTask(int remainingCount);
        List<Guid> GetOnTrasnferIds();
    }

    /// <summary>
    /// 已完成项的命令
    /// </summary>
    public interface IFinishedCmdExecutor
    {
        void DelAll();
        void LoadFinishedTask();
    }
}
