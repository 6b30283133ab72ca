/*
 * Wraps an EF Core DbSet so callers can use the IDbSet interface. Add and Remove only forward to
 * the inner set and return the argument, so nothing reaches the database until the owning context
 * saves. The IQueryable members hand out the inner set's expression and provider, so LINQ written
 * against the adapter is translated and run by EF Core.
 */
using System;
using System.Data.Entity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace Ranorex.Dex.LocalStorage.EfCore
{
    /// <summary>
    /// Adapter that wraps an EF Core DbSet{T} to satisfy the
    /// System.Data.Entity.IDbSet{T} interface used by ILocalStorageContext.
    /// </summary>
    internal sealed class EfCoreDbSetAdapter<T> : IDbSet<T> where T : class
    {
        private readonly Microsoft.EntityFrameworkCore.DbSet<T> inner;

        public EfCoreDbSetAdapter(Microsoft.EntityFrameworkCore.DbSet<T> inner) {
            this.inner = inner;
        }

        // IDbSet<T> methods
        public T Add(T entity)          { inner.Add(entity); return entity; }
        public T Remove(T entity)       { inner.Remove(entity); return entity; }
        public T Find(params object[] keyValues) => inner.Find(keyValues);
        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor on T, and the new
        /// object is not attached to the context.
        /// </summary>
        public T Create()               => Activator.CreateInstance<T>();

        // IQueryable<T>
        public Type ElementType            => ((IQueryable)inner).ElementType;
        public Expression Expression       => ((IQueryable)inner).Expression;
        public IQueryProvider Provider     => ((IQueryable)inner).Provider;

        // IEnumerable<T>
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)inner).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
