/*
 * A bindable item for one message in the reminder popup, exposing a Detail command and a Remove
 * command that both work through a single static event. Each command fills a UserHandle with a
 * seqId and an operation, then raises changeBoxTextEvent. Every subscribed RemindMessage window
 * then finds the matching item by that seqId and acts on it. Only Visibility raises change
 * notification; the other properties are read by bindings once.
 */
using System;
using PririVio.WPF.Command;
using PririVio.WPF.ViewModels;

using System.Windows;
using System.Windows.Input;

namespace PririVio.MessageCenter.Windows
{
    /// <summary>
    /// 消息缓存类
    /// </summary>
    public class MessageViewModel : BindableBase
    {
        public string groupId { get; set; }

        public string groupName { get; set; }

        public int push { get; set; }

        public string seqId { get; set; }

        public string sessionId { get; set; }

        public int sessionType { get; set; }

        public string siteText { get; set; }

        public Int64 timestamp { get; set; }

        public Visibility isSingle { get; set; } = Visibility.Visible;

        public DateTime dateTime { get; set; } = DateTime.Now;

        public ICommand DetailCmd { get; set; }
        public ICommand RemoveCmd { get; set; }
        private Visibility visibility = Visibility.Visible;

        /// <summary>
        /// Raises change notification so the item's view updates when RemindMessage sets it after
        /// the list changes (Hidden when a single item remains, Visible again when items are
        /// re-added).
        /// </summary>
        public Visibility Visibility
        {
            get => visibility;
            set
            {
                visibility = value;
                this.NotifyPropertyChanged("Visibility");
            }
        }

        public MessageViewModel()
        {
            DetailCmd = new RelayCommand(x => true, Detail);
            RemoveCmd = new RelayCommand(x => true, Remove);
        }

        /// <summary>
        /// The seqId comes from the command parameter rather than this item, so the view must pass
        /// the message's seqId, and a null parameter throws here.
        /// </summary>
        private void Detail(object obj)
        {
            UserHandle userHandle = new UserHandle();
            userHandle.seqId = obj.ToString();
            userHandle.Operation = OperationType.Detail;
            changeBoxTextEvent?.Invoke(userHandle);
        }

        /// <summary>
        /// Uses this item's own seqId, so the command parameter is ignored.
        /// </summary>
        private void Remove(object obj)
        {
            UserHandle userHandle = new UserHandle();
            userHandle.seqId = this.seqId;
            userHandle.Operation = OperationType.Remove;
            changeBoxTextEvent?.Invoke(userHandle);
        }

        /// <summary>
        /// Static, so every view model reports to whichever windows subscribed; each RemindMessage
        /// constructor adds one handler, removed again when that window closes.
        /// </summary>
        public static event ChangeTextDelegete changeBoxTextEvent;

        public delegate void ChangeTextDelegete(UserHandle handle);

        //操作动作类型
        public enum OperationType
        {
            Detail,//查看消息详情
            Remove//移除消息
        }

        /// <summary>
        /// Operation defaults to Remove, so a handle whose operation is never set is treated as a
        /// removal.
        /// </summary>
        public class UserHandle
        {
            public string seqId { get; set; }

            public OperationType Operation { get; set; } = OperationType.Remove;
        }

    }
}
