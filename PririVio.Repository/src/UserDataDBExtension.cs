/*
 * Keeps upload paths in a SQLite file per id, using FreeSql, with one path remembered per Type
 * value. BuildExt must run first, since every helper uses the UserDataDB property that it assigns.
 * AddPath deletes the rows with the same Type before inserting, and SelectTopOnePath reads the
 * first row of that Type back.
 */
using FreeSql;
using PririVio.Model.DBModels;
using System;
using System.Collections.Generic;
using System.IO;

namespace PririVio.Repository
{
    public static class UserDataDBExtension
    {
        private const string dbFileName = "UserData.db";
         
        public static IBaseRepository<T> GetRepository<T>() where T : BaseEntityModel
        {
            return UserDataDB.GetRepository<T>();
        }

        public static IFreeSql UserDataDB { get; private set; }

        public static void BuildExt(string crmId = "default")
        {
            var dbFile = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "config", "userInfos", crmId, dbFileName
                );
            string connection = $"Data Source='{dbFile}'";
            FreeSqlBuilder sqlBuilder = new FreeSqlBuilder();
            UserDataDB = sqlBuilder.UseConnectionString(DataType.Sqlite, connection).UseAutoSyncStructure(true).Build();
            ConfigSqlite(UserDataDB);
        }
        public static void ConfigSqlite(this IFreeSql Sqlite)
        {
            //同步表数据
            Sqlite.CodeFirst.SyncStructure(typeof(UploadPathCache)
                );
        }

        //更新 上传路径
        public static void AddPath(this UploadPathCache uploadPathCache)
        { 
            // Deleting by Type first makes the insert replace the earlier path for that Type
            // instead of adding a second row.
            DeletePath(uploadPathCache);
            GetRepository<UploadPathCache>().Insert(uploadPathCache);
        }
        public static int DeletePath(UploadPathCache uploadPathCache)
        {
            // Returns how many rows were removed, which is 0 when no row has this Type.
            var DeleteCount=UserDataDB.Select<UploadPathCache>().Where(n=>n.Type==uploadPathCache.Type).ToDelete().ExecuteAffrows();
            return DeleteCount;
        }
        public static string SelectTopOnePath(this UploadPathCache uploadPathCache)
        {
          List<UploadPathCache> Models= UserDataDB.Select<UploadPathCache>().Where(m=>m.Type==uploadPathCache.Type).Take(1).ToList();
            // No row with this Type yields string.Empty rather than null.
            if (Models.Count == 0)
            {
               return string.Empty;
            }
            return Models[0].Path;
        }
    }
}
