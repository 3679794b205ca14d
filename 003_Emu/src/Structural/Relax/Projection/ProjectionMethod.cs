/*
 * Three projection choices, Vertical, ClosestPoint and Custom; Vertical is the default value.
 */
using Emu.Geometry.Structs;

namespace Emu.Structural.Relax.Projection
{
    public enum ProjectionMethod
    {
        Vertical,
        ClosestPoint,
        Custom
    }
}
