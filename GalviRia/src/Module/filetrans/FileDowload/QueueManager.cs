/*
 * Generic first-in, first-out task queue built on ConcurrentQueue, so several threads can add and
 * take items without extra locking. Taking from an empty queue yields default(T) rather than an
 * exception, and clearing drains the queue item by item.
 */
using Newtonsoft.Json;
using GalviRia.Common;
using GalviRia.Util;
using PririVio.Model;
using PririVio.SeqNlog;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace GalviRia.Module.filetrans.FileDowload
{
    /// <summary>
    /// 队列管理
    /// </summary>
    class QueueManager<T>
    {
        /// <summary>
        /// 存储一个任务队列
        /// </summary>
        private readonly ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();

        /// <summary>
        /// 添加每一个任务
        /// </summary>
        /// <param name="info"></param>
        public void AddInfoToQueue(T info)
        {
                _queue.Enqueue(info);
        }

        /// <summary>
        /// 获取每一个任务
        /// </summary>
        /// <returns></returns>
        public T GetInfo()
        {
            T info;
                // TryDequeue sets info to default(T) on failure, so both branches return it: null
                // for reference types and 0 for numbers, and callers cannot tell an empty queue
                // from a stored default.
                bool success = _queue.TryDequeue(out info);
                if (success) {
                    return info;
                } else {
                    return info;
                }
        }
        /// <summary>
        /// 获取任务队列数量
        /// </summary>
        /// <returns></returns>
        public int GetInfoCount()
        {
                // Count is a momentary value and may change before the caller acts on it.
                return _queue.Count;
        }

        /// <summary>
        /// 清除所有任务
        /// </summary>
        public void ClearInfoQueue()
        {
                // Dequeues until TryDequeue fails, so items added by other threads while it runs
                // may also be removed.
                while (true) {
                    T info;
                    bool success = _queue.TryDequeue(out info);
                    if (!success) {
                        return;
                    }
                }

        }

        /// <summary>
        /// 获取队列中所有任务
        /// </summary>
        /// <returns></returns>
        public List<T> GetAllInfos()
        {
                // Copies a snapshot of the queue in order without removing anything.
                return _queue.ToList<T>();
        }

    }
}
