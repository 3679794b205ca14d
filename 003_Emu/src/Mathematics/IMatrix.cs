/*
 * Generic matrix contract limited to a settable two-index indexer of element type T.
 */
namespace Emu.Mathematics
{
    public interface IMatrix<T>
    {
        T this[int i, int j] { get; set; }
    }
}
