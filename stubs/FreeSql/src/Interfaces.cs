// Stands in for FreeSql's IFreeSql, ICodeFirst, ISelect, IInsert, IUpdate, IDelete, IBaseRepository
// and GetRepository, written from this repository's callers only (PririVio.Repository and GalviRia): just the members
// they call.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace FreeSql
{
    public interface IFreeSql
    {
        ICodeFirst CodeFirst { get; }

        IInsert<T> Insert<T>(T source) where T : class;

        ISelect<T> Select<T>() where T : class;

        IUpdate<T> Update<T>() where T : class;
    }

    public interface ICodeFirst
    {
        /// <summary>建表，或给已有的表补上缺少的列</summary>
        void SyncStructure(params Type[] entityTypes);
    }

    public interface IInsert<T> where T : class
    {
        int ExecuteAffrows();
    }

    public interface IDelete<T> where T : class
    {
        int ExecuteAffrows();
    }

    public interface IUpdate<T> where T : class
    {
        IUpdate<T> Where(Expression<Func<T, bool>> exp);
    }

    public interface ISelect<T> where T : class
    {
        ISelect<T> Where(Expression<Func<T, bool>> exp);

        ISelect<T> OrderByDescending<TMember>(Expression<Func<T, TMember>> column);

        ISelect<T> Skip(int offset);

        ISelect<T> Take(int limit);

        List<T> ToList(bool includeNestedMembers = false);

        /// <summary>第一条记录，没有时为 null</summary>
        T First();

        IDelete<T> ToDelete();
    }

    public interface IBaseRepository<T> where T : class
    {
        ISelect<T> Select { get; }

        ISelect<T> Where(Expression<Func<T, bool>> exp);

        T Insert(T entity);

        List<T> Insert(IEnumerable<T> entitys);

        int Delete(Expression<Func<T, bool>> predicate);

        /// <summary>记下实体此刻的值，之后的 Update 只写改过的列</summary>
        void Attach(T entity);

        int Update(T entity);

        Task<int> UpdateAsync(T entity);
    }

    public static class FreeSqlRepositoryExtensions
    {
        public static IBaseRepository<T> GetRepository<T>(this IFreeSql fsql) where T : class
        {
            return new BaseRepository<T>((SqliteFreeSql)fsql);
        }
    }
}
