/*
 * Stand-in for the store platform: a table of entities kept in memory. Insert gives each row the
 * next Id; update and delete find the row by Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Nop.Core;

namespace Nop.Data;

public interface IRepository<TEntity> where TEntity : BaseEntity
{
    /// <summary>
    /// Gets the rows as they are now.
    /// </summary>
    IQueryable<TEntity> Table { get; }

    Task InsertAsync(TEntity entity);

    Task UpdateAsync(TEntity entity);

    Task DeleteAsync(TEntity entity);
}

public class MemoryRepository<TEntity> : IRepository<TEntity> where TEntity : BaseEntity
{
    private readonly List<TEntity> _rows = new();
    private int _lastId;

    public IQueryable<TEntity> Table
    {
        get
        {
            lock (_rows)
                return _rows.ToList().AsQueryable();
        }
    }

    public Task InsertAsync(TEntity entity)
    {
        lock (_rows)
        {
            entity.Id = ++_lastId;
            _rows.Add(entity);
        }

        return Task.CompletedTask;
    }

    public Task UpdateAsync(TEntity entity)
    {
        lock (_rows)
            _rows[_rows.FindIndex(row => row.Id == entity.Id)] = entity;

        return Task.CompletedTask;
    }

    public Task DeleteAsync(TEntity entity)
    {
        lock (_rows)
            _rows.RemoveAll(row => row.Id == entity.Id);

        return Task.CompletedTask;
    }
}
