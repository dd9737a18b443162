using ICSharpCode.SharpZipLib.Zip;
using PririVio.UpdateProgram.Client;
using PririVio.UpdateProgram.Common;
using PririVio.UpdateProgram.NetWork;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

namespace PririVio.Tests.Programs
{
    /// <summary>
    /// The updater's (PririVioUpdate.exe) own work: version query and download against a local
    /// HttpListener, unzip over the program folder.
    /// </summary>
    public class UpdateProgramTests : IDisposable
    {
        private readonly LocalHttpServer server;
        private readonly string baseUrl;
        private readonly byte[] package = new byte[10000];

        public UpdateProgramTests()
        {
            new Random(7).NextBytes(package);
            server = new LocalHttpServer(path =>
                path == "/global/pc/selectPcVersion/test" ? Encoding.UTF8.GetBytes("{\"code\":\"0\",\"msg\":\"\",\"data\":{\"version\":\"2.1.0\",\"url\":\"" + baseUrl + "/rdupdate.zip\"}}")
                : path == "/rdupdate.zip" ? package
                : null);
            baseUrl = server.BaseUrl;
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void SendClient_GetSystemUpdateVersion_PostsToTheVersionPathOfItsEnvironment()
        {
            // the constructor reads sys_url and UpdateType from config/UserConfigSettings.config beside the tests
            var client = new SendClient();
            SendClient.BaseUrl = baseUrl;
            SendClient.Environment = "test";

            var version = client.GetSystemUpdateVersion("/global/pc/selectPcVersion/");

            Assert.Equal("POST /global/pc/selectPcVersion/test", server.LastRequest);
            Assert.Equal("0", version.code);
            Assert.Equal("2.1.0", version.data.version);
            Assert.Equal(baseUrl + "/rdupdate.zip", version.data.url);
        }

        [Fact]
        public void HttpHelper_HttpPost_GivesNullWhenTheServerDoesNotAnswerOk()
        {
            Assert.Null(new HttpHelper().HttpPost(baseUrl + "/global/pc/selectPcVersion/none", string.Empty));
        }

        [Fact]
        public void SendClient_DownloadFile_SavesThePackageReportingProgress()
        {
            var file = Path.GetTempFileName();
            try
            {
                var client = new SendClient();
                var progress = new List<double>();
                bool? completed = null;
                client.Alarm += (process, fileName) => progress.Add(process);
                client.EventFileCompletedEvent += done => completed = done;

                client.DownloadFile(baseUrl + "/rdupdate.zip", file);

                Assert.Equal(package, File.ReadAllBytes(file));
                Assert.True(progress.Count > 1);
                Assert.Equal(100, progress[progress.Count - 1], 3);
                Assert.True(completed);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void HttpHelper_downloadFile_ThrowsWhenThePackageIsMissing()
        {
            var file = Path.GetTempFileName();
            try
            {
                Assert.Throws<WebException>(() => new HttpHelper().downloadFile(baseUrl + "/missing.zip", file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ExtractHelper_UnZipFile_BacksUpHtmlAndWritesOnlyInsideTheProgramFolder()
        {
            var appFolder = AppDomain.CurrentDomain.BaseDirectory;
            var webapp = Path.Combine(appFolder, "webapp");
            var name = "extract-" + Guid.NewGuid().ToString("N");
            var zipPath = Path.Combine(Path.GetTempPath(), name + ".zip");
            var outside = Path.GetFullPath(Path.Combine(appFolder, "..", name + ".txt"));
            var kept = webapp + "-" + name;
            if (Directory.Exists(webapp))
                Directory.Move(webapp, kept);
            try
            {
                Directory.CreateDirectory(Path.Combine(webapp, "Html"));
                File.WriteAllText(Path.Combine(webapp, "Html", "old.html"), "old");
                using (var zip = new ZipOutputStream(File.Create(zipPath)))
                {
                    foreach (var entry in new[] { name + "/app.txt", "../" + name + ".txt" })
                    {
                        zip.PutNextEntry(new ZipEntry(entry));
                        var data = Encoding.UTF8.GetBytes(entry);
                        zip.Write(data, 0, data.Length);
                    }
                }
                var helper = new ExtractHelper();
                var zipProgress = new List<int>();
                bool? completed = null;
                helper.ZipAlarm += (process, fileName) => zipProgress.Add(process);
                helper.CompletZipAlarm += done => completed = done;

                Assert.True(helper.UnZipFile(zipPath));

                Assert.Equal(name + "/app.txt", File.ReadAllText(Path.Combine(appFolder, name, "app.txt")));
                Assert.False(File.Exists(outside));
                Assert.Equal("old", File.ReadAllText(Path.Combine(webapp, "Html-temp", "old.html")));
                Assert.NotEmpty(zipProgress);
                Assert.True(completed);
            }
            finally
            {
                File.Delete(zipPath);
                File.Delete(outside);
                if (Directory.Exists(Path.Combine(appFolder, name)))
                    Directory.Delete(Path.Combine(appFolder, name), true);
                if (Directory.Exists(webapp))
                    Directory.Delete(webapp, true);
                if (Directory.Exists(kept))
                    Directory.Move(kept, webapp);
            }
        }
    }
}
