/*
 * Projects points onto a surface along one fixed direction, passing that direction and the global
 * Model.Tolerance to the surface's own ProjectPointToSurface.
 */
using System.Collections.Generic;
using Emu.Geometry.Structs;
using Emu.Structural.Elements;

namespace Emu.Structural.Relax.Projection
{
    public class VectorProjection : IProjection
    {
        private EmuVector _projectionDir;
        public VectorProjection(EmuVector vec)
        {
            _projectionDir = vec;
        }
        public EmuPoint[] Project(IEmuSurface surf, List<EmuPoint> pt)
        {
            return surf.ProjectPointToSurface(_projectionDir, pt, Model.Tolerance);
        }
    }

}
