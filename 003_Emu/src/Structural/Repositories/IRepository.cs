using System.Collections.Generic;

namespace Emu.Structural.Repositories
{
    /// <summary>
    /// A collection of model items; ListRepository is the implementation.
    /// </summary>
    public interface IRepository<T> : ICollection<T>
    {
    }
}
