using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Grasshopper
{
    /// <summary>
    /// The kerf piece of one mesh face: a strip of sheet standing between the positive and negative
    /// offset faces, bent round each corner along a fillet (the kerfed part) and cut open at the middle
    /// of the seam edge, where the neighbouring unit's face splices it. One kerf face per face edge.
    /// </summary>
    public class KerfUnit
    {
        // Straight segments of each fillet.
        private const int FilletSegments = 4;
        // A fillet's tangent points lie at this part of the incircle's, so this part of each side is
        // bent and the fillet radius is this part of the inradius. Similar positive and negative
        // faces then give fillets on one cone, which unrolls flat.
        private const double FilletPart = 0.2;

        #region Props
        public int Index { get; set; }
        public EmuEdge EdgeWhereSeamIs { get; set; }
        public EmuFace NegativeFace { get; set; }
        public EmuFace PositiveFace { get; set; }
        public EmuFace CentreFace { get; set; }
        /// <summary>In strip order from the seam face once the unit is lofted.</summary>
        public List<KerfFace> KerfFaces { get; set; }
        public Brep Loft { get; set; }
        /// <summary>One bent part per corner, lofted between its positive and negative fillet.</summary>
        public List<Brep> Sweeps { get; set; }
        public List<Brep> UnfoldedBrep { get; set; }
        public double FilletPositive { get; set; }
        public double FilletNegative { get; set; }

        /// <summary>The mean of the corners of the positive and negative faces.</summary>
        public Point3d VolumentricCentre
        {
            get
            {
                var corners = PositiveFace.GetCorners().Concat(NegativeFace.GetCorners()).ToList();
                return new Point3d(corners.Average(v => v.Point.X), corners.Average(v => v.Point.Y), corners.Average(v => v.Point.Z));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// One kerf face per edge of the centre face, paired with the edges at the same place in the
        /// positive and negative faces (the three meshes share their topology). A kerf face takes the
        /// index of its centre edge, which the kerf face of the neighbouring unit shares. Its mid line
        /// runs across it from the middle of its positive edge to the middle of its negative edge.
        /// </summary>
        public void AssociateFaceEdges()
        {
            KerfFaces = new List<KerfFace>();
            for (int i = 0; i < CentreFace.GetEdges().Count; i++)
            {
                EmuEdge centreEdge = CentreFace.GetEdges()[i], positive = PositiveFace.GetEdges()[i], negative = NegativeFace.GetEdges()[i];
                var midLine = new Line(RhinoUtils.CreateRhinoPointFromEmuPoint(positive.MidPoint), RhinoUtils.CreateRhinoPointFromEmuPoint(negative.MidPoint)).ToNurbsCurve();
                KerfFaces.Add(new KerfFace { CenterEdge = centreEdge, PositiveEdge = positive, NegativeEdge = negative, Index = centreEdge.Index, PerpendicularMidLine = midLine });
            }
        }

        /// <summary>
        /// Places the zip-tie holes of each kerf face: the upper pair near the positive edge, the lower
        /// pair near the negative edge, each pair 'vertical' in from its edge along the face's mid line
        /// and 'horizontal' apart along the edge, centred on it.
        /// </summary>
        public void SetHoleDistances(double vertical, double horizontal)
        {
            foreach (var kerfFace in KerfFaces)
            {
                kerfFace.UpperZiptieHoles = HolePair(kerfFace.PositiveEdge, kerfFace.NegativeEdge, vertical, horizontal);
                kerfFace.LowerZiptieHoles = HolePair(kerfFace.NegativeEdge, kerfFace.PositiveEdge, vertical, horizontal);
            }
        }

        private static EmuPoint[] HolePair(EmuEdge edge, EmuEdge opposite, double inward, double apart)
        {
            Point3d middle = RhinoUtils.CreateRhinoPointFromEmuPoint(edge.MidPoint);
            Point3d centre = middle + Unit(RhinoUtils.CreateRhinoPointFromEmuPoint(opposite.MidPoint) - middle) * inward;
            Vector3d along = Unit(RhinoUtils.CreateRhinoPointFromEmuVertex(edge.End) - RhinoUtils.CreateRhinoPointFromEmuVertex(edge.Start)) * (apart / 2);
            return new[] { RhinoUtils.CreateEmuPointFromRhinoPoint(centre + -along), RhinoUtils.CreateEmuPointFromRhinoPoint(centre + along) };
        }

        /// <summary>
        /// Puts the kerf faces in strip order from the seam face (the first face when the unit has no
        /// seam), then lofts the filleted positive and negative outlines, which start and end in the
        /// middle of the seam face. Each kerf face gets its flat loft face (the first half for the seam
        /// face) and, as fillets, the two lines where it meets the bent parts.
        /// </summary>
        public void LoftPosNegFilletedTrianglesWithMovedSeam()
        {
            int count = KerfFaces.Count, seam = Math.Max(0, KerfFaces.FindIndex(face => face.CenterEdge.Equals(EdgeWhereSeamIs)));
            KerfFaces = KerfFaces.Skip(seam).Concat(KerfFaces.Take(seam)).ToList();

            // corner j is the vertex shared by faces j - 1 and j, so face j runs from corner j to j + 1
            var corners = Enumerable.Range(0, count).Select(j => SharedVertex(KerfFaces[(j + count - 1) % count].CenterEdge, KerfFaces[j].CenterEdge)).ToList();
            double radius;
            var positive = FilletedOutline(Enumerable.Range(0, count).Select(j => CornerPoint(KerfFaces[j].PositiveEdge, corners[j])).ToList(), out radius);
            FilletPositive = radius;
            var negative = FilletedOutline(Enumerable.Range(0, count).Select(j => CornerPoint(KerfFaces[j].NegativeEdge, corners[j])).ToList(), out radius);
            FilletNegative = radius;
            Loft = LoftStraight(positive, negative);

            // outline point j * step is where face j leaves corner j (the end for face 0), j * step + 1
            // where it reaches the fillet of corner j + 1; loft face j * step lies between them
            int step = FilletSegments + 1;
            Sweeps = new List<Brep>();
            for (int j = 0; j < count; j++)
            {
                int start = j == 0 ? count * step : j * step, end = j * step + 1;
                KerfFaces[j].BrepFace = Loft.Faces[j * step].ToBrep();
                KerfFaces[j].Fillets = new List<Curve> { new Line(positive[start], negative[start]).ToNurbsCurve(), new Line(positive[end], negative[end]).ToNurbsCurve() };
                Sweeps.Add(LoftStraight(positive.GetRange(end, step), negative.GetRange(end, step)));
            }
        }

        /// <summary>
        /// The closed outline of a filleted polygon, from the middle of side 0 round corners 1, 2, ..., 0
        /// and back. Each fillet runs over FilletSegments + 1 points; a triangle's fillets all have the
        /// returned radius.
        /// </summary>
        private static List<Point3d> FilletedOutline(List<Point3d> corners, out double radius)
        {
            int count = corners.Count;
            double Side(int j) => corners[j % count].DistanceTo(corners[(j + 1) % count]);
            double halfPerimeter = Enumerable.Range(0, count).Sum(Side) / 2;
            var outline = new List<Point3d> { corners[0] + (corners[1] - corners[0]) * 0.5 };
            radius = 0;
            for (int k = 1; k <= count; k++)
            {
                Point3d corner = corners[k % count], previous = corners[k - 1], next = corners[(k + 1) % count];
                double tangent = FilletPart * (halfPerimeter - Side(k + 1));
                double halfAngle = Math.Acos((Math.Pow(Side(k - 1), 2) + Math.Pow(Side(k), 2) - Math.Pow(previous.DistanceTo(next), 2)) / (2 * Side(k - 1) * Side(k))) / 2;
                radius = tangent * Math.Tan(halfAngle);
                Vector3d toPrevious = Unit(previous - corner), toNext = Unit(next - corner);
                Point3d centre = corner + Unit(toPrevious + toNext) * (tangent / Math.Cos(halfAngle));
                Vector3d first = (corner + toPrevious * tangent) - centre, last = (corner + toNext * tangent) - centre;
                for (int i = 0; i <= FilletSegments; i++)
                {
                    double s = (double)i / FilletSegments;
                    outline.Add(centre + Unit(first * (1 - s) + last * s) * radius);
                }
            }
            outline.Add(outline[0]);
            return outline;
        }

        private static Brep LoftStraight(List<Point3d> positive, List<Point3d> negative)
        {
            return Brep.CreateFromLoft(new[] { new Polyline(positive).ToNurbsCurve(), new Polyline(negative).ToNurbsCurve() }, Point3d.Unset, Point3d.Unset, LoftType.Straight, false)[0];
        }

        private static int SharedVertex(EmuEdge a, EmuEdge b)
        {
            return a.Start.Index == b.Start.Index || a.Start.Index == b.End.Index ? a.Start.Index : a.End.Index;
        }

        private static Point3d CornerPoint(EmuEdge edge, int vertexIndex)
        {
            return RhinoUtils.CreateRhinoPointFromEmuVertex(edge.Start.Index == vertexIndex ? edge.Start : edge.End);
        }

        private static Vector3d Unit(Vector3d vector)
        {
            vector.Unitize();
            return vector;
        }

        /// <summary>
        /// Unrolls the loft with its fillet lines and holes into the XY plane and pairs each kerf face
        /// with its unrolled piece.
        /// </summary>
        public void UnrollUnit()
        {
            var unfolder = new UnFolder();
            unfolder.Unfold(this);
            UnfoldedBrep = unfolder.UnfoldedBrep;
        }
        #endregion
    }
}
