using System;
using System.Collections.Generic;
using System.Threading;
using Prism.Events;
using PririVio.Model.Emun;
using PririVio.Model.EventModels.Transfer;
using PririVio.TransferBoard.ViewModels;
using PririVio.Utils.Events;
using PririVio.WPF.Common;
using PririVio.WPF.ViewModels;
using Xunit;

namespace PririVio.Tests.Wpf
{
    /// <summary>
    /// The transfer board's view model: counts from TransferCountChangedEvent and the bulk commands,
    /// run against recording executors (the view model is a process-wide singleton).
    /// </summary>
    public class TransferViewModelTests
    {
        private class RecordingExecutor : ICmdExecutor, IFinishedCmdExecutor
        {
            public List<string> Calls = new List<string>();
            public bool Throw;

            private void Call(string name)
            {
                Calls.Add(name);
                if (Throw)
                {
                    throw new InvalidOperationException(name);
                }
            }

            public void Resume(Guid taskId) => Call("Resume");
            public void Pause(Guid taskId) => Call("Pause");
            public void Cancel(Guid taskId) => Call("Cancel");
            public void Location(Guid taskId) => Call("Location");
            public void CancelAll() => Call("CancelAll");
            public void PauseAll() => Call("PauseAll");
            public void StartAll() => Call("StartAll");
            public void LoadLocalTask() => Call("LoadLocalTask");
            public void LoadRemainingTask(int remainingCount) => Call("LoadRemainingTask:" + remainingCount);
            public List<Guid> GetOnTrasnferIds() => new List<Guid>();
            public void DelAll() => Call("DelAll");
            public void LoadFinishedTask() => Call("LoadFinishedTask");
        }

        private static readonly RecordingExecutor download = new RecordingExecutor();
        private static readonly RecordingExecutor upload = new RecordingExecutor();
        private static readonly RecordingExecutor finished = new RecordingExecutor();
        private static readonly object gate = new object();

        /// <summary>
        /// Runs what is posted at once on the poster's thread, one post at a time, as a UI thread
        /// would take them in turn
        /// </summary>
        private class InTurn : SynchronizationContext
        {
            private readonly object turn = new object();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (turn)
                {
                    var old = Current;
                    SetSynchronizationContext(this);
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        SetSynchronizationContext(old);
                    }
                }
            }
        }

        /// <summary>
        /// Built with an InTurn context, so its UIThread subscriptions run on the publisher; the
        /// new engine's tasks of later tests in this process finish on threads of their own and
        /// reach it in turn.
        /// </summary>
        private static TransferViewModel Vm()
        {
            ControllerProxy.DownloadCmdExecutor = download;
            ControllerProxy.UploadCmdExecutor = upload;
            ControllerProxy.FinishedItemCmdExecutor = finished;
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new InTurn());
            try
            {
                return TransferViewModel.Instance;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(old);
            }
        }

        [Fact]
        public void CountMessage_SetsOnlyItsTaskTypesCounts()
        {
            lock (gate)
            {
                var vm = Vm();
                var message = new TransferCountChangedMessage { Type = TaskType.Download, Activated = 2, Freeze = 1, Allcount = 5 };
                // the transfer lists earlier tests made publish both counts every 3 s on their own threads:
                // the first publish makes the path ready, the counts are read right after the second
                EventHelper.GetEvent<TransferCountChangedEvent>().Publish(message);
                vm.UploadActiveCount = 7;
                EventHelper.GetEvent<TransferCountChangedEvent>().Publish(message);
                int[] counts = { vm.DownloadActiveCount, vm.DownloadFreezeCount, vm.DownloadCount, vm.UploadActiveCount };

                Assert.Equal(new[] { 2, 1, 5, 7 }, counts);
            }
        }

        [Fact]
        public void StartAll_DownloadLoadsRemainingAfterListedItems_UploadOnlyStarts()
        {
            lock (gate)
            {
                var vm = Vm();
                vm.DownLoadItems.Clear();
                vm.DownLoadItems.Add(new DownloadItemViewModel());
                vm.DownLoadItems.Add(new DownloadItemViewModel());
                download.Calls.Clear();
                upload.Calls.Clear();

                vm.StartAllDownloadCmd.Execute(null);
                vm.StartAllUploadCmd.Execute(null);

                Assert.Equal(new[] { "LoadRemainingTask:2", "StartAll" }, download.Calls);
                Assert.Equal(new[] { "StartAll" }, upload.Calls);
            }
        }

        [Fact]
        public void BulkCommandFailure_IsSwallowedAndKeepsTheList()
        {
            lock (gate)
            {
                var vm = Vm();
                vm.FinishedItems.Clear();
                vm.FinishedItems.Add(new FinishedItemViewModel { TaskId = Guid.NewGuid() });
                finished.Throw = true;
                download.Throw = true;
                try
                {
                    vm.DeleateAllFinishedCmd.Execute(null);
                    vm.PauseAllDownloadCmd.Execute(null);
                }
                finally
                {
                    finished.Throw = false;
                    download.Throw = false;
                }

                Assert.Single(vm.FinishedItems);
                Assert.Equal(1, vm.FinishedCount);

                vm.DeleateAllFinishedCmd.Execute(null);
                Assert.Empty(vm.FinishedItems);
                Assert.Equal(0, vm.FinishedCount);
            }
        }
    }
}
