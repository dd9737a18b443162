using System;
using System.Collections.Generic;
using System.Linq;
using PririVio.Model.DataModels;
using PririVio.Model.EventModels.Notification;
using PririVio.Utils.Events;

namespace GalviRia.Module.msginfo
{
    /// <summary>
    /// 页面推送的会话消息缓存（按会话）；变化后告知是否还有未读，定位某条消息时转给主窗体
    /// </summary>
    public class CachMessage
    {
        public static CachMessage Instance { get; } = new CachMessage();

        /// <summary>
        /// 定位某条消息（LocationEvent）
        /// </summary>
        public event Action<MessageBody> onLocation;

        /// <summary>
        /// 消息变化，参数为是否有未读
        /// </summary>
        public event Action<bool> onMessageCountChange;

        private CachMessage()
        {
            EventHelper.GetEvent<LocationEvent>().Subscribe(msg => onLocation?.Invoke(msg));
        }

        private readonly object locker = new object();

        public List<MessageBody> MessageList { get; private set; } = new List<MessageBody>();

        public void Init()
        {
            Reset(new List<MessageBody>());
        }

        public void Reset(List<MessageBody> msgs)
        {
            lock (locker)
            {
                MessageList = new List<MessageBody>(msgs ?? new List<MessageBody>());
            }
            Publish();
        }

        public void AddOrUpdate(List<MessageBody> msgs)
        {
            lock (locker)
            {
                foreach (MessageBody msg in msgs ?? new List<MessageBody>())
                {
                    MessageBody old = MessageList.FirstOrDefault(x => x.sessionId == msg.sessionId);
                    if (old != null)
                    {
                        msg.IgnoreInvitation = old.IgnoreInvitation;
                        MessageList.Remove(old);
                    }
                    MessageList.Add(msg);
                }
            }
            Publish();
        }

        public void Remove(List<string> sessionIds)
        {
            lock (locker)
            {
                MessageList.RemoveAll(x => sessionIds != null && sessionIds.Contains(x.sessionId));
            }
            Publish();
        }

        /// <summary>
        /// 忽略某会话的邀请
        /// </summary>
        public void IgnoreInvitation(string sessionId)
        {
            lock (locker)
            {
                foreach (MessageBody msg in MessageList.Where(x => x.sessionId == sessionId))
                {
                    msg.IgnoreInvitation = true;
                }
            }
        }

        private void Publish()
        {
            bool hasUnread;
            lock (locker)
            {
                hasUnread = MessageList.Any(x => int.TryParse(x.unreadNum, out int n) && n > 0);
            }
            onMessageCountChange?.Invoke(hasUnread);
        }
    }
}
