using System.Collections.Generic;
using System.Data;

namespace PririVio.Dapper
{
    /// <summary>
    /// 执行 SQL，交给 Dapper 完成
    /// </summary>
    public static class SqlMapper
    {
        public static int Execute(IDbConnection cnn, string sql, object param = null)
        {
            return global::Dapper.SqlMapper.Execute(cnn, sql, param);
        }

        public static IEnumerable<T> Query<T>(IDbConnection cnn, string sql, object param = null)
        {
            return global::Dapper.SqlMapper.Query<T>(cnn, sql, param);
        }

        public static IEnumerable<dynamic> Query(IDbConnection cnn, string sql, object param = null)
        {
            return global::Dapper.SqlMapper.Query(cnn, sql, param);
        }
    }
}
