using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace PririVio.Tests.GalviRiaCommon
{
    /// <summary>
    /// Tests that touch GalviRia's static state (ConstOperation, Global) run one after another.
    /// GalviRia reads files as BaseDirectory + "GalviRia.exe", as a started program's base folder
    /// ends with a separator; xunit's test domain gives it without one, so the fixture adds it.
    /// The harnesses start the program past Program.Main, so the fixture also raises the per-host
    /// connection limit as Main does (at Mono's 2, a response left open stalls the next requests).
    /// Each main window started in this process keeps about four pool threads for good (its tray
    /// blinker, its memory cleaner, its page-load handler), some sixty starts in all: the pool may
    /// grow past Mono's 100 threads per core, and gets room at once, before the first start (past
    /// its minimum, a busy Mono adds a thread only after as many seconds as it has threads).
    /// </summary>
    [CollectionDefinition("GalviRia statics")]
    public class GalviRiaStatics : ICollectionFixture<GalviRiaBaseDirectory>
    {
    }

    public class GalviRiaBaseDirectory
    {
        public GalviRiaBaseDirectory()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                PropertyInfo setupProperty = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
                ((AppDomainSetup)setupProperty.GetValue(AppDomain.CurrentDomain)).ApplicationBase = baseDirectory + Path.DirectorySeparatorChar;
            }
            System.Net.ServicePointManager.DefaultConnectionLimit = global::GalviRia.Common.ConstOperation.HttpRequestNumbers;
            System.Threading.ThreadPool.SetMaxThreads(1000, 1000);
            System.Threading.ThreadPool.SetMinThreads(400, 400);
        }
    }

    internal static class TransferList
    {
        /// <summary>
        /// Drops the transfer list a start made (the program makes one per process), so the next
        /// start makes its own: its two timers stop, and its handlers leave the static actions
        /// every list's timers call, or the lists of earlier starts would run each handler at once
        /// from several timers. Gives back the list dropped, if any.
        /// </summary>
        public static GalviRia.Forms.FrmNewTransForm Drop()
        {
            FieldInfo instance = typeof(GalviRia.Forms.FrmNewTransForm).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
            var list = instance.GetValue(null) as GalviRia.Forms.FrmNewTransForm;
            if (list != null)
            {
                foreach (string timer in new[] { "uploadtimer", "downloadTimer" })
                {
                    ((System.Threading.Timer)list.GetType().GetField(timer, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list)).Dispose();
                }
                foreach (string action in new[] { "StartCheckAddFileUploadRows_Action", "StartCheckAddFileDownloadRows_Action" })
                {
                    list.GetType().GetField(action, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
            instance.SetValue(null, null);
            return list;
        }

        /// <summary>
        /// The transfer-engine switch is read once per process: the next read asks the server anew
        /// </summary>
        public static void RereadSwitch() =>
            typeof(GalviRia.Common.ConstOperation).Assembly.GetType("GalviRia.Trasnfer.Services.NewTransFormEnableService").TypeInitializer.Invoke(null, null);
    }
}
