/*
 * Geometry helpers for vertex, edge and face work: angles in degrees between vectors, point
 * centroids, tolerance-based lookups and tests, in-place angle sorts and a polygon area centroid.
 * CalcAvrgPlane fits the plane whose Z axis CalcAngles uses to decide whether a turn from the
 * first neighbour is taken as is or as 360 minus it, with IsVectorZero and IsSameDirection as its
 * tests. CalcAngles writes the angle for vertex i into slot i-1, and SortBarsByAngle keeps that
 * offset by swapping bars one position ahead of their angles. FindEdge compares ends through
 * MyEquals, and RemoveDuplicates filters through DupliTest.
 */
using Emu.Data;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Geometry
{
    public static class GeometryUtilities
    {
        /// <summary>
        /// Get smalles angle between vectors
        /// </summary>
        public static double CalcAngle(EmuVector vec1, EmuVector vec2)
        {
            // The angle from VectorAngle is taken as radians and scaled to degrees, so π/2 gives
            // 90.
            var RawAngle = EmuVector.VectorAngle(vec1, vec2);
            return 180 * RawAngle / Math.PI;
        }

        /// <summary>
        /// Angle at centerNode between the rays to end1 and end2, in degrees.
        /// </summary>
        public static double CalcAngle(EmuVertex centerNode, EmuVertex end1, EmuVertex end2)
        {
            EmuVector v = end1.Point - centerNode.Point;
            EmuVector w = end2.Point - centerNode.Point;

            return CalcAngle(v, w);
        }

        /// <summary>
        /// Angle in degrees from vec1 to vec2, measured anticlockwise about the normal.
        /// </summary>
        public static double CalcAngleAntiClockwise(EmuVector vec1, EmuVector vec2, EmuVector normal)
        {
            EmuVector crossProd = EmuVector.CrossProduct(vec1, vec2);
            // The dot product of the two unit vectors is the cosine of the angle between them.
            double par = EmuVector.DotProduct(vec1 / vec1.Length, vec2 / vec2.Length);

            // Rounding can push the cosine just past ±1, where Math.Acos returns NaN, so it is
            // clamped first.
            if (par > 1)
            {
                par = 1;
            }

            if (par < -1)
            {
                par = -1;
            }
            double RawAngle = Math.Acos(par);

            RawAngle = 180 * RawAngle / Math.PI;

            double crossProdNormalDot = EmuVector.DotProduct(crossProd, normal);

            // A positive projection of the cross product on normal means the turn from vec1 to
            // vec2 is anticlockwise about normal. Example with normal (0,0,1): (1,0,0) to (0,1,0)
            // gives cross (0,0,1) and 90, while (1,0,0) to (0,-1,0) gives cross (0,0,-1) and 270.
            // For parallel vectors the projection is 0, so equal directions give 360 and opposite
            // ones 180.
            if (crossProdNormalDot > 0)
            {
                return RawAngle;
            }
            else
            {
                return (360 - RawAngle);
            }
        }

        /// <summary>
        /// Fills angles[i-1] with the angle of vertex i measured from vertex 0 around centerVertex,
        /// on a 0–360 scale. angles needs at least Count-1 slots, and vertecies needs at least one
        /// entry.
        /// </summary>
        public static bool CalcAngles(EmuVertex centerVertex, List<EmuVertex> vertecies, ref double[] angles,
            EmuPlane avragePLane)
        {
            EmuVector vec1 = vertecies[0].Point - centerVertex.Point;

            for (int i = 1; i < vertecies.Count; i++)
            {
                EmuVector vec2 = vertecies[i].Point - centerVertex.Point;
                angles[i - 1] = EmuVector.VectorAngle(vec1, vec2, avragePLane);

                EmuVector tryintToHalveTheCircle = EmuVector.CrossProduct(vec1, vec2);

                // A cross product whose absolute components sum below 1e-6 means vec2 lies on
                // vec1's line. Such vertices are recorded as 180, whichever way they point.
                if (IsVectorZero(tryintToHalveTheCircle, 0.000001) == true)
                {
                    angles[i - 1] = 180;
                    continue;
                }

                // When the cross product leans toward the plane's Z axis, the turn is
                // anticlockwise about it and the unsigned angle is kept. Otherwise the reflex
                // value below is used, so an unsigned 90 becomes 270.
                if (IsSameDirection(avragePLane.ZAxis, tryintToHalveTheCircle) == true)
                {
                    angles[i - 1] = CalcAngle(vec1, vec2);
                    continue;
                }

                angles[i - 1] = 360 - CalcAngle(vec1, vec2);
            }
            return true;
        }

        /// <summary>
        /// The plane is fitted through the centre point plus every neighbour point. The return
        /// value reports whether FitEmuPlaneToPoints succeeded.
        /// </summary>
        public static bool CalcAvrgPlane(EmuVertex centerNode, List<EmuVertex> nodes, ref EmuPlane avragePlane)
        {
            List<EmuPoint> pts = new List<EmuPoint>();
            pts.Add(centerNode.Point);
            for (int i = 0; i < nodes.Count; i++)
            {
                pts.Add(nodes[i].Point);
            }
            if (!EmuPlane.FitEmuPlaneToPoints(pts, out avragePlane))
            {
                return false;
            }
            return true;
        }

        public static EmuPoint VertexCentroid(List<EmuVertex> vertices)
        {
            return VertexCentroid(vertices.Select(x => x.Point).ToList());
        }

        /// <summary>
        /// Arithmetic mean of the points. For example, (0,0,0), (2,0,0) and (1,3,0) give (1,1,0).
        /// </summary>
        public static EmuPoint VertexCentroid(this List<EmuPoint> vertices)
        {
            var sum = new EmuPoint();
            for (int i = 0; i < vertices.Count; i++)
            {
                sum += vertices[i];
            }
            return sum / vertices.Count;
        }

        /// <summary>
        /// An edge matches in either orientation when each end lies within t of a given vertex on
        /// every axis. The first match in list order is returned, or null if none matches.
        /// </summary>
        public static EmuEdge FindEdge(List<EmuEdge> bars, EmuVertex node1, EmuVertex node2, double t)
        {
            foreach (EmuEdge bar in bars)
            {
                EmuVertex searchNode1 = bar.Start;
                EmuVertex searchNode2 = bar.End;
                if ((MyEquals(searchNode1, node1, t) && MyEquals(searchNode2, node2, t)) ||
                    (MyEquals(searchNode1, node2, t) && MyEquals(searchNode2, node1, t)))
                {
                    return bar;
                }
            }

            return null;
        }

        /// <summary>
        /// The tolerance is a per-axis box test with strict less-than, not a distance. The first
        /// vertex inside the box wins, or null if none does.
        /// </summary>
        public static EmuVertex FindVertex(List<EmuVertex> nodes, EmuPoint pt, double tolerance)
        {
            foreach (EmuVertex nd in nodes)
                if (Math.Abs(nd.X - pt.X) < tolerance
                    && Math.Abs(nd.Y - pt.Y) < tolerance
                    && Math.Abs(nd.Z - pt.Z) < tolerance)
                    return nd;
            return null;
        }

        /// <summary>
        /// Ends are compared by Index, not by coordinates. If node is neither end, End is returned.
        /// </summary>
        public static EmuVertex GetOtherEnd(EmuEdge bar, EmuVertex node)
        {
            if (bar.End.Index == node.Index)
                return bar.Start;
            return bar.End;
        }

        /// <summary>
        /// True when vec makes a smaller angle with dominantVec than its reverse does, that is,
        /// when it points within 90° of it. At exactly 90° the two angles tie and the result is
        /// false.
        /// </summary>
        public static bool IsSameDirection(EmuVector dominantVec, EmuVector vec)
        {
            EmuVector minusVec = new EmuVector(vec);
            minusVec.Reverse();

            double valPos = CalcAngle(dominantVec, vec);
            double valNeg = CalcAngle(dominantVec, minusVec);

            if (valPos < valNeg) return true;

            return false;
        }

        /// <summary>
        /// Uses the sum of absolute components against t. For example, (3e-7, 3e-7, 3e-7) sums to
        /// 9e-7 and counts as zero for t = 1e-6.
        /// </summary>
        public static bool IsVectorZero(EmuVector vec, double t)
        {
            if (Math.Abs(vec.X - 0) + Math.Abs(vec.Y - 0) + Math.Abs(vec.Z - 0) < t)
            {
                return true;
            }
            return false;
        }
        //***************************  QUAD (LUT)
        public static bool MyContainsQuad(EmuMesh structure, List<EmuVertex> nodes)
        {
            // The index sum is a cheap filter before the membership test. For example, nodes
            // 4,7,9,2 (sum 22) match a quadrilateral with corners 9,2,4,7. nodes needs at least
            // four entries, and only Quadrilateral faces are examined.
            int nodeSum = 0;
            List<int> nodeIndex = new List<int>() { nodes[0].Index, nodes[1].Index, nodes[2].Index, nodes[3].Index };
            nodeSum = nodes[0].Index + nodes[1].Index + nodes[2].Index + nodes[3].Index;

            foreach (EmuFace face in structure.GetFaces())
            {
                if (face.Type == EmuWires.Structures.Base.TypeMesh.Quadrilateral)
                {
                    int nodeSum2 = face.GetCorners()[0].Index + face.GetCorners()[1].Index + face.GetCorners()[2].Index + face.GetCorners()[3].Index;
                    if (nodeSum == nodeSum2)
                    {
                        List<int> nodeIndex1 = new List<int>() { face.GetCorners()[0].Index, face.GetCorners()[1].Index, face.GetCorners()[2].Index, face.GetCorners()[3].Index };
                        if (nodeIndex.Contains(nodeIndex1[0]) &&
                            nodeIndex.Contains(nodeIndex1[1]) &&
                            nodeIndex.Contains(nodeIndex1[2]) &&
                            nodeIndex.Contains(nodeIndex1[3]))
                            return true;
                    }
                }
            }
            return false;
        }
        //***************************  TRIANGLE
        public static bool MyContainsTriangle(List<EmuFace> faces, List<EmuVertex> nodes)
        {
            // Same sum-then-membership test as MyContainsQuad, for three indices against Triangle
            // faces only.
            int nodeSum = 0;
            List<int> nodeIndex = new List<int>() { nodes[0].Index, nodes[1].Index, nodes[2].Index };
            nodeSum = nodes[0].Index + nodes[1].Index + nodes[2].Index;

            foreach (EmuFace face in faces)
            {
                if (face.Type == EmuWires.Structures.Base.TypeMesh.Triangle)
                {
                    int nodeSum2 = face.GetCorners()[0].Index + face.GetCorners()[1].Index + face.GetCorners()[2].Index;
                    if (nodeSum == nodeSum2)
                    {
                        List<int> nodeIndex1 = new List<int>() { face.GetCorners()[0].Index, face.GetCorners()[1].Index, face.GetCorners()[2].Index };
                        if (nodeIndex.Contains(nodeIndex1[0]) &&
                            nodeIndex.Contains(nodeIndex1[1]) &&
                            nodeIndex.Contains(nodeIndex1[2]))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The length of the cross product is twice the area of the triangle at centerPt. With
        /// centerPt at the origin, (2,0,0) and (0,3,0) give 6.
        /// </summary>
        public static double MyCrossProductAbs(EmuPoint centerPt, EmuPoint pt1, EmuPoint pt2)
        {
            var vec1 = (pt1 - centerPt);
            var vec2 = (pt2 - centerPt);

            return EmuVector.CrossProduct(vec1, vec2).Length;
        }

        public static double MyDotProduct(EmuVector v1, EmuVector v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
        }

        public static bool MyEquals(EmuVertex n1, EmuVertex n2, double tolerance)
        {
            return Math.Abs(n1.X - n2.X) < tolerance &&
                Math.Abs(n1.Y - n2.Y) < tolerance &&
                Math.Abs(n1.Z - n2.Z) < tolerance;
        }

        /// <summary>
        /// Repeats bubble passes until one makes no swap, sorting angles ascending in place. Each
        /// swap is mirrored in index so both lists stay paired, and equal angles keep their order.
        /// </summary>
        public static bool SortBarIndexByAngle(List<int> index, List<double> angles)
        {
            int switched = 1;

            while (switched > 0)
            {
                switched = 0;
                for (int i = 0; i < angles.Count - 1; i++)
                {
                    if (angles[i + 1] < angles[i])
                    {
                        double tempAngle = angles[i + 1];
                        angles[i + 1] = angles[i];

                        angles[i] = tempAngle;

                        int tempindex = index[i + 1];
                        index[i + 1] = index[i];

                        index[i] = tempindex;
                        switched++;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// angles[i] is paired with bars[i+1], so bars[0] never moves and bars needs at least
        /// angles.Length + 1 entries.
        /// </summary>
        public static bool SortBarsByAngle(List<EmuEdge> bars, double[] angles)
        {
            int switched = 1;

            while (switched > 0)
            {
                switched = 0;
                for (int i = 0; i < angles.Length - 1; i++)
                {
                    if (angles[i + 1] < angles[i])
                    {
                        double tempAngle = angles[i + 1];
                        angles[i + 1] = angles[i];

                        angles[i] = tempAngle;

                        EmuEdge tempNode = bars[i + 2];
                        bars[i + 2] = bars[i + 1];

                        bars[i + 1] = tempNode;
                        switched++;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// It gives back a true or false value using deviation value tolerance
        /// </summary>
        public static bool LinesAreEqual(EmuLine beam, EmuLine edge, double tol)
        {
            if (beam.From.DistanceTo(edge.From) < tol)
            {
                if (beam.To.DistanceTo(edge.To) < tol)
                {
                    return true;
                }
            }

            if (beam.From.DistanceTo(edge.To) < tol)
            {
                if (beam.To.DistanceTo(edge.From) < tol)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the first of each cluster in input order, and each point is compared only with
        /// points already kept. With tol 1, the points 0, 0.6 and 1.2 on a line keep 0 and 1.2.
        /// </summary>
        public static EmuPoint[] RemoveDuplicates(EmuPoint[] points, double tol)
        {
            List<EmuPoint> cleanPts = new List<EmuPoint>();
            foreach (EmuPoint pt in points)
            {
                if (!DupliTest(cleanPts, pt, tol))
                    cleanPts.Add(pt);
            }
            return cleanPts.ToArray();

        }

        private static bool DupliTest(List<EmuPoint> lst, EmuPoint pt, double tol)
        {
            foreach (EmuPoint p in lst)
            {
                if (p.DistanceTo(pt) < tol)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The index is clamped to 0–2 first, so -1 reads X and 5 reads Z.
        /// </summary>
        internal static double GetCoordinate(ICartesian pt, int index)
        {
            index = Math.Max(index, 0);
            index = Math.Min(index, 2);
            switch (index)
            {
                case 0:
                    return pt.X;
                case 1:
                    return pt.Y;
                case 2:
                    return pt.Z;
            }
            return -1.0;
        }
        /// <summary>
        /// Calculates the centroid of a polygon.
        /// </summary>
        /// <param name="poly">Polygon in Plane. Polygon should not need to be explicitly closed.</param>
        /// <returns>Area centroid or Unset point on error.</returns>
        public static EmuPoint AreaCentroid(List<EmuPoint> poly)
        {
            // This is the shoelace sum: A collects twice the signed area, and cx and cy collect
            // the first moments. Only X and Y are used, and the returned Z is 0.
            double A = 0.0;
            double cx = 0.0;
            double cy = 0.0;

            int p = 0;
            // q = p++ makes q trail p by one, starting at the last vertex, so the closing edge is
            // included without repeating the first point.
            for (int q = poly.Count - 1; p < poly.Count; q = p++)
            {
                double factor = poly[p].X * poly[q].Y - poly[q].X * poly[p].Y;
                A += factor;
                cx += (poly[p].X + poly[q].X) * factor;
                cy += (poly[p].Y + poly[q].Y) * factor;
            }

            // Near-zero area (the doubled area below 1e-7) yields Unset instead of dividing by it.
            if (Math.Abs(A) < 1e-07)
            {
                return EmuPoint.Unset;
            }

            // Tripling the doubled area gives six times the area, the centroid divisor. For the
            // unit square, A = -2 becomes -6, and cx = cy = -3 give (0.5, 0.5); the sign cancels
            // for either winding.
            A *= 3;
            return new EmuPoint(cx / A, cy / A, 0);
        }
    }
}
