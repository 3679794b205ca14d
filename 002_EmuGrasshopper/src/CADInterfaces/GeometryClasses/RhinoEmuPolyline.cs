/*
 * Wraps a Rhino polyline as an EmuPolyline subtype, keeping the instance passed to its constructor
 * in a private field.
 */
using Emu.Geometry.Structs;
using Rhino.Geometry;

namespace CADInterfaces.GeometryClasses
{
    public class RhinoEmuPolyline : EmuPolyline
    {
        private Polyline _polyline;
        public RhinoEmuPolyline(Polyline pl)
        {
            _polyline = pl;
        }
    }
}
