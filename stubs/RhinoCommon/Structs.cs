// Stand-in for the CAD host (Rhino), not the real RhinoCommon: only the members the Emu plug-in
// uses, written from its call sites. Document, line, interval, plane, box, transform, mesh face.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino
{
    public class RhinoDoc
    {
        private RhinoDoc() { }

        /// <summary>The stand-in has no open document, so this is always null.</summary>
        public static RhinoDoc ActiveDoc => null;
        public double ModelAbsoluteTolerance => 0.001;
    }
}

namespace Rhino.Geometry
{
    public struct Line
    {
        public Line(Point3d from, Point3d to) { From = from; To = to; }
        public Line(double x0, double y0, double z0, double x1, double y1, double z1) : this(new Point3d(x0, y0, z0), new Point3d(x1, y1, z1)) { }

        public Point3d From { get; }
        public Point3d To { get; }
        public double FromX => From.X;
        public double FromY => From.Y;
        public double FromZ => From.Z;
        public double ToX => To.X;
        public double ToY => To.Y;
        public double ToZ => To.Z;
        public double Length => From.DistanceTo(To);

        public NurbsCurve ToNurbsCurve() => new NurbsCurve(new[] { From, To });
    }

    public struct Interval
    {
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }

        public double T0 { get; }
        public double T1 { get; }
        public bool IsValid => Support.IsValid(T0) && Support.IsValid(T1);
        public static Interval Unset => new Interval(Support.UnsetValue, Support.UnsetValue);
    }

    /// <summary>Origin with an orthonormal frame; the default plane has zero axes and is not valid.</summary>
    public struct Plane
    {
        /// <summary>The X axis is some unit vector perpendicular to the normal.</summary>
        public Plane(Point3d origin, Vector3d normal) : this()
        {
            var z = Unit(normal);
            double x = Math.Abs(z.X), y = Math.Abs(z.Y);
            var helper = y <= x && y <= Math.Abs(z.Z) ? new Vector3d(0, 1, 0) : x <= Math.Abs(z.Z) ? new Vector3d(1, 0, 0) : new Vector3d(0, 0, 1);
            var xAxis = Unit(Vector3d.Cross(helper, z));
            Origin = origin; XAxis = xAxis; YAxis = Vector3d.Cross(z, xAxis); ZAxis = z;
        }

        /// <summary>X along xDirection; Y is the part of yDirection perpendicular to X.</summary>
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection) : this()
        {
            var xAxis = Unit(xDirection);
            var z = Unit(Vector3d.Cross(xAxis, yDirection));
            Origin = origin; XAxis = xAxis; YAxis = Vector3d.Cross(z, xAxis); ZAxis = z;
        }

        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }
        public Vector3d Normal => ZAxis;
        public static Plane WorldXY => new Plane(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0));

        public bool IsValid
        {
            get
            {
                bool IsUnit(Vector3d v) => v.IsValid && Math.Abs(v.Length - 1) <= 1e-8;
                bool Orthogonal(Vector3d a, Vector3d b) => Math.Abs(Vector3d.Dot(a, b)) <= 1e-8;
                return Origin.IsValid && IsUnit(XAxis) && IsUnit(YAxis) && IsUnit(ZAxis)
                    && Orthogonal(XAxis, YAxis) && Orthogonal(YAxis, ZAxis) && Orthogonal(ZAxis, XAxis);
            }
        }

        /// <summary>The unit vector, or the vector unchanged when it cannot be unitized.</summary>
        internal static Vector3d Unit(Vector3d vector) { vector.Unitize(); return vector; }
    }

    public struct BoundingBox
    {
        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }

        public Point3d Min { get; }
        public Point3d Max { get; }
        public bool IsValid => Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;

        internal static BoundingBox Of(IEnumerable<Point3d> points) => new BoundingBox(
            new Point3d(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
            new Point3d(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)));
    }

    /// <summary>Affine transform, kept as the upper 3 x 4 part of the matrix.</summary>
    public struct Transform
    {
        private readonly double[,] matrix;

        private Transform(double[,] matrix) { this.matrix = matrix; }

        /// <summary>Takes a point with coordinates (x, y, z) in plane from to the point with the same coordinates in plane to.</summary>
        public static Transform PlaneToPlane(Plane from, Plane to)
        {
            var source = new[] { from.XAxis, from.YAxis, from.ZAxis };
            var target = new[] { to.XAxis, to.YAxis, to.ZAxis };
            var matrix = new double[3, 4];
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                    for (int k = 0; k < 3; k++) matrix[row, column] += target[k][row] * source[k][column];
                matrix[row, 3] = to.Origin[row];
                for (int column = 0; column < 3; column++) matrix[row, 3] -= matrix[row, column] * from.Origin[column];
            }
            return new Transform(matrix);
        }

        internal Point3d Apply(Point3d point)
        {
            var m = matrix;
            double Row(int row) => m[row, 0] * point.X + m[row, 1] * point.Y + m[row, 2] * point.Z + m[row, 3];
            return new Point3d(Row(0), Row(1), Row(2));
        }
    }

    /// <summary>Mesh face by vertex indices; a triangle repeats C as D.</summary>
    public struct MeshFace
    {
        internal MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }

        public int A { get; }
        public int B { get; }
        public int C { get; }
        public int D { get; }
        public bool IsQuad => C != D;
        public bool IsTriangle => C == D;
        internal int[] Corners => IsQuad ? new[] { A, B, C, D } : new[] { A, B, C };

        internal MeshFace Flip() => IsQuad ? new MeshFace(A, D, C, B) : new MeshFace(A, C, B, B);
    }

    public enum LoftType { Normal, Straight }
}
