using System.Linq;

namespace System.Data.Entity
{
    /// <summary>
    /// Abstraction over Entity Framework's IDbSet that works with both
    /// EF6 (System.Data.Entity.DbSet) and EF Core (Microsoft.EntityFrameworkCore.DbSet).
    /// </summary>
    public interface IDbSet<T> : IQueryable<T> where T : class
    {
        /// <summary>
        /// Add and Remove only stage changes; nothing is written until the context saves.
        /// </summary>
        T Add(T entity);
        T Remove(T entity);
        T Find(params object[] keyValues);
        T Create();
    }
}
