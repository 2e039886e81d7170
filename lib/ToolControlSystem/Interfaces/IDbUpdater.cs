using System.Collections.Generic;

namespace ToolControlSystem.Interfaces
{
    /// <summary>
    /// Writes one record at a time to the program database.
    /// </summary>
    public interface IDbUpdater<T>
    {
        void Add(T item);
    }

    /// <summary>
    /// Writes a list of records to the program database.
    /// </summary>
    public interface IDbUpdaterBulk<T>
    {
        void Add(List<T> items);
    }
}
