/*
 * Row view model for a download task, exposing four commands that each take the task's Guid as the
 * command parameter and pass it to DownloadCmdExecutor to resume, pause, cancel or locate the
 * task. Cancelling first asks for confirmation and does nothing if the user declines.
 */
using System;
using System.Windows.Input;
using PririVio.WPF.Common;
using PririVio.WPF.Command;
using static PririVio.WPF.Common.ControllerProxy;
using PririVio.WPF.Windows;
using System.Windows;
using PririVio.TransferBoard.ViewModels;

namespace PririVio.WPF.ViewModels
{
    public class DownloadItemViewModel : TransferItemViewModel
    {
        /// <summary>
        /// The parameter is cast straight to Guid, so a binding that passes anything else throws
        /// InvalidCastException when the command runs.
        /// </summary>
        public ICommand StartCmd { get; } = new RelayCommand((object p) => DownloadCmdExecutor.Resume((Guid)p));
        public ICommand PauseCmd { get; } = new RelayCommand((object p) => DownloadCmdExecutor.Pause((Guid)p));
        public ICommand CancelCmd { get; } = new RelayCommand((object p) =>
        {
            var isDetermine = DialogService.ShowConfrimDialog("提示", "是否确定取消下载任务?", "关闭", "确定取消", 96);
            if (!isDetermine) return;
            DownloadCmdExecutor.Cancel((Guid)p);
        }
    );
        /// <summary>
        /// Any exception from Location is caught and dropped, so a failed locate shows no error to
        /// the user.
        /// </summary>
        public ICommand LocateCmd { get; } = new RelayCommand((object p) => {
            try
            {
                DownloadCmdExecutor.Location((Guid)p);
            }
            catch (Exception)
            {
            }
        });
    }
}
