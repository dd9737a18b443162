/*
 * Wraps a ConcurrentQueue of FileUploadDownloadBase items so several threads can add and take
 * transfer entries in first-in, first-out order. Producers enqueue single items or whole lists,
 * and consumers pull one item at a time and get null when nothing is waiting. The queue can be
 * drained at any time.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace GalviRia.Module.filetrans.Model
{
    /// <summary>
    /// 文件传输信息队列管理器
    /// </summary>
    internal class FileUploadDownloadBaseQueueManager
    {
        /// <summary>
        /// 文件传输信息队列
        /// </summary>
        private readonly ConcurrentQueue<FileUploadDownloadBase>
            _queue = new ConcurrentQueue<FileUploadDownloadBase>();

        /// <summary>
        /// 向队列增加文件传输信息集合
        /// </summary>
        /// <param name="fileUploadDownloadBases"></param>
        public void AddFileUploadDownloadBases(
            List<FileUploadDownloadBase> fileUploadDownloadBases)
        {
            // Items are enqueued one by one, so a consumer on another thread may take the first
            // ones before the rest are added; a null list throws.
            fileUploadDownloadBases.ForEach(
                fileUploadDownloadBase =>
                {
                    AddFileUploadDownloadBase(fileUploadDownloadBase);
                });
        }

        /// <summary>
        /// 向队列增加文件传输信息
        /// </summary>
        /// <param name="fileUploadDownloadBase"></param>
        public void AddFileUploadDownloadBase(FileUploadDownloadBase fileUploadDownloadBase)
        {
            _queue.Enqueue(fileUploadDownloadBase);
        }

        /// <summary>
        /// 从队列拉取文件传输信息
        /// </summary>
        /// <returns></returns>
        public FileUploadDownloadBase GetFileUploadDownloadBase()
        {
            // Null means the queue was empty, but a null item enqueued earlier also comes back as
            // null, so callers cannot tell the two apart.
            var result = _queue.TryDequeue(out var fileUploadBase);
            if (result)
            {
                return fileUploadBase;
            }
            return null;
        }

        /// <summary>
        /// 获取队列中文件传输信息数量
        /// </summary>
        /// <returns></returns>
        public int GetFileUploadDownloadBasesCount()
        {
            // The count is a snapshot; other threads may add or remove items right after it is
            // read.
            return _queue.Count;
        }

        /// <summary>
        /// 清空队列
        /// </summary>
        public void ClearFileUploadDownloadBases()
        {
            // Dequeues until TryDequeue fails; items enqueued by other threads while this loop
            // runs may be removed as well.
            while (true)
            {
                var isSuccess = _queue.TryDequeue(out _);
                if (!isSuccess) return;
            }
        }
    }
}
