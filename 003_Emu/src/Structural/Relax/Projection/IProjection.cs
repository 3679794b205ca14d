/*
 * Takes a list of points and an IEmuSurface and returns the projected points as an array.
 */
using System.Collections.Generic;

using Emu.Geometry.Structs;

namespace Emu.Structural.Relax.Projection
{
    public interface IProjection
    {
        EmuPoint[] Project(IEmuSurface surf, List<EmuPoint> pts);
    }
}
