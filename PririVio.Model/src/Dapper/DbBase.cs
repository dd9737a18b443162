using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace PririVio.Dapper
{
    /// <summary>
    /// 一个 SQLite 数据库的连接，构造时打开
    /// </summary>
    public class DbBase : IDisposable
    {
        public DbBase(string connectionString)
        {
            DbConnecttion = new SQLiteConnection(connectionString);
            DbConnecttion.Open();
        }

        public IDbConnection DbConnecttion { get; private set; }

        /// <summary>
        /// 查询与类型同名的表的所有行
        /// </summary>
        public IEnumerable<T> Query<T>()
        {
            return SqlMapper.Query<T>(DbConnecttion, "SELECT * FROM " + typeof(T).Name);
        }

        public void Dispose()
        {
            DbConnecttion?.Dispose();
        }
    }
}
