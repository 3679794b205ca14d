/*
 * Gives any implementer a read-only integer Index that cannot be reassigned through this
 * interface.
 */
namespace Emu.Geometry.Base
{
    public interface IIndexable
    {
        int Index { get; }
    }
}
