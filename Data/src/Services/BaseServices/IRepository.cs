/*
 * Declares generic reads and writes over one entity class: a single lookup by predicate or by key,
 * a filtered query that callers can keep composing, list reads, and add, update and delete.
 */
using System.Linq.Expressions;

namespace Data.Services.BaseServices
{
    public interface IRepository<T> where T : class
    {
        Task<T?> Get(Expression<Func<T, bool>> predicate);
        Task<T?> Get(object id);
        IQueryable<T> GetQueryable(Expression<Func<T, bool>> predicate);
        Task<List<T>> GetAll(Expression<Func<T, bool>> predicate);
        IEnumerable<T> GetAll();
        T Add(T entity);
        void Update(T entity);
        void Delete(T entity);
    }
}
