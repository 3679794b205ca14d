// Stand-in for the CAD host (Rhino), not the real RhinoCommon: only the members the Emu plug-in
// uses, written from its call sites. Every curve here is a polyline through its corner points.
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Collections;

namespace Rhino.Collections
{
    public class Point3dList : List<Point3d>
    {
        public Point3dList(IEnumerable<Point3d> collection) : base(collection) { }
    }
}

namespace Rhino.Geometry
{
    /// <summary>Base of the geometry classes; the members throw unless a class overrides them.</summary>
    public abstract class GeometryBase
    {
        /// <summary>
        /// Validity, transforms and bounding boxes throw here unless overridden, unlike
        /// RhinoCommon, where every geometry object answers them.
        /// </summary>
        public virtual bool IsValid => throw Support.NotSupported();
        public virtual bool Transform(Transform xform) => throw Support.NotSupported();
        public virtual BoundingBox GetBoundingBox(bool accurate) => throw Support.NotSupported();
    }

    public class Polyline : Point3dList
    {
        public Polyline(IEnumerable<Point3d> collection) : base(collection) { }

        public NurbsCurve ToNurbsCurve() => new NurbsCurve(this);
    }

    /// <summary>
    /// A polyline through Corners. Start and end points, length, points at a length fraction and
    /// transforms are computed; the other analysis needs a NURBS kernel and throws.
    /// </summary>
    public class Curve : GeometryBase
    {
        internal readonly List<Point3d> Corners;

        internal Curve(IEnumerable<Point3d> corners) { Corners = corners.ToList(); }

        public Point3d PointAtStart => Corners[0];
        public Point3d PointAtEnd => Corners[Corners.Count - 1];

        /// <summary>
        /// Length is the sum of straight segment lengths, which matches RhinoCommon only for curves
        /// that really are polylines.
        /// </summary>
        public double GetLength() => Enumerable.Range(1, Corners.Count - 1).Sum(i => Corners[i - 1].DistanceTo(Corners[i]));

        /// <summary>The point at the fraction s of the length, measured from the start.</summary>
        public Point3d PointAtNormalizedLength(double s)
        {
            double remaining = s * GetLength();
            for (int i = 1; i < Corners.Count; i++)
            {
                double segment = Corners[i - 1].DistanceTo(Corners[i]);
                if (remaining <= segment || i == Corners.Count - 1)
                    return Corners[i - 1] + (Corners[i] - Corners[i - 1]) * (segment == 0 ? 0 : remaining / segment);
                remaining -= segment;
            }
            return Corners[0];
        }

        public NurbsCurve ToNurbsCurve() => new NurbsCurve(Corners);

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Corners.Count; i++) Corners[i] = xform.Apply(Corners[i]);
            return true;
        }

        /// <summary>
        /// These members throw in this stub, whereas RhinoCommon answers them for any curve.
        /// </summary>
        public int Degree => throw Support.NotSupported();
        public int Dimension => throw Support.NotSupported();
        public int SpanCount => throw Support.NotSupported();
        public Interval Domain { get => throw Support.NotSupported(); set => throw Support.NotSupported(); }
        public bool IsClosed => throw Support.NotSupported();
        public bool IsPeriodic => throw Support.NotSupported();
        public Vector3d TangentAtStart => throw Support.NotSupported();
        public Vector3d TangentAtEnd => throw Support.NotSupported();
        public bool ClosestPoint(Point3d testPoint, out double t) => throw Support.NotSupported();
        public bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance) => throw Support.NotSupported();
        public bool ClosestPoints(Curve otherCurve, out Point3d pointOnThisCurve, out Point3d pointOnOtherCurve) => throw Support.NotSupported();
        public Vector3d CurvatureAt(double t) => throw Support.NotSupported();
        public bool IsPlanar() => throw Support.NotSupported();
        public bool IsPlanar(double tolerance) => throw Support.NotSupported();
        public bool LengthParameter(double segmentLength, out double t) => throw Support.NotSupported();
        public bool LengthParameter(double segmentLength, out double t, double fractionalTolerance) => throw Support.NotSupported();
        public Point3d PointAt(double t) => throw Support.NotSupported();
        public Point3d PointAtLength(double length) => throw Support.NotSupported();
        public Vector3d TangentAt(double t) => throw Support.NotSupported();
        public double[] DivideByCount(int segmentCount, bool includeEnds) => throw Support.NotSupported();
        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points) => throw Support.NotSupported();
        public double[] DivideByLength(double segmentLength, bool includeStart) => throw Support.NotSupported();
        public double[] DivideByLength(double segmentLength, bool includeStart, out Point3d[] points) => throw Support.NotSupported();
        public Curve[] PullToBrepFace(BrepFace face, double tolerance) => throw Support.NotSupported();
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance) => throw Support.NotSupported();
        public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree) => throw Support.NotSupported();
    }

    /// <summary>A degree 1 curve whose control points are the polyline corners.</summary>
    public class NurbsCurve : Curve
    {
        internal NurbsCurve(IEnumerable<Point3d> corners) : base(corners) { }

        /// <summary>
        /// Only Count is offered here; RhinoCommon's point list also gives the control points
        /// themselves.
        /// </summary>
        public NurbsCurvePointList Points => new NurbsCurvePointList(Corners.Count);
    }
}

namespace Rhino.Geometry.Collections
{
    public class NurbsCurvePointList
    {
        internal NurbsCurvePointList(int count) { Count = count; }

        public int Count { get; }
    }
}
