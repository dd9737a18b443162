/*
 * Schedules upload or download transfer tasks across three lists (waiting, in transfer and frozen)
 * and lets at most five run at once. Public button handlers and the tasks' own finish and stop
 * callbacks move tasks between the lists while holding one lock. They then refill free slots from
 * the waiting list through AvailableTaskCheck and publish the new counts. Pause, PauseAll, Resume
 * and StartAll also publish batch state events for the affected ids, and the bulk operations do
 * their work on the thread pool.
 */
using Prism.Events;
using GalviRia.Trasnfer.Tasks;
using PririVio.Model.Emun;
using PririVio.Model.EventModels.Transfer;
using PririVio.SeqNlog;
using PririVio.Utils;
using PririVio.Utils.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalviRia.Trasnfer.Controllers
{
    /// <summary>
    /// 传输管理控制器基类
    /// </summary>
    public abstract class TransfeControllerBase<T> where T : TransfeTaskBase
    {
        /// <summary>
        /// 管理控制器类型（上传/下载）
        /// </summary>
        public TaskType Type { set; get; }

        /// <summary>
        ///待传输列表（队列）
        /// </summary>
        internal List<T> WaitingList { private set; get; } = new List<T>();
        /// <summary>
        /// 传输暂停列表(队列）
        /// </summary>
        internal List<T> FreezeList { private set; get; } = new List<T>();
        /// <summary>
        /// 传输中列表（队列）
        /// </summary>
        internal List<T> OnTransferList { private set; get; } = new List<T>();
        /// <summary>
        /// Guards all three lists. Every method here that changes them does so inside this lock,
        /// and AvailableTaskCheck and AddOnTransferMethod are only called from code that already
        /// holds it.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Counts waiting and in-transfer tasks together as activated. For example, 2 waiting, 5 in
        /// transfer and 3 frozen publish Activated 7, Freeze 3 and Allcount 10.
        /// </summary>
        private void ReportCount()
        {
            EventHelper.GetEvent<TransferCountChangedEvent>().Publish(new TransferCountChangedMessage()
            {
                Type = this.Type,
                Activated = WaitingList.Count + OnTransferList.Count,
                Freeze = FreezeList.Count,
                Allcount = WaitingList.Count + OnTransferList.Count + FreezeList.Count
            });
        }

        /// <summary>
        /// Keeps starting tasks until five are in transfer or the waiting list is empty. Each
        /// started task runs on the thread pool.
        /// </summary>
        internal void AvailableTaskCheck()
        {
            while (OnTransferList.Count < 5 && WaitingList.Any())
            {
                var task = AddOnTransferMethod();
                if (task != null)
                {
                    // StartAsync receives a finish and a stop callback that capture this task, so
                    // the later OnTransferFinished or OnTransferStop call acts on the right item.
                    Task.Run(() => task.StartAsync(() => OnTransferFinished(task), () => OnTransferStop(task)));
                }
                else
                {
                    // AddOnTransferMethod yields null while the waiting list is still non-empty
                    // when its top candidate is not Activated or an error occurred, so without
                    // this exit the loop would never end.
                    return;
                }
            }
        }

        /// <summary>
        /// 添加的当前传输(由总任务处理)
        /// </summary>
        internal T AddOnTransferMethod()
        {
            try
            {
                if (WaitingList.Count > 0)
                {
                    // Picks the waiting task with the largest transferred fraction, breaking ties
                    // by lowest Index; a task with null sizes or a TotalSize of 0 scores 0.
                    // Example: 30 of 60 bytes scores 0.5 and beats a fresh task scoring 0.
                    var task =
                        WaitingList.OrderByDescending(x => (x.TotalSize != null && x.TransferdSize != null && x.TotalSize != 0) ? (double)x.TransferdSize.Value / x.TotalSize.Value : 0)
                        .ThenBy(x => x.Index)
                        .FirstOrDefault()
                        ;
                    if (task != null)
                    {
                        // Only the top-ranked task is considered, so a non-Activated task at the
                        // top stops every other waiting task from being promoted in this call.
                        if (task.State != TransferState.Activated)
                            return null;
                        WaitingList.Remove(task);
                        OnTransferList.TryAdd(task);
                        return task;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
            return null;
        }

        /// <summary>
        /// 添加任何暂停任务
        /// </summary>
        internal void AddToFreeze(List<T> tasks)
        {
            lock (locker)
            {
                // Tasks are only recorded here; none is stopped or started.
                FreezeList.AddRange(tasks);
                ReportCount();
            }
        }
        /// <summary>
        /// 添加任务至队列
        /// </summary>
        internal void AddToWait(params T[] tasks)
        {
            lock (locker)
            {
                foreach (var v in tasks)
                {
                    WaitingList.TryAdd(v);
                    // The state must be Activated before AvailableTaskCheck runs, because
                    // AddOnTransferMethod will not start a task in any other state.
                    v.State = TransferState.Activated;
                    v.ReportState(null, null);
                }
                // Slots are filled while the lock is still held and counts are reported
                // afterwards, so the counts include the tasks just started.
                AvailableTaskCheck();

                ReportCount();
            }
        }

        #region 对各个列队操作

        private void OnTransferFinished(params T[] tasks)
        {
            lock (locker)
            {
                foreach (var v in tasks)
                {
                    // A late finish callback for a task that Cancel, CancelAll or PauseAll already
                    // took out leaves the lists alone; otherwise the freed slot is refilled at
                    // once.
                    if (OnTransferList.Contains(v))
                    {
                        OnTransferList.Remove(v);
                        AvailableTaskCheck();
                    }

                }
                ReportCount();
            }
        }

        private void OnTransferStop(params T[] tasks)
        {
            lock (locker)
            {
                foreach (var v in tasks)
                {
                    if (OnTransferList.Contains(v))
                    {
                        OnTransferList.Remove(v);
                        // A stopped task moves to the frozen list unless something already took it
                        // out of the in-transfer list, in which case it is not frozen.
                        FreezeList.TryAdd(v);
                    }
                    AvailableTaskCheck();
                }
                ReportCount();
            }
        }
        #region 按钮

        /// <summary>
        /// 取消任务
        /// </summary>
        public T Cancel(Guid taskId)
        {
            lock (locker)
            {
                // The lists are tried in this order: in transfer, then waiting, then frozen. The
                // first non-null result is stopped and returned, and null from all three means no
                // match and nothing is reported.
                var res = OnTransferList.TakeOut(x => x.TaskId == taskId)
               ?? WaitingList.TakeOut(x => x.TaskId == taskId)
               ?? FreezeList.TakeOut(x => x.TaskId == taskId);
                if (res != null)
                {
                    res.Stop();
                    ReportCount();
                }
                return res;
            }
        }
        /// <summary>
        /// 取消全部任务
        /// </summary>
        public void CancelAll()
        {
            Task.Run(() =>
            {
                lock (locker)
                {
                    var res = OnTransferList.ToList();
                    // The list is cleared before the tasks are stopped, so any finish or stop
                    // callback they raise finds them absent and neither refills slots nor freezes
                    // them.
                    OnTransferList.Clear();
                    foreach (var v in res)
                    {
                        v.Stop();
                    }
                    if (Type == TaskType.Downlooad)
                    {
                        try
                        {
                            // For downloads, each stopped task is cast to OssDownloadTask to
                            // remove its temporary files. Any exception is swallowed and ends
                            // cleanup for the rest of the list.
                            res.ForEach(x => (x as OssDownloadTask).CleanTempFiles());
                        }
                        catch (Exception)
                        { }
                    }
                    // Waiting and frozen tasks are dropped without Stop being called on them.
                    WaitingList.Clear();
                    FreezeList.Clear();
                    ReportCount();
                }
            });
        }
        /// <summary>
        /// 暂停任务
        /// </summary>
        public void Pause(Guid taskId)
        {
            lock (locker)
            {
                List<Guid> list = new List<Guid>().ToList();
                list.Add(taskId);
                EventHelper.GetEvent<BatchTransferStateChangedEvent>().Publish(new BatchTransferStateChangedMessage()
                {
                    Ids = list,
                    Type = Type,
                    State = TransferState.Deactivated
                });
                // A running, unfinished task is only stopped here; it leaves OnTransferList only
                // when OnTransferStop or OnTransferFinished handles it. An in-transfer task that
                // has finished is left alone, and a task already frozen needs no move.
                var res = OnTransferList.FirstOrDefault(x => x.TaskId == taskId);
                if (res != null && (!res.HasFinishedTransferd))
                {
                    res.Stop();
                }
                else
                {
                    if (res == null)
                    {
                        res = WaitingList.FirstOrDefault(x => x.TaskId == taskId);
                        if (res != null)
                        {
                            WaitingList.Remove(res);
                            FreezeList.Add(res);
                        }
                    }
                }
                ReportCount();
            }
        }
        /// <summary>
        /// 暂停全部任务
        /// </summary>
        public void PauseAll()
        {
            Task.Run(() =>
          {
              lock (locker)
              {
                  // Both queries are lazy. receiverIds is read after TryAddRange below, so the
                  // published ids include the in-transfer tasks being frozen as well as those
                  // frozen earlier.
                  var receiverIds = FreezeList.Select(x => x.TaskId);
                  var list = OnTransferList.Where(x => !x.HasFinishedTransferd);
                  FreezeList.TryAddRange(list);

                  foreach (var x in list)
                  {
                      x.State = TransferState.Deactivated;
                      x.Stop();
                  }
                  EventHelper.GetEvent<BatchTransferStateChangedEvent>().Publish(new BatchTransferStateChangedMessage()
                  {
                      Ids = receiverIds.ToList(),
                      Type = Type,
                      State = TransferState.Deactivated
                  });
                  // ids2 is read before WaitingList is cleared, so it lists exactly the waiting
                  // tasks moved to FreezeList below.
                  var ids2 = WaitingList.Select(x => x.TaskId);
                  WaitingList.ForEach(x => { x.State = TransferState.Deactivated; });
                  EventHelper.GetEvent<BatchTransferStateChangedEvent>().Publish(new BatchTransferStateChangedMessage()
                  {
                      Ids = ids2.ToList(),
                      Type = Type,
                      State = TransferState.Deactivated
                  });
                  var wlist = WaitingList.ToList();
                  WaitingList.Clear();
                  FreezeList.AddRange(wlist);
                  // Clearing after the stops means any callbacks from those tasks find them gone
                  // once the lock is released. In-transfer tasks that had already finished are
                  // dropped rather than frozen.
                  OnTransferList.Clear();
                  ReportCount();
              }
          });
        }
        /// <summary>
        /// 开始任务
        /// </summary>
        public void Resume(Guid taskId)
        {
            lock (locker)
            {
                List<Guid> list = new List<Guid>().ToList();
                list.Add(taskId);
                EventHelper.GetEvent<BatchTransferStateChangedEvent>().Publish(new BatchTransferStateChangedMessage()
                {
                    Ids = list,
                    Type = Type,
                    State = TransferState.Activated
                });
                try
                {
                    // The id event above is published first. Only when FreezeList is non-empty is
                    // the task taken out and queued as Activated, or a CancelDownloadItemEvent
                    // published if no frozen task has the id. An empty frozen list skips both, and
                    // exceptions are swallowed.
                    if (FreezeList.Count > 0)
                    {
                        var t = FreezeList[0];
                        if (t != null)
                        {
                            var res = FreezeList.TakeOut(x => x.TaskId == taskId);
                            if (res != null)
                            {
                                WaitingList.TryAdd(res);
                                res.State = TransferState.Activated;
                            }
                            else
                            {
                                EventHelper.GetEvent<CancelDownloadItemEvent>().Publish(new CancelDownloadItemMessage(taskId));
                            }
                            AvailableTaskCheck();
                            ReportCount();

                        }
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 开始所有任务
        /// </summary>
        public void StartAll()
        {

            Task.Run(() =>
            {
                lock (locker)
                {
                    Logger.Default.Debug("@开始全部任务。");
                    var idlist = FreezeList.Where(x => x != null).Select(x => x.TaskId).ToList();
                    // Every frozen task is set Activated before being appended to the waiting
                    // list, so AvailableTaskCheck below can start them in the same pass.
                    FreezeList.ForEach(x => { x.State = TransferState.Activated; });
                    EventHelper.GetEvent<BatchTransferStateChangedEvent>().Publish(new BatchTransferStateChangedMessage()
                    {
                        Ids = idlist,
                        Type = Type,
                        State = TransferState.Activated
                    });
                    var list = FreezeList.ToList();
                    WaitingList.AddRange(list);
                    FreezeList.Clear();

                    AvailableTaskCheck();
                    ReportCount();
                    Logger.Default.Debug("@暂停全部任务。");
                }
            });
        }
        #endregion


        /// <summary>
        /// 按guid查找任务项
        /// </summary>
        public T FindItem(Guid guid)
        {
            lock (locker)
            {
                // Uses the same order as Cancel, so a task found in more than one list is returned
                // from the earliest.
                var res = OnTransferList.FirstOrDefault(x => x.TaskId == guid);
                if (res == null)
                    res = WaitingList.FirstOrDefault(x => x.TaskId == guid);
                if (res == null)
                    res = FreezeList.FirstOrDefault(x => x.TaskId == guid);
                return res;
            }
        }

        public List<Guid> GetOnTrasnferIds()
        {
            lock (locker)
            {
                // The ids are copied under the lock, so the caller holds a snapshot that later
                // list changes do not alter.
                return OnTransferList.Select(x => x.TaskId).ToList();
            }
        }



        #endregion
    }
}
