/*
 * Holds the transfer panel's state as one shared instance: the download, upload and finished lists
 * that the views bind to, plus counters. Each pending download or upload is kept twice, in an
 * observable list for display and in a dictionary keyed by task id for lookup, and the add, remove
 * and finish handlers change both. Every change arrives as an event-aggregator message kept alive
 * by a strong reference. Finished items move from a pending list into the finished list. A timer
 * refreshes the speed of tasks that are transferring. The constructor subscribes first, then
 * builds the bulk commands, then loads stored tasks.
 */
using AutoMapper;
using Prism.Events;
using PririVio.Model.DBModels;
using PririVio.Model.EventModels.Transfer;
using PririVio.Repository;
using PririVio.SeqNlog;
using PririVio.Utils.Events;
using PririVio.WPF.Command;
using PririVio.WPF.Common;
using PririVio.WPF.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PririVio.TransferBoard.ViewModels {
  public class TransferViewModel : BindableBase {

    /// <summary>
    /// ExecutionAndPublication lets only one thread run the private constructor. Concurrent first
    /// reads of Instance therefore all get the same object, and the subscriptions and timer below
    /// are created once.
    /// </summary>
    private static  Lazy<TransferViewModel> lazyInstance = new Lazy<TransferViewModel>(() => new TransferViewModel(), LazyThreadSafetyMode.ExecutionAndPublication);

    public static TransferViewModel Instance { get => lazyInstance.Value;  }

    /// <summary>
    /// Each counter setter raises a change notification on every assignment, even when the value is
    /// unchanged; the constructor relies on this to refresh bindings.
    /// </summary>
    public int DownloadCount {
      get { return downloadCount; }
      set {
        downloadCount = value;
        NotifyPropertyChanged("DownloadCount");
      }
    }

    public int UploadCount {
      get { return uploadCount; }
      set {
        uploadCount = value;
        NotifyPropertyChanged("UploadCount");
      }
    }


    public int FinishedCount {
      get { return finishedCount; }
      set {
        finishedCount = value;
        NotifyPropertyChanged("FinishedCount");
      }
    }

    public int DownloadActiveCount {
      get { return downloadActiveCount; }
      set {
        downloadActiveCount = value;
        NotifyPropertyChanged("DownloadActiveCount");
      }
    }
    public int DownloadFreezeCount {
      get { return donwloadFreezeCount; }
      set {
        donwloadFreezeCount = value;
        NotifyPropertyChanged("DownloadFreezeCount");
      }
    }
    public int UploadActiveCount {
      get { return uploadActiveCount; }
      set {
        uploadActiveCount = value;
        NotifyPropertyChanged("UploadActiveCount");
      }
    }
    public int UploadFreezeCount {
      get { return uploadFreezeCount; }
      set {
        uploadFreezeCount = value;
        NotifyPropertyChanged("UploadFreezeCount");
      }
    }

    /// <summary>
    /// 下载
    /// </summary>
    private readonly ConcurrentDictionary<Guid, DownloadItemViewModel> downloadDic = new ConcurrentDictionary<Guid, DownloadItemViewModel>();
    /// <summary>
    /// 上传
    /// </summary>
    private readonly ConcurrentDictionary<Guid, UploadItemViewModel> uploadDic = new ConcurrentDictionary<Guid, UploadItemViewModel>();


    #region 数据绑定字段
    private int downloadCount = 0;
    private int uploadCount = 0;
    private int finishedCount = 0;

    /// <summary>
    /// These are the bound lists. A pending item also sits in downloadDic or uploadDic under its
    /// TaskId, so code that adds or removes one must update both.
    /// </summary>
    public ObservableCollection<DownloadItemViewModel> DownLoadItems { get; set; } = new ObservableCollection<DownloadItemViewModel>();
    public ObservableCollection<UploadItemViewModel> UploadItems { get; set; } = new ObservableCollection<UploadItemViewModel>();
    public ObservableCollection<FinishedItemViewModel> FinishedItems { get; set; } = new ObservableCollection<FinishedItemViewModel>();

    private int downloadActiveCount;
    private int donwloadFreezeCount;
    private int uploadActiveCount;
    private int uploadFreezeCount;

    #endregion

    /// <summary>
    /// This is the period of the speed timer in milliseconds. FinishedDownLoadItem also waits this
    /// long before dropping a finished row.
    /// </summary>
    private const int speedCalcInterval = 2000;

    private TransferViewModel() {

      // Assigning a count to itself only re-raises its notification. The download and upload
      // counts shown therefore stay whatever RefreshCount last set, while the finished count
      // follows the list size, e.g. 3 after the third insert.
      UploadItems.CollectionChanged += new NotifyCollectionChangedEventHandler((s, e) => UploadCount = UploadCount);
      DownLoadItems.CollectionChanged += new NotifyCollectionChangedEventHandler((s, e) => DownloadCount = DownloadCount);
      FinishedItems.CollectionChanged += new NotifyCollectionChangedEventHandler((s, e) => FinishedCount = FinishedItems.Count);


      //监听添加待下载任务事件
      EventHelper.GetEvent<AddDownloadItemEvent>().Subscribe(x => AddDownloadItem(x), ThreadOption.UIThread, true);


      //监听待下载任务进度通知事件
      EventHelper.GetEvent<DownloadProgressEvent>().Subscribe(x => UpdateDownloadItemState(x), ThreadOption.UIThread, true);

      //监听取消下载任务事件
      EventHelper.GetEvent<CancelDownloadItemEvent>().Subscribe(x => RemoveDownLoadItem(x), ThreadOption.UIThread, true);

      //监听下载任务完成事件
      EventHelper.GetEvent<DownloadTaskFinishedEvent>().Subscribe(x => FinishedDownLoadItem(x), ThreadOption.UIThread, true);

      //监听添加待上传任务事件
      EventHelper.GetEvent<AddUploadItemEvent>().Subscribe(x => AddUploadItem(x), ThreadOption.UIThread, true);

      //监听待上传任务进度通知事件
      EventHelper.GetEvent<UploadProgressEvent>().Subscribe(x => UpdateUploadItemState(x), ThreadOption.UIThread, true);

      //监听取消上传任务事件
      EventHelper.GetEvent<CancelDownloadItemEvent>().Subscribe(x => RemoveUpLoadItem(x), ThreadOption.UIThread, true);

      //监听上传任务完成事件
      EventHelper.GetEvent<UploadTaskFinishedEvent>().Subscribe(x => FinishedUploadItem(x), ThreadOption.UIThread, true);

      //监听删除完成项的事件
      EventHelper.GetEvent<DeleteFinishedItemEvent>().Subscribe(x => RemoveFinishedItemById(x), ThreadOption.UIThread, true);

      //监听上传任务完成后产生的历史记录 传输面板启动后会从数据库加载历史任务到窗口
      EventHelper.GetEvent<Prism.Events.PubSubEvent<List<FinishedItemViewModel>>>().Subscribe(
          vms => vms.ForEach(x => FinishedItems.Add(x)), true);

      //监听数量改变事件
      EventHelper.GetEvent<TransferCountChangedEvent>().Subscribe(x => RefreshCount(x), ThreadOption.UIThread, true);

      //监听批量改变状态事件
      EventHelper.GetEvent<BatchTransferStateChangedEvent>().Subscribe(x => BatchUpdate(x),ThreadOption.BackgroundThread, true);

      //用文件大小除传输时间计算传输速度
      DispatcherTimer dt = new DispatcherTimer();
      // Because this is a DispatcherTimer, Tick runs on the dispatcher of the thread that first
      // creates the instance. Every 2000 ms it recomputes speed, but only for the ids the
      // executors report as transferring.
      dt.Interval = TimeSpan.FromMilliseconds(speedCalcInterval);
      dt.Tick += (s, e) => {
        ControllerProxy.DownloadCmdExecutor.GetOnTrasnferIds().ForEach(x => {
          // Ids with no entry are skipped, for example tasks already finished or cancelled and
          // therefore removed from the dictionary.
          if (downloadDic.TryGetValue(x, out DownloadItemViewModel item)) {
            item.CalcSpeed();
          }
        });
        ControllerProxy.UploadCmdExecutor.GetOnTrasnferIds().ForEach(x => {
          if (uploadDic.TryGetValue(x, out UploadItemViewModel item)) {
            item.CalcSpeed();
          }
        });

      };
      dt.Start();

      //定义下载辑命令
      CancelAllDownloadlCmd = new RelayCommand((x => {
        try {
          // Declining the dialog returns before anything is cancelled or cleared.
          if (!DialogService.ShowConfrimDialog("提示", "是否确定取消全部下载任务?", "关闭", "确定取消")) {
            return;
          }
          // The executor cancels first, and then the list and dictionary are cleared together so
          // they stay in step. If any step throws, the exception is only logged and the later
          // steps are not run.
          ControllerProxy.DownloadCmdExecutor.CancelAll();
          DownLoadItems.Clear();
          downloadDic.Clear();
        }
        catch (Exception ex) {
          Logger.Default.Error("执行CancelAllDownloadlCmd时发生异常", ex);
        }
      }));

      PauseAllDownloadCmd = new RelayCommand((x => {
        try {
          ControllerProxy.DownloadCmdExecutor.PauseAll();
        }
        catch (Exception ex) {
          Logger.Default.Error("执行PauseAllDownloadCmd时发生异常", ex);
        }
      }));

      StartAllDownloadCmd = new RelayCommand((x => {
        try {
          // The number of rows already listed is passed in, and this call runs before StartAll.
          ControllerProxy.DownloadCmdExecutor.LoadRemainingTask(DownLoadItems.Count);
          ControllerProxy.DownloadCmdExecutor.StartAll();
        }
        catch (Exception ex) {
          Logger.Default.Error("执行StartAllDownloadCmd时发生异常", ex);
        }
      }));

      //定义上传命令
      CancelAllUploadCmd = new RelayCommand((x => {
        try {
          if (!DialogService.ShowConfrimDialog("提示", "是否确定取消全部上传任务?", "关闭", "确定取消")) {
            return;
          }
          // This follows the same order as the download cancel: the executor first, then the list
          // and dictionary together.
          ControllerProxy.UploadCmdExecutor.CancelAll();
          UploadItems.Clear();
          uploadDic.Clear();
        }
        catch (Exception ex) {
          Logger.Default.Error("执行CancelAllUploadCmd时发生异常", ex);
        }
      }));

      PauseAllUploadCmd = new RelayCommand((x => {
        try {
          ControllerProxy.UploadCmdExecutor.PauseAll();
        }
        catch (Exception ex) {
          Logger.Default.Error("执行PauseAllUploadCmd时发生异常", ex);
        }
      }));

      StartAllUploadCmd = new RelayCommand((x => {
        try {
          ControllerProxy.UploadCmdExecutor.StartAll();
        }
        catch (Exception ex) {
          Logger.Default.Error("执行StartAllUploadCmd时发生异常", ex);
        }
      }));

      DeleateAllFinishedCmd = new RelayCommand(x => {
        try {
          // Deletion goes through the executor before the list is cleared, so if it throws, the
          // finished rows stay on screen.
          ControllerProxy.FinishedItemCmdExecutor.DelAll();
          FinishedItems.Clear();
        }
        catch (Exception ex) {
          Logger.Default.Error("执行DeleateAllFinishedCmd时发生异常", ex);
        }
      });

      // Loading runs after every subscription exists, so any add, count or history events
      // published while loading reach the handlers above.
      ControllerProxy.DownloadCmdExecutor.LoadLocalTask();
      ControllerProxy.UploadCmdExecutor.LoadLocalTask();
      ControllerProxy.FinishedItemCmdExecutor.LoadFinishedTask();




    }

    /// <summary>
    /// 操作类型
    /// </summary>
    /// <param name="x"></param>
    private void BatchUpdate(BatchTransferStateChangedMessage x) {
      // Unlike the other handlers, this one is subscribed on a background thread. Ids without a
      // matching pending item are ignored, and task types other than Download and Upload do
      // nothing.
      switch (x.Type) {
        case Model.Emun.TaskType.Download:
          x.Ids.ToList().ForEach((Guid xd) => {
            if (downloadDic.TryGetValue(xd, out DownloadItemViewModel item)) {
              item.TransferState = x.State;
            }
          });
          break;
        case Model.Emun.TaskType.Upload:
          x.Ids.ToList().ForEach((Guid xd) => {
            if (uploadDic.TryGetValue(xd, out UploadItemViewModel item)) {
              item.TransferState = x.State;
            }
          });
          break;
        default:
          break;
      }
    }


    /// <summary>
    /// 全部取消下载任务命令
    /// </summary>
    public ICommand CancelAllDownloadlCmd { get; }

    /// <summary>
    /// 全部暂停下载任务命令
    /// </summary>
    public ICommand PauseAllDownloadCmd { get; }

    /// <summary>
    /// 全部开始下载任务命令
    /// </summary>
    public ICommand StartAllDownloadCmd { get; }

    /// <summary>
    /// 全部取消上传任务命令
    /// </summary>
    public ICommand CancelAllUploadCmd { get; }

    /// <summary>
    /// 全部暂停上传任务命令
    /// </summary>
    public ICommand PauseAllUploadCmd { get; }

    /// <summary>
    /// 全部开始上传任务命令
    /// </summary>
    public ICommand StartAllUploadCmd { get; }

    /// <summary>
    /// 全部删除完成项目
    /// </summary>
    public ICommand DeleateAllFinishedCmd { get; }


    /// <summary>
    /// 更新下载任务状态
    /// </summary>
    /// <param name="x"></param>
    private void UpdateDownloadItemState(TransferMessage x) {
      // Progress for an unknown or already removed task id is ignored.
      if (downloadDic.TryGetValue(x.TaskId, out DownloadItemViewModel item)) {
        // Completed is final: later progress messages never overwrite it.
        if (item.TransferState == Model.Emun.TransferState.Completed) return;
        // A waiting item ignores Invalid. An item frozen because the network is down ignores
        // Connecting, so it keeps its frozen text until some other state arrives.
        if (item.TransferState == Model.Emun.TransferState.Waiting && x.State == Model.Emun.TransferState.Invalid) return;
        if (item.TransferState == Model.Emun.TransferState.FreezeBecauseNotnet && x.State == Model.Emun.TransferState.Connecting) return;
        item.TransferState = x.State;
        item.TotalSize = x.Total;
        item.TransferdSize = x.Transferd;
        // Blank descriptions keep the previous text here. The upload handler differs: it copies
        // descriptions as they are.
        if (!string.IsNullOrWhiteSpace(x.Desc1)) {
          item.Desc1 = x.Desc1;
        }
        if (!string.IsNullOrWhiteSpace(x.Desc2)) {
          item.Desc2 = x.Desc2;
        }
        // This runs after the copy above, so the network-lost text replaces any Desc1 from the
        // message.
        if (item.TransferState == Model.Emun.TransferState.FreezeBecauseNotnet) {
          item.Desc1 = "网络断开,请恢复网络继续下载";
        }
        // A message reporting Completed sets the percentage to 1 directly instead of leaving it to
        // the sizes.
        if (item.TransferState == Model.Emun.TransferState.Completed) {
          item.Percentage = 1;
        }
      }
    }

    private async void FinishedDownLoadItem(Guid x) {
      // TryRemove turns a repeated finish for the same id into a no-op. From here on, progress
      // messages and speed ticks no longer find the item.
      if (downloadDic.TryRemove(x, out DownloadItemViewModel item)) {
        item.TransferState = Model.Emun.TransferState.Completed;
        item.Percentage = 1;
        // The mapped copy goes to the top of the finished list, while the original row stays in
        // DownLoadItems for one more 2000 ms interval.
        var finishedItem = Mapper.Map<FinishedItemViewModel>(item);
        FinishedItems.Insert(0, finishedItem);
        //等待下载速度计算归0完成，否则速度一直是最后的速度
        await Task.Delay(speedCalcInterval);
        // This guards against the row having left the list during the wait, for example when
        // cancel-all cleared it.
        if (DownLoadItems.Contains(item)) {
          DownLoadItems.Remove(item);
        }
      }
    }

    /// <summary>
    /// 从事件添加一个下载项 
    /// </summary>
    /// <param name="item"></param>
    public void AddDownloadItem(AddItemMessage msg) {
      // Each mapped item goes into the bound list and into downloadDic under its TaskId.
      IEnumerable<DownloadItemViewModel> list = Mapper.Map<IEnumerable<DownloadItemViewModel>>(msg.Items);
      foreach (var item in list) {
        DownLoadItems.Add(item);
        downloadDic.TryAdd(item.TaskId, item);
      }
    }

    /// <summary>
    /// 根据下载项取消下载并移除
    /// </summary>
    /// <param name="item"></param>
    private void RemoveDownLoadItem(CancelDownloadItemMessage x) {
      var taskId = x.TaskId;
      // Only a task still in the dictionary is removed from the list; otherwise the message is
      // ignored.
      if (downloadDic.TryRemove(taskId, out DownloadItemViewModel item)) {
        DownLoadItems.Remove(item);
      }
    }

    /// <summary>
    /// 根据上传项取消上传并移除
    /// </summary>
    /// <param name="x"></param>
    private void RemoveUpLoadItem(CancelDownloadItemMessage x) {
      var taskId = x.TaskId;
      if (uploadDic.TryRemove(taskId, out UploadItemViewModel item)) {
        UploadItems.Remove(item);
      }
    }

    /// <summary>
    /// 从事件添加一个上传项 
    /// </summary>
    /// <param name="item"></param>
    private void AddUploadItem(AddItemMessage x) {

      // Each mapped item goes into UploadItems and into uploadDic under its TaskId, mirroring
      // AddDownloadItem.
      var items = Mapper.Map<IEnumerable<UploadItemViewModel>>(x.Items);
      foreach (var item in items) {
        UploadItems.Add(item);
        uploadDic.TryAdd(item.TaskId, item);
      }
    }

    /// <summary>
    /// 移除上传的完成项 放入FinishedItems
    /// </summary>
    /// <param name="x"></param>
    private async void FinishedUploadItem(Guid x) {
      // As with downloads, removal from uploadDic happens first, so later progress messages and
      // speed ticks skip this item.
      if (uploadDic.TryRemove(x, out UploadItemViewModel item)) {
        item.TransferState = Model.Emun.TransferState.Completed;
        item.Percentage = 1;
        FinishedItemViewModel finishedItem = Mapper.Map<FinishedItemViewModel>(item);

        var entity = TransfeFileDBExtension.GetRepository<FinishedItem>().Where(r => r.TaskId == x).First();
        if (entity != null) {
          FinishedItems.Insert(0, finishedItem);
        }
        // The row stays for 50 ms and is removed only if it is still listed after the wait.
        await Task.Delay(50);
        if (UploadItems.Contains(item)) {
          UploadItems.Remove(item);
        }
      };
    }

    /// <summary>
    /// 更新状态
    /// </summary>
    /// <param name="x"></param>
    private void UpdateUploadItemState(TransferMessage x) {
      // The same guards as the download handler apply: unknown ids are ignored, Completed is
      // final, and the Waiting/Invalid and frozen/Connecting pairs are skipped.
      if (uploadDic.TryGetValue(x.TaskId, out UploadItemViewModel item)) {
        if (item.TransferState == Model.Emun.TransferState.Completed) return;
        if (item.TransferState == Model.Emun.TransferState.Waiting && x.State == Model.Emun.TransferState.Invalid) return;
        if (item.TransferState == Model.Emun.TransferState.FreezeBecauseNotnet && x.State == Model.Emun.TransferState.Connecting) return;
        item.TransferState = x.State;
        item.TotalSize = x.Total;
        item.TransferdSize = x.Transferd;
        // Descriptions are copied even when blank; when the state is frozen, the network-lost text
        // then replaces Desc1.
        item.Desc1 = x.Desc1;
        item.Desc2 = x.Desc2;
        if (item.TransferState == Model.Emun.TransferState.FreezeBecauseNotnet) {
          item.Desc1 = "网络断开,请恢复网络继续上传";
        }
      };
    }

    /// <summary>
    /// 根据ID移除下载完成项
    /// </summary>
    /// <param name="id"></param>
    private void RemoveFinishedItemById(Guid id) {
      // Only the first item whose TaskId matches is removed; an unknown id does nothing.
      var item = FinishedItems.FirstOrDefault(x => x.TaskId == id);
      if (item != null) {
        FinishedItems.Remove(item);
      }

    }

    /// <summary>
    /// This overwrites the active, frozen and total counts of one task type with the message's
    /// values. Other task types are ignored.
    /// </summary>
    private void RefreshCount(TransferCountChangedMessage x) {
      switch (x.Type) {
        case Model.Emun.TaskType.Download:
          DownloadActiveCount = x.Activated;
          DownloadFreezeCount = x.Freeze;
          DownloadCount = x.Allcount;
          break;
        case Model.Emun.TaskType.Upload:
          UploadActiveCount = x.Activated;
          UploadFreezeCount = x.Freeze;
          UploadCount = x.Allcount;
          break;
        default:
          break;
      }

    }

  }

}
