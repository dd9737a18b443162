using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using Xunit;

namespace PririVio.Tests.Programs
{
    /// <summary>
    /// Runs PririVio.exe (the launcher/updater form) from a copy of the program folder against a
    /// version server on 127.0.0.1; "GalviRia.exe" there is a shell script that records its start.
    /// </summary>
    public class PririVioLauncherTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pririvio-" + Guid.NewGuid().ToString("N"));
        private readonly LocalHttpServer server;
        private byte[] zip;

        public PririVioLauncherTests()
        {
            server = new LocalHttpServer(Answer);

            Directory.CreateDirectory(dir);
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var pattern in new[] { "*.dll", "*.so" })
                foreach (var file in Directory.GetFiles(bin, pattern))
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            File.Copy(Path.Combine(bin, "PririVio.exe"), Path.Combine(dir, "PririVio.exe"));
            File.Copy(Path.Combine(bin, "PririVio.exe.config"), Path.Combine(dir, "PririVio.exe.config"));
            Directory.CreateDirectory(Path.Combine(dir, "config"));
            File.WriteAllText(Path.Combine(dir, "config", "UserConfigSettings.config"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                $"<add key=\"sys_url\" value=\"{server.BaseUrl}\" /><add key=\"UpdateType\" value=\"test\" />" +
                "</appSettings></configuration>");
            Directory.CreateDirectory(Path.Combine(dir, "webapp", "Html"));
            File.WriteAllText(Path.Combine(dir, "webapp", "Html", "old.html"), "old");
            File.WriteAllText(Path.Combine(dir, "GalviRia.exe"), "#!/bin/sh\necho old > started.txt\n");
            Process.Start("chmod", "755 \"" + Path.Combine(dir, "GalviRia.exe") + "\"").WaitForExit();
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>Answers the version query and hands out the update package when there is one.</summary>
        private byte[] Answer(string path)
        {
            if (zip != null && path == "/global/pc/selectPcVersion/test")
                return Encoding.UTF8.GetBytes("{\"code\":\"0\",\"msg\":\"\",\"data\":{\"version\":\"2.0.0\",\"type\":\"GX\",\"url\":\"" + server.BaseUrl + "/rdupdate.zip\"}}");
            if (zip != null && path == "/rdupdate.zip")
                return zip;
            return null;
        }

        private void RunLauncher()
        {
            var info = new ProcessStartInfo(Path.Combine(dir, "PririVio.exe")) { UseShellExecute = false, WorkingDirectory = dir };
            using (var process = Process.Start(info))
            {
                Assert.True(process.WaitForExit(90000), "PririVio.exe did not finish");
            }
            // GalviRia.exe is started without waiting for it
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "started.txt")); i++)
                Thread.Sleep(100);
        }

        [Fact]
        public void NewVersion_IsDownloadedUnzippedOverTheFolderKeepingHtmlAndStarted()
        {
            using (var memory = new MemoryStream())
            {
                using (var archive = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    using (var writer = new StreamWriter(archive.CreateEntry("GalviRia.exe").Open()))
                        writer.Write("#!/bin/sh\necho new > started.txt\n");
                    using (var writer = new StreamWriter(archive.CreateEntry("readme.txt").Open()))
                        writer.Write("2.0.0");
                }
                zip = memory.ToArray();
            }

            RunLauncher();

            Assert.Equal("new", File.ReadAllText(Path.Combine(dir, "started.txt")).Trim());
            Assert.Equal("2.0.0", File.ReadAllText(Path.Combine(dir, "readme.txt")));
            Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "webapp", "Html-temp", "old.html")));
            Assert.False(File.Exists(Path.Combine(dir, "rdupdate.zip")));
        }

        [Fact]
        public void NoVersionFromServer_RetriesThenStartsTheInstalledProgram()
        {
            RunLauncher();

            Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "started.txt")).Trim());
            Assert.False(File.Exists(Path.Combine(dir, "rdupdate.zip")));
        }
    }
}
