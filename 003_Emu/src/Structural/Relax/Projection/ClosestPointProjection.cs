/*
 * Projects each point onto the surface at its closest point: ClosestPoint yields the (u, v)
 * parameters, and PointAt evaluates them back into a 3D point.
 */
using System.Collections.Generic;
using Emu.Geometry.Structs;

namespace Emu.Structural.Relax.Projection
{
    public class ClosestPointProjection : IProjection
    {
        public EmuPoint[] Project(IEmuSurface surf, List<EmuPoint> pts)
        {
            // The result keeps the input order and length; an empty list gives an empty array.
            EmuPoint[] projected = new EmuPoint[pts.Count];
            int i = 0;
            foreach (EmuPoint pt in pts)
            {
                surf.ClosestPoint(pt, out double closestU, out double closestV);
                projected[i] = surf.PointAt(closestU, closestV);
                i++;
            }
            return projected;
        }
    }
}
