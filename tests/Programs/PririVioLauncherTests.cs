using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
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
        private readonly HttpListener listener = new HttpListener();
        private readonly int port;
        private byte[] zip;

        public PririVioLauncherTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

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
                $"<add key=\"sys_url\" value=\"http://127.0.0.1:{port}\" /><add key=\"UpdateType\" value=\"test\" />" +
                "</appSettings></configuration>");
            Directory.CreateDirectory(Path.Combine(dir, "webapp", "Html"));
            File.WriteAllText(Path.Combine(dir, "webapp", "Html", "old.html"), "old");
            File.WriteAllText(Path.Combine(dir, "GalviRia.exe"), "#!/bin/sh\necho old > started.txt\n");
            Process.Start("chmod", "755 \"" + Path.Combine(dir, "GalviRia.exe") + "\"").WaitForExit();

            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(dir, true);
        }

        /// <summary>Answers the version query and hands out the update package when there is one.</summary>
        private void Serve()
        {
            while (true)
            {
                try
                {
                    var context = listener.GetContext();
                    var path = context.Request.Url.AbsolutePath;
                    byte[] body = null;
                    if (zip != null && path == "/global/pc/selectPcVersion/test")
                        body = Encoding.UTF8.GetBytes("{\"code\":\"0\",\"msg\":\"\",\"data\":{\"version\":\"2.0.0\",\"type\":\"GX\",\"url\":\"http://127.0.0.1:" + port + "/rdupdate.zip\"}}");
                    else if (zip != null && path == "/rdupdate.zip")
                        body = zip;
                    if (body == null)
                        context.Response.StatusCode = 404;
                    else
                    {
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // the listener was closed by Dispose
                    return;
                }
            }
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
