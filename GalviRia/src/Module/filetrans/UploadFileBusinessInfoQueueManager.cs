/*
 * Keeps pending front-end upload arguments in a thread-safe first-in, first-out queue shared by
 * every caller of one instance. Producers add one item or a whole list, consumers take one item at
 * a time and get null when the queue is empty, and callers may read the count or drain it.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace GalviRia.Module.filetrans
{
    class UploadFileBusinessInfoQueueManager
    {
        private readonly ConcurrentQueue<UploadFrontEndFileArgs> _queue = new ConcurrentQueue<UploadFrontEndFileArgs>();

        /// <summary>
        /// 增加上传文件队列.
        /// </summary>
        public void AddUploadFrontEndFileArgs(List<UploadFrontEndFileArgs> uploadFrontEndFileArgs)
        {
            // Items go in list order, so they come out in that order.
            uploadFrontEndFileArgs.ForEach(uploadFrontEndFileArg =>
            {
                AddUploadFrontEndFileArg(uploadFrontEndFileArg);
            });
        }

        /// <summary>
        /// 增加上传文件队列.
        /// </summary>
        public void AddUploadFrontEndFileArg(UploadFrontEndFileArgs uploadFrontEndFileArg)
        {
            _queue.Enqueue(uploadFrontEndFileArg);
        }

        /// <summary>
        /// 获取上传文件队列.
        /// </summary>
        public UploadFrontEndFileArgs GetUploadFrontEndFileArg()
        {
            // TryDequeue checks and removes in one step, so two consumers never receive the same
            // item.
            if (_queue.TryDequeue(out var uploadFrontEndFileArg))
            {
                return uploadFrontEndFileArg;
            }
            return null;
        }


        /// <summary>
        /// 获取上传文件数量.
        /// </summary>
        public int GetUploadFrontEndFileArgsCount()
        {
            // The count is a snapshot that other threads may change at once.
            return _queue.Count;
        }


        /// <summary>
        /// 清空队列.
        /// </summary>
        public void ClearUploadFrontEndFileArgs()
        {
            // Drains by dequeuing and discarding each item, so items added by other threads during
            // the loop may also be removed.
            while (_queue.TryDequeue(out var uploadFrontEndFileArg))
            {
            }
        }
    }
}
