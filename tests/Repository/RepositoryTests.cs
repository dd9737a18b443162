using PririVio.Model.DBModels;
using PririVio.Model.Emun;
using PririVio.Repository;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace PririVio.Tests.Repository
{
    /// <summary>
    /// PririVio.Repository over the FreeSql stub, in real SQLite files under config\userInfos\&lt;crmId&gt;\ as the program builds them.
    /// </summary>
    public class RepositoryTests : IDisposable
    {
        private readonly string crmId = "test-" + Guid.NewGuid().ToString("N");

        private string UserFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "userInfos", crmId);

        public void Dispose()
        {
            if (Directory.Exists(UserFolder))
            {
                Directory.Delete(UserFolder, true);
            }
        }

        [Fact]
        public void TransferRecords_AreWrittenReadUpdatedAndDeleted()
        {
            TransfeFileDBExtension.BuildExt(crmId);
            Assert.True(File.Exists(Path.Combine(UserFolder, "File.db")));

            // download tasks are stored as the download controller does, then progress as the download service does
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            TransfeFileDBExtension.GetRepository<DownloadItem>().Insert(new List<DownloadItem>
            {
                new DownloadItem { TaskId = first, FileName = "a.docx", TotalSize = 10 },
                new DownloadItem { TaskId = second, FileName = "b.docx", TotalSize = 20 },
            });
            var repository = TransfeFileDBExtension.GetRepository<DownloadItem>();
            var entity = new DownloadItem { TaskId = first };
            repository.Attach(entity);
            entity.DownloadInfoJson = "{\"objectname\":\"a\"}";
            repository.Update(entity);

            Assert.Equal("{\"objectname\":\"a\"}", TransfeFileDBExtension.SelectTopOne(first));
            var stored = TransfeFileDBExtension.GetRepository<DownloadItem>().Where(x => x.TaskId == first).First();
            Assert.Equal("a.docx", stored.FileName);
            Assert.Equal(10, stored.TotalSize);

            // a finished download is recorded and its task removed
            TransfeFileDBExtension.FinishedItemInsert(new FinishedItem { TaskId = first, FileName = "a.docx", Type = TaskType.Download, Path = "C:\\a.docx" });
            TransfeFileDBExtension.GetRepository<DownloadItem>().Delete(x => x.TaskId == first);

            Assert.Equal(string.Empty, TransfeFileDBExtension.SelectTopOne(first));
            Assert.Single(TransfeFileDBExtension.GetRepository<DownloadItem>().Select.ToList(false));
            var finished = TransfeFileDBExtension.GetRepository<FinishedItem>().Where(x => x.TaskId == first).First();
            Assert.Equal(TaskType.Download, finished.Type);

            TransfeFileDBExtension.GetRepository<FinishedItem>().Delete(x => true);
            Assert.Null(TransfeFileDBExtension.GetRepository<FinishedItem>().Where(x => x.TaskId == first).First());
        }

        [Fact]
        public void LastUploadPath_KeepsOnePathPerUploadType()
        {
            UserDataDBExtension.BuildExt(crmId);
            Assert.True(File.Exists(Path.Combine(UserFolder, "UserData.db")));

            new UploadPathCache { Path = "/项目/旧", Type = UploadPathType.项目文档 }.AddPath();
            new UploadPathCache { Path = "/网盘", Type = UploadPathType.个人网盘 }.AddPath();
            new UploadPathCache { Path = "/项目/新", Type = UploadPathType.项目文档 }.AddPath();

            Assert.Equal("/项目/新", new UploadPathCache { Type = UploadPathType.项目文档 }.SelectTopOnePath());
            Assert.Equal("/网盘", new UploadPathCache { Type = UploadPathType.个人网盘 }.SelectTopOnePath());
            Assert.Equal(string.Empty, new UploadPathCache { Type = UploadPathType.客户文档 }.SelectTopOnePath());

            Assert.Equal(1, UserDataDBExtension.DeletePath(new UploadPathCache { Type = UploadPathType.项目文档 }));
            Assert.Equal(string.Empty, new UploadPathCache { Type = UploadPathType.项目文档 }.SelectTopOnePath());
        }
    }
}
