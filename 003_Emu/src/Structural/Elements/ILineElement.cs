/*
 * Two-node line element view; the ICartesian constraint on TNode guarantees that Start and End
 * expose coordinates.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;

namespace Emu.Structural.Elements
{
    public interface ILineElement<TNode>
        where TNode : ICartesian
    {
        double Length { get; }
        EmuVector LineVector { get; }
        TNode Start { get; }
        TNode End { get; }
    }
}
