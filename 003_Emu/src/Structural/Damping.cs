/*
 * Two damping modes, viscous and kinetic; an unset Damping value is viscous.
 */
using Emu.Geometry.Structs;
using MathNet.Numerics.Integration;

namespace Emu.Structural
{
    public enum Damping
    {
        viscous,
        kinetic
    }
}
