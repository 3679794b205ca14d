// Stand-in for the CAD host (Rhino), not the real RhinoCommon: only the members the Emu plug-in
// uses, written from its call sites. Surfaces are bilinear patches; a brep is a set of such
// faces (planar polygons of three or four corners in practice).
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    /// <summary>
    /// Bilinear patch over [0,1] x [0,1] through Corners at (0,0), (1,0), (1,1), (0,1); planar when
    /// the corners are. Evaluation, closest point and bounding box are computed; differential
    /// geometry throws.
    /// </summary>
    public class Surface : GeometryBase
    {
        internal readonly Point3d[] Corners;

        internal Surface(Point3d[] corners) { Corners = corners; }

        private Vector3d Twist => (Corners[2] - Corners[1]) + -(Corners[3] - Corners[0]);
        private Vector3d DerivativeU(double v) => (Corners[1] - Corners[0]) + Twist * v;
        private Vector3d DerivativeV(double u) => (Corners[3] - Corners[0]) + Twist * u;

        public override bool IsValid => Corners.All(p => p.IsValid);

        /// <summary>A bilinear patch lies inside the box of its corners, so the box is exact.</summary>
        public override BoundingBox GetBoundingBox(bool accurate) => BoundingBox.Of(Corners);

        public Brep ToBrep() => new Brep(new[] { new BrepFace(Corners.ToArray()) });
        public NurbsSurface ToNurbsSurface() => new NurbsSurface(Corners.ToArray());

        public Point3d PointAt(double u, double v) => Corners[0] + (Corners[1] - Corners[0]) * u + (Corners[3] - Corners[0]) * v + Twist * (u * v);

        /// <summary>Best point of an 11 x 11 grid, refined by Gauss-Newton steps clamped to the domain.</summary>
        public bool ClosestPoint(Point3d testPoint, out double u, out double v)
        {
            u = v = 0;
            double best = double.MaxValue;
            for (int i = 0; i <= 10; i++)
                for (int j = 0; j <= 10; j++)
                {
                    double distance = PointAt(i / 10.0, j / 10.0).DistanceTo(testPoint);
                    if (distance < best) { best = distance; u = i / 10.0; v = j / 10.0; }
                }
            for (int step = 0; step < 30; step++)
            {
                Vector3d su = DerivativeU(v), sv = DerivativeV(u), r = testPoint - PointAt(u, v);
                double a = Vector3d.Dot(su, su), b = Vector3d.Dot(su, sv), c = Vector3d.Dot(sv, sv), det = a * c - b * b;
                if (det <= 1e-12 * a * c) break;
                double ru = Vector3d.Dot(su, r), rv = Vector3d.Dot(sv, r);
                u = Math.Min(1, Math.Max(0, u + (c * ru - b * rv) / det));
                v = Math.Min(1, Math.Max(0, v + (a * rv - b * ru) / det));
            }
            return true;
        }

        /// <summary>
        /// Where the line through point along direction crosses the patch: Newton steps on
        /// PointAt(u, v) = point + t * direction from the patch centre.
        /// </summary>
        internal bool HitAlong(Point3d point, Vector3d direction, double tolerance, out Point3d hit)
        {
            double u = 0.5, v = 0.5, t = 0;
            var back = -direction;
            for (int step = 0; step < 30; step++)
            {
                Vector3d su = DerivativeU(v), sv = DerivativeV(u), f = PointAt(u, v) - (point + direction * t);
                double det = Vector3d.Dot(su, Vector3d.Cross(sv, back));
                if (det == 0) break;
                u -= Vector3d.Dot(f, Vector3d.Cross(sv, back)) / det;
                v -= Vector3d.Dot(su, Vector3d.Cross(f, back)) / det;
                t -= Vector3d.Dot(su, Vector3d.Cross(sv, f)) / det;
            }
            hit = point + direction * t;
            const double inside = 1e-9;
            return u >= -inside && u <= 1 + inside && v >= -inside && v <= 1 + inside && PointAt(u, v).DistanceTo(hit) <= tolerance;
        }

        public Vector3d NormalAt(double u, double v) => throw Support.NotSupported();
        public int Degree(int direction) => throw Support.NotSupported();
        public int IsAtSeam(double u, double v) => throw Support.NotSupported();
        public bool IsPlanar() => throw Support.NotSupported();
        public bool IsPlanar(double tolerance) => throw Support.NotSupported();
        public bool IsClosed(int direction) => throw Support.NotSupported();
        public bool FrameAt(double u, double v, out Plane frame) => throw Support.NotSupported();
        public Interval Domain(int direction) => throw Support.NotSupported();
        public SurfaceCurvature CurvatureAt(double u, double v) => throw Support.NotSupported();
        public bool Evaluate(double u, double v, int numberDerivatives, out Point3d point, out Vector3d[] derivatives) => throw Support.NotSupported();
        public static Surface CreateExtrusion(Curve profile, Vector3d direction) => throw Support.NotSupported();
    }

    public class NurbsSurface : Surface
    {
        internal NurbsSurface(Point3d[] corners) : base(corners) { }

        /// <summary>
        /// Not called by the plug-in: the way for the Grasshopper stand-in and tests to make a
        /// surface, the patch through four corners in cyclic order.
        /// </summary>
        public static NurbsSurface CreateFromCorners(Point3d corner1, Point3d corner2, Point3d corner3, Point3d corner4) => new NurbsSurface(new[] { corner1, corner2, corner3, corner4 });
    }

    public class SurfaceCurvature
    {
        private SurfaceCurvature() { }

        public Vector3d Direction(int direction) => throw Support.NotSupported();
    }

    public class BrepFace : Surface
    {
        internal BrepFace(Point3d[] corners) : base(corners) { }

        /// <summary>The outline: the corners without repeats of the previous or first corner.</summary>
        internal List<Point3d> Loop
        {
            get
            {
                var loop = new List<Point3d>();
                foreach (var p in Corners)
                    if (loop.Count == 0 || p.DistanceTo(loop[loop.Count - 1]) > 0 && p.DistanceTo(loop[0]) > 0) loop.Add(p);
                return loop;
            }
        }

        internal Point3d Centre
        {
            get
            {
                var loop = Loop;
                var sum = new Vector3d();
                foreach (var p in loop) sum += p - loop[0];
                return loop[0] + sum * (1.0 / loop.Count);
            }
        }

        internal bool HasSide(Point3d a, Point3d b)
        {
            var loop = Loop;
            return Enumerable.Range(0, loop.Count).Any(i => loop[i].Equals(a) && loop[(i + 1) % loop.Count].Equals(b) || loop[i].Equals(b) && loop[(i + 1) % loop.Count].Equals(a));
        }

        /// <summary>Finds a side of this face that is also a side of other, within tolerance.</summary>
        internal bool SharesSide(BrepFace other, double tolerance, out Point3d a, out Point3d b)
        {
            List<Point3d> p = Loop, q = other.Loop;
            bool Same(Point3d x, Point3d y) => x.DistanceTo(y) <= tolerance;
            for (int i = 0; i < p.Count; i++)
                for (int j = 0; j < q.Count; j++)
                {
                    a = p[i]; b = p[(i + 1) % p.Count];
                    Point3d c = q[j], d = q[(j + 1) % q.Count];
                    if (Same(a, d) && Same(b, c) || Same(a, c) && Same(b, d)) return true;
                }
            a = b = default(Point3d);
            return false;
        }
    }

    public enum EdgeAdjacency { None = 0, Naked = 1, Interior = 2, NonManifold = 3 }

    /// <summary>A straight side of a face; naked when one face has it, interior when two do.</summary>
    public class BrepEdge : Curve
    {
        internal BrepEdge(Point3d start, Point3d end, int faceCount) : base(new[] { start, end }) { Valence = (EdgeAdjacency)Math.Min(faceCount, 3); }

        public EdgeAdjacency Valence { get; }
    }

    public class Brep : GeometryBase
    {
        internal readonly List<BrepFace> FaceList;
        private BrepEdgeList edges;

        internal Brep(IEnumerable<BrepFace> faces) { FaceList = faces.ToList(); }

        public BrepFaceList Faces => new BrepFaceList(FaceList);

        /// <summary>The face sides, a side shared by two faces once.</summary>
        public BrepEdgeList Edges
        {
            get
            {
                if (edges != null) return edges;
                var list = new List<BrepEdge>();
                foreach (var face in FaceList)
                {
                    var loop = face.Loop;
                    for (int i = 0; i < loop.Count; i++)
                    {
                        Point3d a = loop[i], b = loop[(i + 1) % loop.Count];
                        if (!list.Any(e => e.PointAtStart.Equals(a) && e.PointAtEnd.Equals(b) || e.PointAtStart.Equals(b) && e.PointAtEnd.Equals(a)))
                            list.Add(new BrepEdge(a, b, FaceList.Count(f => f.HasSide(a, b))));
                    }
                }
                return edges = new BrepEdgeList(list);
            }
        }

        public override bool Transform(Transform xform)
        {
            foreach (var face in FaceList)
                for (int i = 0; i < face.Corners.Length; i++) face.Corners[i].Transform(xform);
            edges = null;
            return true;
        }

        /// <summary>
        /// Only a straight loft through curves with equal point counts, without start or end point and
        /// not closed: one brep of quads between neighbouring curves. Empty, never null, when the
        /// curves do not allow it.
        /// </summary>
        public static Brep[] CreateFromLoft(IEnumerable<Curve> curves, Point3d start, Point3d end, LoftType loftType, bool closed)
        {
            if (loftType != LoftType.Straight || start.IsValid || end.IsValid || closed) throw Support.NotSupported();
            var sections = curves.Select(curve => curve.Corners).ToList();
            if (sections.Count < 2 || sections.Any(s => s.Count != sections[0].Count) || sections[0].Count < 2) return new Brep[0];
            var faces = new List<BrepFace>();
            for (int i = 1; i < sections.Count; i++)
                for (int j = 1; j < sections[i].Count; j++)
                    faces.Add(new BrepFace(new[] { sections[i - 1][j - 1], sections[i - 1][j], sections[i][j], sections[i][j - 1] }));
            return new[] { new Brep(faces) };
        }

        /// <summary>Breps that share a face side, within tolerance, become one brep.</summary>
        public static Brep[] JoinBreps(IEnumerable<Brep> brepsToJoin, double tolerance)
        {
            var groups = new List<List<BrepFace>>();
            foreach (var brep in brepsToJoin)
            {
                var faces = brep.FaceList.Select(f => new BrepFace(f.Corners.ToArray())).ToList();
                foreach (var group in groups.Where(g => g.Any(f => faces.Any(h => f.SharesSide(h, tolerance, out _, out _)))).ToList())
                {
                    faces.InsertRange(0, group);
                    groups.Remove(group);
                }
                groups.Add(faces);
            }
            return groups.Select(g => new Brep(g)).ToArray();
        }
    }

    /// <summary>Type only: the unroller makes no dots.</summary>
    public class TextDot : GeometryBase
    {
        private TextDot() { }
    }

    public class AreaMassProperties
    {
        private AreaMassProperties(double area, Point3d centroid) { Area = area; Centroid = centroid; }

        public double Area { get; }
        public Point3d Centroid { get; }

        /// <summary>Sums over the faces, each cut into a fan of triangles from its first corner.</summary>
        public static AreaMassProperties Compute(Brep brep)
        {
            double area = 0;
            var origin = new Point3d();
            var moment = new Vector3d();
            foreach (var face in brep.FaceList)
            {
                var loop = face.Loop;
                for (int i = 2; i < loop.Count; i++)
                {
                    double triangle = Vector3d.Cross(loop[i - 1] - loop[0], loop[i] - loop[0]).Length / 2;
                    area += triangle;
                    moment += ((loop[0] - origin) + (loop[i - 1] - origin) + (loop[i] - origin)) * (triangle / 3);
                }
            }
            return new AreaMassProperties(area, origin + moment * (1 / area));
        }
    }

    /// <summary>
    /// Unrolls a brep of planar faces into the XY plane. The first face of each connected piece is
    /// laid by its own frame; the other faces, in their order, are each hinged about the side they
    /// share with the latest face laid, onto the far side of it, so a loft, whose faces run in order,
    /// opens where its sections start and end. Points and curves follow the face they lie on
    /// (a curve by its midpoint); those on no face, within AbsoluteTolerance, are dropped.
    /// </summary>
    public class Unroller
    {
        private readonly Brep brep;
        private readonly List<Point3d> points = new List<Point3d>();
        private readonly List<Curve> curves = new List<Curve>();

        public Unroller(Brep brep) { this.brep = brep; }

        public double AbsoluteTolerance { get; set; } = 0.001;
        public double RelativeTolerance { get; set; }
        /// <summary>True gives one brep per face; false one brep per connected piece.</summary>
        public bool ExplodeOutput { get; set; }

        public void AddFollowingGeometry(Point3d point) => points.Add(point);
        public void AddFollowingGeometry(IEnumerable<Curve> curves) => this.curves.AddRange(curves);

        public Brep[] PerformUnroll(out Curve[] unrolledCurves, out Point3d[] unrolledPoints, out TextDot[] unrolledDots)
        {
            var faces = brep.FaceList;
            var laid = new Transform?[faces.Count];
            var pieces = new List<List<int>>();
            for (int first = 0; first < faces.Count; first++)
            {
                if (laid[first] != null) continue;
                var loop = faces[first].Loop;
                laid[first] = Transform.PlaneToPlane(new Plane(loop[0], loop[1] - loop[0], faces[first].Centre - loop[0]), Plane.WorldXY);
                var piece = new List<int> { first };
                for (bool added = true; added;)
                {
                    added = false;
                    for (int j = 0; j < faces.Count; j++)
                    {
                        int k = laid[j] == null ? piece.FindLastIndex(p => faces[p].SharesSide(faces[j], AbsoluteTolerance, out _, out _)) : -1;
                        if (k < 0) continue;
                        faces[piece[k]].SharesSide(faces[j], AbsoluteTolerance, out Point3d a, out Point3d b);
                        var parent = laid[piece[k]].Value;
                        Point3d flatA = parent.Apply(a), flatB = parent.Apply(b);
                        laid[j] = Transform.PlaneToPlane(new Plane(a, b - a, faces[j].Centre - a), new Plane(flatA, flatB - flatA, flatA - parent.Apply(faces[piece[k]].Centre)));
                        piece.Add(j);
                        added = true;
                    }
                }
                pieces.Add(piece);
            }

            int FaceOf(Point3d point)
            {
                int found = -1;
                double nearest = AbsoluteTolerance;
                for (int i = 0; i < faces.Count; i++)
                {
                    faces[i].ClosestPoint(point, out double u, out double v);
                    double distance = faces[i].PointAt(u, v).DistanceTo(point);
                    if (distance <= nearest) { found = i; nearest = distance; }
                }
                return found;
            }
            var pointsOut = new List<Point3d>();
            foreach (var point in points)
            {
                int face = FaceOf(point);
                if (face >= 0) pointsOut.Add(laid[face].Value.Apply(point));
            }
            var curvesOut = new List<Curve>();
            foreach (var curve in curves)
            {
                int face = FaceOf(curve.PointAtNormalizedLength(0.5));
                if (face < 0) continue;
                var copy = curve.ToNurbsCurve();
                copy.Transform(laid[face].Value);
                curvesOut.Add(copy);
            }
            unrolledCurves = curvesOut.ToArray();
            unrolledPoints = pointsOut.ToArray();
            unrolledDots = new TextDot[0];
            Brep Laid(IEnumerable<int> indices) => new Brep(indices.Select(i => new BrepFace(faces[i].Corners.Select(laid[i].Value.Apply).ToArray())));
            return ExplodeOutput ? pieces.SelectMany(p => p).Select(i => Laid(new[] { i })).ToArray() : pieces.Select(Laid).ToArray();
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class BrepFaceList
    {
        private readonly List<BrepFace> faces;

        internal BrepFaceList(List<BrepFace> faces) { this.faces = faces; }

        public int Count => faces.Count;
        public BrepFace this[int index] => faces[index];
    }

    public class BrepEdgeList
    {
        private readonly List<BrepEdge> edges;

        internal BrepEdgeList(List<BrepEdge> edges) { this.edges = edges; }

        public int Count => edges.Count;
        public BrepEdge this[int index] => edges[index];
    }
}
