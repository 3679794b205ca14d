/*
 * A node with coordinates and an index, plus a settable ColumnInCMatrix position.
 */
using Emu.Geometry.Base;

namespace Emu.Structural.ForceDensity
{
    public interface IFdNode : ICartesian, IIndexable
    {
        int ColumnInCMatrix { get; set; }
    }
}
