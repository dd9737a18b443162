/*
 * Holds pending DownloadFileInfo entries in first-in, first-out order on a plain Queue with no
 * locking, so callers on several threads must synchronize themselves.
 */
namespace GalviRia.Module.filetrans.FileDowload
{
    using System.Collections.Generic;

    class DownloadFileInfoQueueManager
    {

        private readonly Queue<DownloadFileInfo> _queue = new Queue<DownloadFileInfo>();

        public void AddDownloadFileInfos(List<DownloadFileInfo> downloadFileInfos)
        {
            // Enqueues in list order; a null list throws.
            downloadFileInfos.ForEach(downloadFileInfo => AddDownloadFileInfo(downloadFileInfo));
        }

        public void AddDownloadFileInfo(DownloadFileInfo downloadFileInfo)
        {
            _queue.Enqueue(downloadFileInfo);

        }

        /// <summary>
        /// Returns null instead of throwing when empty, so callers can loop until null.
        /// </summary>
        public DownloadFileInfo GetDownloadFileInfo()
        {
            if (_queue.Count > 0)
            {
                return _queue.Dequeue();
            }
            return null;
        }

        public int GetDownloadFileInfoCount()
        {
            return _queue.Count;
        }


        public void ClearDownloadFileInfoQueue()
        {
            _queue.Clear();
        }

    }
}
