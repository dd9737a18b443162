// Stands in for FreeSql's FreeSqlBuilder and DataType, written from this repository's callers only
// (007: UseConnectionString(DataType.Sqlite, ...).UseAutoSyncStructure(true).Build()).
namespace FreeSql
{
    public enum DataType
    {
        Sqlite
    }

    public class FreeSqlBuilder
    {
        private string connectionString;
        private bool autoSyncStructure;

        public FreeSqlBuilder UseConnectionString(DataType dataType, string connectionString)
        {
            this.connectionString = connectionString;
            return this;
        }

        public FreeSqlBuilder UseAutoSyncStructure(bool value)
        {
            autoSyncStructure = value;
            return this;
        }

        public IFreeSql Build()
        {
            return new SqliteFreeSql(connectionString, autoSyncStructure);
        }
    }
}
