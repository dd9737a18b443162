using System.Collections.Concurrent;
using GalviRia.model.fileinfo;

namespace GalviRia.Common.FileListenerManger
{
    /// <summary>
    /// 正在监听编辑的文件，按文件标识保存
    /// </summary>
    public class FileListenerManger
    {
        public static FileListenerManger Instance { get; } = new FileListenerManger();

        private readonly ConcurrentDictionary<string, FileListener> listeners = new ConcurrentDictionary<string, FileListener>();

        public void Add(FileListener listener)
        {
            listeners[listener.key] = listener;
        }

        public FileListener Find(string key)
        {
            return key != null && listeners.TryGetValue(key, out FileListener listener) ? listener : null;
        }

        public void Remove(string key)
        {
            if (key != null)
            {
                listeners.TryRemove(key, out _);
            }
        }
    }
}
