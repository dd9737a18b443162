/*
 * Opens a SQLite file per id through FreeSql and offers read and write helpers for the download,
 * upload and finished transfer tables. BuildExt must run before any other member, because each of
 * them goes through the TransfeFileDB property, which stays null until BuildExt assigns it. A
 * later BuildExt call replaces the instance, so afterwards every helper works on the new file.
 */
using FreeSql;
using PririVio.Model.DBModels;
using PririVio.SeqNlog;
using System;
using System.Collections.Generic;
using System.IO;

namespace PririVio.Repository
{
    public static class TransfeFileDBExtension
    {
        private const string dbFileName = "File.db";
        internal static readonly object LockDB = new object();
        public static IBaseRepository<T> GetRepository<T>() where T : class
        {
            return TransfeFileDB.GetRepository<T>();
        }

        public static IFreeSql TransfeFileDB { get; private set; }

        public static void BuildExt(string crmId = "default")
        {
            var dbFile = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "config", "userInfos", crmId, dbFileName
                );
            string connection = $"Data Source='{dbFile}'";
            FreeSqlBuilder sqlBuilder = new FreeSqlBuilder();
            // With auto structure sync on, FreeSql can also create or alter tables for entity
            // types on first use, beyond the three that ConfigSqlite syncs up front.
            TransfeFileDB = sqlBuilder.UseConnectionString(DataType.Sqlite, connection).UseAutoSyncStructure(true).Build();
            ConfigSqlite(TransfeFileDB);
        }
        public static void ConfigSqlite(IFreeSql Sqlite)
        {
            //同步表数据
            Sqlite.CodeFirst.SyncStructure(typeof(DownloadItem),
                typeof(UploadItem),
                typeof(FinishedItem)
                );
        }
       public static void FinishedItemInsert(FinishedItem finishedItem)
        {
            try
            {
                // Insert errors are only logged and swallowed, so the caller gets no sign that the
                // row was not stored.
                TransfeFileDB.Insert(finishedItem).ExecuteAffrows();
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        public static string SelectTopOne(Guid TaskId)
        {
          // Take(1) limits the query to the first matching row; with no match the list is empty
          // and the method returns string.Empty.
          List<DownloadItem> Models = TransfeFileDB.Select<DownloadItem>().Where(m => m.TaskId == TaskId).Take(1).ToList();
            if (Models != null && Models.Count > 0) { 
              return Models[0].DownloadInfoJson;
            }
          return string.Empty;
        }
      

        public static string UpdateWhereID(Guid TaskId)
        {
          var Models= TransfeFileDB.Update<DownloadItem>().Where(m => m.TaskId == TaskId);
            if (Models != null)
            {
              return Models.ToString();
            }
            return string.Empty;
        }
    }
}
