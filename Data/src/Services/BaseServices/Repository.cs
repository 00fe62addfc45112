/*
 * Implements the generic repository over the context's DbSet for T. Reads run as Entity Framework
 * queries. Add, Update and Delete only mark entities in the context's change tracker, and nothing
 * is written until that context saves.
 */
using Database;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace Data.Services.BaseServices
{
    public class Repository<T> : IRepository<T> where T : class
    {
        private readonly DbSet<T> set;

        public Repository(ApplicationDbContext context)
        {
            set = context.Set<T>();
        }

        public Task<T?> Get(Expression<Func<T, bool>> predicate) => set.FirstOrDefaultAsync(predicate);

        /// <summary>
        /// FindAsync looks first among the entities the context already tracks and only then
        /// queries by primary key.
        /// </summary>
        public async Task<T?> Get(object id) => await set.FindAsync(id);

        public IQueryable<T> GetQueryable(Expression<Func<T, bool>> predicate) => set.Where(predicate);

        public Task<List<T>> GetAll(Expression<Func<T, bool>> predicate) => set.Where(predicate).ToListAsync();

        public IEnumerable<T> GetAll() => set.ToList();

        public T Add(T entity) => set.Add(entity).Entity;

        public void Update(T entity) => set.Update(entity);

        public void Delete(T entity) => set.Remove(entity);
    }
}
