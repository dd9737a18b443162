// Stands in for CefSharp's global entry points (Cef) and the per-browser object repository.
// Cef's calls do nothing here; the repository keeps the objects registered on
// one browser by name, which the WinForms stand-in calls when it replays page calls.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    public static class Cef
    {
        public static TaskFactory UIThreadTaskFactory { get; } = new TaskFactory(TaskScheduler.Default);

        public static bool Initialize(CefSettingsBase settings)
        {
            return true;
        }

        public static void EnableHighDPISupport()
        {
        }

        public static void Shutdown()
        {
        }
    }

    public class JavascriptObjectRepository
    {
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        public object NameConverter { get; set; }

        public void Register(string name, object objectToBind, bool camelCaseJavascriptNames = true, BindingOptions binding = null)
        {
            lock (objects)
            {
                objects[name] = objectToBind;
            }
        }

        public void UnRegisterAll()
        {
            lock (objects)
            {
                objects.Clear();
            }
        }

        public bool TryGetObject(string name, out object boundObject)
        {
            lock (objects)
            {
                return objects.TryGetValue(name, out boundObject);
            }
        }
    }
}
