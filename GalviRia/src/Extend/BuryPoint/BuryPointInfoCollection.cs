/*
 * Keeps one process-wide, thread-safe map from a string key to file tracking records.
 */
using System.Collections.Concurrent;

namespace GalviRia.Extend.BuryPoint
{
    public class BuryPointInfoCollection
    {
        public static ConcurrentDictionary<string, FileBuryPointModel> BuryData { get; set; }
             = new ConcurrentDictionary<string, FileBuryPointModel>();
    }
}
