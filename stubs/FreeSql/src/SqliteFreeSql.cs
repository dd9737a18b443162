// Stands in for FreeSql's SQLite provider, written from this repository's callers only: one table
// per entity class (columns = its public properties, key = [Column(IsPrimary)]), rows read and
// written through System.Data.SQLite. A Where of the form column == value becomes SQL (with Skip/Take
// as LIMIT/OFFSET); other conditions and OrderByDescending run in memory on the rows read.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using FreeSql.DataAnnotations;

namespace FreeSql
{
    internal class SqliteFreeSql : IFreeSql, ICodeFirst
    {
        private readonly string connectionString;
        private readonly bool autoSyncStructure;
        private readonly HashSet<Type> synced = new HashSet<Type>();
        private readonly object sync = new object();

        public SqliteFreeSql(string connectionString, bool autoSyncStructure)
        {
            this.connectionString = connectionString;
            this.autoSyncStructure = autoSyncStructure;
            // SQLite creates the file but not its folder (config\userInfos\<crmId>\ may be new)
            string dataSource = new SQLiteConnectionStringBuilder(connectionString).DataSource;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dataSource)));
        }

        public ICodeFirst CodeFirst
        {
            get { return this; }
        }

        public IInsert<T> Insert<T>(T source) where T : class
        {
            return new Insert<T>(this, source);
        }

        public ISelect<T> Select<T>() where T : class
        {
            return new Select<T>(this);
        }

        public IUpdate<T> Update<T>() where T : class
        {
            return new Update<T>();
        }

        public void SyncStructure(params Type[] entityTypes)
        {
            foreach (Type type in entityTypes)
            {
                TableInfo table = TableInfo.Get(type);
                Run(conn =>
                {
                    var columns = table.Columns.Select(p => string.Format("[{0}] {1}{2}", p.Name, TableInfo.SqlType(p.PropertyType),
                        p != table.Primary ? "" : table.Identity ? " PRIMARY KEY AUTOINCREMENT" : " PRIMARY KEY"));
                    Execute(conn, string.Format("CREATE TABLE IF NOT EXISTS [{0}] ({1})", table.Name, string.Join(", ", columns)));
                    var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    using (var cmd = new SQLiteCommand(string.Format("PRAGMA table_info([{0}])", table.Name), conn))
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            existing.Add(reader.GetString(1));
                        }
                    }
                    foreach (PropertyInfo p in table.Columns.Where(p => !existing.Contains(p.Name)))
                    {
                        Execute(conn, string.Format("ALTER TABLE [{0}] ADD COLUMN [{1}] {2}", table.Name, p.Name, TableInfo.SqlType(p.PropertyType)));
                    }
                    return 0;
                });
                lock (synced)
                {
                    synced.Add(type);
                }
            }
        }

        internal TableInfo Table(Type type)
        {
            bool needSync;
            lock (synced)
            {
                needSync = autoSyncStructure && !synced.Contains(type);
            }
            if (needSync)
            {
                SyncStructure(type);
            }
            return TableInfo.Get(type);
        }

        internal TResult Run<TResult>(Func<SQLiteConnection, TResult> work)
        {
            lock (sync)
            {
                using (var conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();
                    return work(conn);
                }
            }
        }

        private static int Execute(SQLiteConnection conn, string sql, params object[] values)
        {
            using (var cmd = new SQLiteCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, TableInfo.ToDb(values[i]));
                }
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rows whose columns equal the given values (null: IS NULL), in table order, from row skip on, at most take rows.
        /// </summary>
        internal List<T> ReadRows<T>(List<KeyValuePair<string, object>> equals, int skip, int? take) where T : class
        {
            TableInfo table = Table(typeof(T));
            var conditions = equals.Select((e, i) => e.Value == null ? "[" + e.Key + "] IS NULL" : "[" + e.Key + "] = @p" + i).ToList();
            string sql = string.Format("SELECT * FROM [{0}]{1} LIMIT @p{2} OFFSET @p{3}", table.Name,
                conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", conditions), equals.Count, equals.Count + 1);
            object[] values = equals.Select(e => e.Value).Concat(new object[] { take ?? -1, skip }).ToArray();
            return Run(conn =>
            {
                var rows = new List<T>();
                using (var cmd = new SQLiteCommand(sql, conn))
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, TableInfo.ToDb(values[i]));
                    }
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            T row = (T)Activator.CreateInstance(typeof(T), true);
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                PropertyInfo p = table.Columns.FirstOrDefault(c => string.Equals(c.Name, reader.GetName(i), StringComparison.OrdinalIgnoreCase));
                                object value = p == null ? null : TableInfo.FromDb(reader.GetValue(i), p.PropertyType);
                                if (value != null)
                                {
                                    p.SetValue(row, value);
                                }
                            }
                            rows.Add(row);
                        }
                    }
                }
                return rows;
            });
        }

        internal int InsertRows<T>(IEnumerable<T> rows) where T : class
        {
            TableInfo table = Table(typeof(T));
            var columns = table.Columns.Where(p => !(table.Identity && p == table.Primary)).ToList();
            string sql = string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", table.Name,
                string.Join(", ", columns.Select(p => "[" + p.Name + "]")),
                string.Join(", ", columns.Select((p, i) => "@p" + i)));
            return Run(conn =>
            {
                int count = 0;
                using (var tx = conn.BeginTransaction())
                {
                    foreach (T row in rows)
                    {
                        count += Execute(conn, sql, columns.Select(p => p.GetValue(row)).ToArray());
                        if (table.Identity)
                        {
                            table.Primary.SetValue(row, Convert.ChangeType(conn.LastInsertRowId, table.Primary.PropertyType));
                        }
                    }
                    tx.Commit();
                }
                return count;
            });
        }

        internal int DeleteRows<T>(List<T> rows) where T : class
        {
            TableInfo table = Table(typeof(T));
            string sql = string.Format("DELETE FROM [{0}] WHERE [{1}] = @p0", table.Name, table.Primary.Name);
            return Run(conn =>
            {
                int count = 0;
                using (var tx = conn.BeginTransaction())
                {
                    foreach (T row in rows)
                    {
                        count += Execute(conn, sql, table.Primary.GetValue(row));
                    }
                    tx.Commit();
                }
                return count;
            });
        }

        internal int UpdateRow<T>(T row, List<PropertyInfo> columns) where T : class
        {
            TableInfo table = Table(typeof(T));
            if (columns.Count == 0)
            {
                return 0;
            }
            string sql = string.Format("UPDATE [{0}] SET {1} WHERE [{2}] = @p{3}", table.Name,
                string.Join(", ", columns.Select((p, i) => "[" + p.Name + "] = @p" + i)), table.Primary.Name, columns.Count);
            var values = columns.Select(p => p.GetValue(row)).Concat(new[] { table.Primary.GetValue(row) }).ToArray();
            return Run(conn => Execute(conn, sql, values));
        }
    }

    internal class TableInfo
    {
        private static readonly ConcurrentDictionary<Type, TableInfo> cache = new ConcurrentDictionary<Type, TableInfo>();

        public string Name;
        public List<PropertyInfo> Columns;
        public PropertyInfo Primary;
        public bool Identity;

        public static TableInfo Get(Type type)
        {
            return cache.GetOrAdd(type, t =>
            {
                var table = new TableInfo { Name = t.Name };
                table.Columns = t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.CanWrite && SqlType(p.PropertyType) != null).ToList();
                foreach (PropertyInfo p in table.Columns)
                {
                    var column = p.GetCustomAttribute<ColumnAttribute>(true);
                    if (column != null && column.IsPrimary)
                    {
                        table.Primary = p;
                        table.Identity = column.IsIdentity;
                    }
                }
                return table;
            });
        }

        public static string SqlType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(Guid) || type == typeof(DateTime))
                return "TEXT";
            if (type.IsEnum || type == typeof(bool) || type == typeof(byte) || type == typeof(short) || type == typeof(int) || type == typeof(long))
                return "INTEGER";
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                return "REAL";
            if (type == typeof(byte[]))
                return "BLOB";
            return null;
        }

        public static object ToDb(object value)
        {
            if (value == null)
                return DBNull.Value;
            if (value is Guid)
                return value.ToString();
            if (value is DateTime)
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            if (value is Enum)
                return Convert.ToInt64(value);
            return value;
        }

        public static object FromDb(object value, Type type)
        {
            if (value == null || value is DBNull)
                return null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(Guid))
                return Guid.Parse(value.ToString());
            if (type == typeof(DateTime))
                return DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt64(value));
            if (type == typeof(byte[]))
                return value;
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    internal class Select<T> : ISelect<T> where T : class
    {
        private readonly SqliteFreeSql orm;
        private readonly List<KeyValuePair<string, object>> equals = new List<KeyValuePair<string, object>>();
        private readonly List<Func<T, bool>> wheres = new List<Func<T, bool>>();
        private Func<IEnumerable<T>, IEnumerable<T>> order;
        private int skip;
        private int? take;

        public Select(SqliteFreeSql orm)
        {
            this.orm = orm;
        }

        public ISelect<T> Where(Expression<Func<T, bool>> exp)
        {
            // column == value (the form the callers use) becomes SQL; any other condition is run on the rows read
            var body = exp.Body as BinaryExpression;
            if (body != null && body.NodeType == ExpressionType.Equal
                && (TryEquals(exp.Parameters[0], body.Left, body.Right) || TryEquals(exp.Parameters[0], body.Right, body.Left)))
            {
                return this;
            }
            wheres.Add(exp.Compile());
            return this;
        }

        private bool TryEquals(ParameterExpression row, Expression side, Expression other)
        {
            while (side.NodeType == ExpressionType.Convert)
            {
                side = ((UnaryExpression)side).Operand;
            }
            var member = side as MemberExpression;
            if (member == null || member.Expression != row || !orm.Table(typeof(T)).Columns.Any(c => c.Name == member.Member.Name)
                || new ParameterFinder(row).Finds(other))
            {
                return false;
            }
            object value = Expression.Lambda<Func<object>>(Expression.Convert(other, typeof(object))).Compile()();
            equals.Add(new KeyValuePair<string, object>(member.Member.Name, value));
            return true;
        }

        private class ParameterFinder : ExpressionVisitor
        {
            private readonly ParameterExpression parameter;
            private bool found;

            public ParameterFinder(ParameterExpression parameter)
            {
                this.parameter = parameter;
            }

            public bool Finds(Expression expression)
            {
                Visit(expression);
                return found;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                found |= node == parameter;
                return node;
            }
        }

        public ISelect<T> OrderByDescending<TMember>(Expression<Func<T, TMember>> column)
        {
            Func<T, TMember> key = column.Compile();
            order = rows => rows.OrderByDescending(key);
            return this;
        }

        public ISelect<T> Skip(int offset)
        {
            skip = offset;
            return this;
        }

        public ISelect<T> Take(int limit)
        {
            take = limit;
            return this;
        }

        private IEnumerable<T> Filtered()
        {
            return orm.ReadRows<T>(equals, 0, null).Where(row => wheres.All(w => w(row)));
        }

        public List<T> ToList(bool includeNestedMembers = false)
        {
            if (wheres.Count == 0 && order == null)
            {
                return orm.ReadRows<T>(equals, skip, take);
            }
            IEnumerable<T> rows = Filtered();
            if (order != null)
                rows = order(rows);
            rows = rows.Skip(skip);
            if (take != null)
                rows = rows.Take(take.Value);
            return rows.ToList();
        }

        public T First()
        {
            return ToList().FirstOrDefault();
        }

        public IDelete<T> ToDelete()
        {
            return new Delete<T>(orm, Filtered);
        }
    }

    internal class Insert<T> : IInsert<T> where T : class
    {
        private readonly SqliteFreeSql orm;
        private readonly T source;

        public Insert(SqliteFreeSql orm, T source)
        {
            this.orm = orm;
            this.source = source;
        }

        public int ExecuteAffrows()
        {
            return orm.InsertRows(new[] { source });
        }
    }

    internal class Delete<T> : IDelete<T> where T : class
    {
        private readonly SqliteFreeSql orm;
        private readonly Func<IEnumerable<T>> rows;

        public Delete(SqliteFreeSql orm, Func<IEnumerable<T>> rows)
        {
            this.orm = orm;
            this.rows = rows;
        }

        public int ExecuteAffrows()
        {
            return orm.DeleteRows(rows().ToList());
        }
    }

    /// <summary>
    /// Nothing here is written: the one caller builds the update and never executes it.
    /// </summary>
    internal class Update<T> : IUpdate<T> where T : class
    {
        public IUpdate<T> Where(Expression<Func<T, bool>> exp)
        {
            return this;
        }
    }

    internal class BaseRepository<T> : IBaseRepository<T> where T : class
    {
        private readonly SqliteFreeSql orm;
        private readonly ConditionalWeakTable<T, object[]> attached = new ConditionalWeakTable<T, object[]>();

        public BaseRepository(SqliteFreeSql orm)
        {
            this.orm = orm;
        }

        public ISelect<T> Select
        {
            get { return orm.Select<T>(); }
        }

        public ISelect<T> Where(Expression<Func<T, bool>> exp)
        {
            return orm.Select<T>().Where(exp);
        }

        public T Insert(T entity)
        {
            orm.InsertRows(new[] { entity });
            return entity;
        }

        public List<T> Insert(IEnumerable<T> entitys)
        {
            var list = entitys.ToList();
            orm.InsertRows(list);
            return list;
        }

        public int Delete(Expression<Func<T, bool>> predicate)
        {
            return orm.Select<T>().Where(predicate).ToDelete().ExecuteAffrows();
        }

        public void Attach(T entity)
        {
            TableInfo table = orm.Table(typeof(T));
            attached.Remove(entity);
            attached.Add(entity, table.Columns.Select(p => p.GetValue(entity)).ToArray());
        }

        public int Update(T entity)
        {
            TableInfo table = orm.Table(typeof(T));
            object[] snapshot;
            var columns = table.Columns.Where(p => p != table.Primary).ToList();
            if (attached.TryGetValue(entity, out snapshot))
            {
                // 只写 Attach 之后改过的列
                columns = columns.Where(p => !Equals(p.GetValue(entity), snapshot[table.Columns.IndexOf(p)])).ToList();
            }
            int count = orm.UpdateRow(entity, columns);
            if (snapshot != null)
            {
                Attach(entity);
            }
            return count;
        }

        public Task<int> UpdateAsync(T entity)
        {
            return Task.Run(() => Update(entity));
        }
    }
}
