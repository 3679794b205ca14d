// Stand-in for the CAD host (Rhino), not the real RhinoCommon: only the members the Emu plug-in
// uses, written from its call sites. Only point projection is computed; the other intersections
// need a NURBS/Brep kernel and throw.
using System.Collections.Generic;

namespace Rhino.Geometry.Intersect
{
    public static class Intersection
    {
        /// <summary>Every crossing of the line through each point along direction with a brep face, in point order.</summary>
        public static Point3d[] ProjectPointsToBreps(IEnumerable<Brep> breps, IEnumerable<Point3d> points, Vector3d direction, double tolerance)
        {
            var hits = new List<Point3d>();
            foreach (var point in points)
                foreach (var brep in breps)
                    foreach (var face in brep.FaceList)
                        if (face.HitAlong(point, direction, tolerance, out Point3d hit)) hits.Add(hit);
            return hits.ToArray();
        }

        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance) => throw Support.NotSupported();
        public static CurveIntersections CurveSurface(Curve curve, Surface surface, double tolerance, double overlapTolerance) => throw Support.NotSupported();
        public static bool CurveBrep(Curve curve, Brep brep, double tolerance, out Curve[] overlapCurves, out Point3d[] intersectionPoints) => throw Support.NotSupported();
        public static bool SurfaceSurface(Surface surfaceA, Surface surfaceB, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints) => throw Support.NotSupported();
        public static bool BrepPlane(Brep brep, Plane plane, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints) => throw Support.NotSupported();
    }

    /// <summary>Type only: no intersection here makes one.</summary>
    public class CurveIntersections
    {
        private CurveIntersections() { }

        public int Count => throw Support.NotSupported();
        public IntersectionEvent this[int index] => throw Support.NotSupported();
    }

    public class IntersectionEvent
    {
        private IntersectionEvent() { }

        public bool IsPoint => throw Support.NotSupported();
        public Point3d PointA => throw Support.NotSupported();
    }
}
