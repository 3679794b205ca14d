using System;
using System.Collections.Generic;

using Rhino.Geometry;
using Rhino.Geometry.Intersect;

using Emu.Geometry.Structs;
using Emu.Grasshopper;
using Emu.Geometry.Base;

namespace Emu.Grasshopper
{
    /// <summary>
    /// Wraps one RhinoCommon surface for the analysis core. Edges, naked edges and the bounding box
    /// are computed once here, so later changes to the wrapped surface are not reflected in them.
    /// </summary>
    public class RhinoEmuSurface : IEmuSurface
    {
        private Surface _surface;
        private List<IEmuCurve> _edges;
        private EmuBoundingBox _boundingBox;
        private List<IEmuCurve> _nakedEdges;

        #region properties

        /// <summary>
        /// Gets the encapsulated Rhino Surface
        /// </summary>
        public Surface GetRhinoSurface
        {
            get { return _surface; }
        }

        public EmuBoundingBox BoundingBox { get { return _boundingBox; } }

        public List<IEmuCurve> NakedEdges { get { return _nakedEdges; } }

        public List<IEmuCurve> Edges { get { return _edges; } }

        public bool IsValid { get { return _surface.IsValid; } }

        public int EdgeCount { get { return _edges.Count; } }

        #endregion

        #region constructors

        /// <summary>
        /// Order matters only in that both steps read _surface, which must be set first. A null
        /// surface throws inside InitializeEdges.
        /// </summary>
        public RhinoEmuSurface(Surface surface)
        {
            _surface = surface;
            InitializeEdges();
            InitializeBoundingBox();

        }

        #endregion

        #region private methods

        /// <summary>
        /// Starts from the default box so that an invalid Rhino box leaves _boundingBox at its
        /// default, which GetBoundingBox then reports through IsValid.
        /// </summary>
        private bool InitializeBoundingBox()
        {
            _boundingBox = default(EmuBoundingBox);

            // Passing true asks for an accurate box rather than one from control points, which can
            // be larger than the surface.
            BoundingBox rBb = _surface.GetBoundingBox(true);
            if (rBb.IsValid)
            {
                var pMax = rBb.Max;
                var pMin = rBb.Min;

                _boundingBox.Max = new EmuPoint(pMax.X, pMax.Y, pMax.Z);
                _boundingBox.Min = new EmuPoint(pMin.X, pMin.Y, pMin.Z);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills both edge lists from a brep built from the surface. Every edge goes into _edges,
        /// and an edge also goes into _nakedEdges when exactly one face lies near its midpoint.
        /// </summary>
        private void InitializeEdges()
        {
            _edges = new List<IEmuCurve>();
            _nakedEdges = new List<IEmuCurve>();

            Brep brep = _surface.ToBrep();

            for (int indexEdge = 0; indexEdge < brep.Edges.Count; indexEdge++)
            {
                NurbsCurve rCurve = brep.Edges[indexEdge].ToNurbsCurve();
                IEmuCurve emuCurve = new RhinoEmuCurve(rCurve);
                _edges.Add(emuCurve);

                // determining naked edges
                Point3d midPointCurve = rCurve.PointAtNormalizedLength(0.5);
                double faceCount = 0;
                // The tolerance scales with edge length, for example 0.01 for an edge 1.0 long. A
                // degenerate edge of length zero gets tolerance 0, so the strict less-than never
                // counts a face and that edge is never naked.
                double tolerance = rCurve.GetLength() * 0.01; // 1% of total length

                // A single surface turned into a brep normally has one face, so in practice every
                // edge passes the distance test; the edge's valence then leaves out seam edges,
                // which the face meets on both sides.
                for (int indexFace = 0; indexFace < brep.Faces.Count; indexFace++)
                {
                    NurbsSurface faceSurface = brep.Faces[indexFace].ToNurbsSurface();
                    double u, v;
                    faceSurface.ClosestPoint(midPointCurve, out u, out v);
                    Point3d closestPoint = faceSurface.PointAt(u, v);
                    if (midPointCurve.DistanceTo(closestPoint) < tolerance)
                    {
                        faceCount++;
                    }
                }
                // Exactly one face means naked. Zero faces, from a missed closest point, or two or
                // more faces leaves the edge out, and so does an edge not naked in the brep.
                if (faceCount == 1 && brep.Edges[indexEdge].Valence == EdgeAdjacency.Naked) { _nakedEdges.Add(emuCurve); }
            }
        }

        #endregion


        #region methods

        /// <summary>
        /// Gets the surface parameters of the point closest to a test point.
        /// </summary>
        /// <param name="testPoint"></param>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public bool ClosestPoint(EmuPoint testPoint, out double u, out double v)
        {
            Point3d rTestPoint = new Point3d(testPoint.X, testPoint.Y, testPoint.Z);
            return _surface.ClosestPoint(rTestPoint, out u, out v);
        }

        /// <summary>
        /// Wraps Surface Degree.
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public int Degree(int direction)
        {
            return _surface.Degree(direction);
        }

        /// <summary>
        /// Wraps Surface IsAtSeam.
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public int IsAtSeam(double u, double v)
        {
            return _surface.IsAtSeam(u, v);
        }

        /// <summary>
        /// Wraps Surface isPlanar
        /// </summary>
        /// <returns></returns>
        public bool IsPlanar()
        {
            return _surface.IsPlanar();
        }

        /// <summary>
        /// Wraps Surface isPlanar
        /// </summary>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool IsPlanar(double tolerance)
        {
            return _surface.IsPlanar(tolerance);
        }

        /// <summary>
        /// Wraps Surface PointAt.
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public EmuPoint PointAt(double u, double v)
        {
            Point3d rPt = _surface.PointAt(u, v);
            if (rPt.IsValid)
            {
                return new EmuPoint(rPt.X, rPt.Y, rPt.Z);
            }

            return EmuPoint.Unset;

        }

        /// <summary>
        /// Wraps the surface NormalAt method.
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public EmuVector NormalAt(double u, double v)
        {
            Vector3d normal = _surface.NormalAt(u, v);
            if (normal.IsValid)
            {
                return new EmuVector(normal.X, normal.Y, normal.Z);
            }
            return EmuVector.Unset;
        }

        /// <summary>
        /// Gets whether surface is closed in given direction.
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public bool IsClosed(int direction)
        {
            return _surface.IsClosed(direction);
        }

        /// <summary>
        /// Gets the frame of the surface at the given parameters.
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <param name="frame"></param>
        /// <returns>True on success, false on failure.</returns>
        public bool FrameAt(double u, double v, out EmuPlane frame)
        {
            // The out frame is filled even when FrameAt fails, so callers must check the return
            // value before using it.
            Plane plane = new Plane();
            Boolean result = _surface.FrameAt(u, v, out plane);
            frame = plane.ToEmuPlane();

            return result;


        }

        /// <summary>
        ///  Gets a domain for one of the surface’s intrinsic directions.
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public EmuDomain Domain(int direction)
        {
            Interval domain = _surface.Domain(direction);
            return new EmuDomain(domain.T0, domain.T1);
        }

        /// <summary>
        /// return a specified edge curve as <see cref="IEmuCurve"/>.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public IEmuCurve Edge(int index)
        {
            return _edges[index];
        }

        /// <summary>
        /// Gets a principal curvature for a surface evaluated at a surface point. 
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public EmuVector PrincipalCurvatureAt(double u, double v, int direction)
        {
            // The direction argument selects which principal direction is returned, and the
            // curvature magnitude is dropped. The CurvatureAt result is used without a null check.
            Vector3d principalCurvature = _surface.CurvatureAt(u, v).Direction(direction);
            return new EmuVector(principalCurvature.X, principalCurvature.Y, principalCurvature.Z);
        }

        /// <summary>
        /// Provides batch functionality for projecting a List of points to a surface along the given direction. 
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        public EmuPoint[] ProjectPointToSurface(EmuVector direction, IEnumerable<EmuPoint> points, double tolerance)
        {
            List<Point3d> rPoints = new List<Point3d>();
            Vector3d rDirection = new Vector3d(direction.X, direction.Y, direction.Z);
            foreach (EmuPoint pt in points)
            {
                rPoints.Add(new Point3d(pt.X, pt.Y, pt.Z));
            }
            // The surface is projected as a brep. The result array can be shorter than the input,
            // and its order need not match the input points, so indices do not map back one to
            // one.
            Point3d[] rProjectedPts = Intersection.ProjectPointsToBreps(new List<Brep>() { _surface.ToBrep() }, rPoints, rDirection, tolerance);
            EmuPoint[] projectedPts = new EmuPoint[rProjectedPts.Length];

            for (int i = 0; i < rProjectedPts.Length; i++)
            {
                projectedPts[i] = new EmuPoint(rProjectedPts[i].X, rProjectedPts[i].Y, rProjectedPts[i].Z);
            }
            return projectedPts;
        }

        /// <summary>
        /// Evalautes a Point and Vector at an UV parameter. Calculates number of Derivates at that position. 
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <param name="nuberDerivates"></param>
        /// <param name="point"></param>
        /// <param name="derivates"></param>
        /// <returns></returns>
        public bool Evaluate(double u, double v, int nuberDerivates, out EmuPoint point, out EmuVector[] derivates)
        {
            Point3d rPoint;
            Vector3d[] rDerivates;
            // The point and derivative arrays are built even on failure; a failed evaluation gives
            // no derivatives, and then the array is empty.
            bool success = _surface.Evaluate(u, v, nuberDerivates, out rPoint, out rDerivates);
            rDerivates = rDerivates ?? new Vector3d[0];
            point = new EmuPoint(rPoint.X, rPoint.Y, rPoint.Z);
            derivates = new EmuVector[rDerivates.Length];
            for (int i = 0; i < rDerivates.Length; i++)
            {
                derivates[i] = new EmuVector(rDerivates[i].X, rDerivates[i].Y, rDerivates[i].Z);
            }

            return success;

        }

        /// <summary>
        /// Gets the bounding box which is calculated at creation of this surface. 
        /// </summary>
        /// <param name="boundingBox"></param>
        /// <returns></returns>
        public bool GetBoundingBox(out EmuBoundingBox boundingBox)
        {
            // Valid only if InitializeBoundingBox succeeded at construction.
            if (_boundingBox.IsValid)
            {
                boundingBox = _boundingBox;
                return true;
            }

            boundingBox = EmuBoundingBox.Unset;
            return false;
        }

        /// <summary>
        /// Creates a <see cref="IEmuPolySurface"/> from the provided surface. 
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public IEmuPolySurface CreatePolySurfaceFromTwoSurfaces(IEmuSurface other, double tolerance)
        {
            // The other surface must be a RhinoEmuSurface or the cast throws. Surfaces that do not
            // join into one brep give null.
            RhinoEmuSurface fs = (RhinoEmuSurface)other;
            Brep[] joinedBrep = Brep.JoinBreps(new Brep[2] { _surface.ToBrep(), fs._surface.ToBrep() }, tolerance);
            return joinedBrep != null && joinedBrep.Length == 1 ? new EmuRhinoPolySurface(joinedBrep[0]) : null;
        }

        /// <summary>
        /// Creates a curve interpolated through the given UV values and pulled onto the surface.
        /// </summary>
        /// <param name="UVValuesOnSurface"></param>
        /// <returns><see cref="IEmuCurve"/></returns>
        public IEmuCurve CreateInterpolatedCurveOnSurface(List<double[]> UVValuesOnSurface, double tolerance)
        {
            List<Point3d> pts = new List<Point3d>();
            // The summed normals are unitized but not used further below.
            Vector3d ptNormals = new Vector3d(0, 0, 0);

            for (int i = 0; i < UVValuesOnSurface.Count; i++)
            {
                Point3d pt = _surface.PointAt(UVValuesOnSurface[i][0], UVValuesOnSurface[i][1]);
                ptNormals += _surface.NormalAt(UVValuesOnSurface[i][0], UVValuesOnSurface[i][1]);
                pts.Add(pt);
            }

            ptNormals.Unitize();

            // The points must be enough for a degree-3 interpolation. With too few, the method
            // fails and null is returned.
            Curve interpolatedCurve = Curve.CreateInterpolatedCurve(pts, 3);
            if (interpolatedCurve == null)
            {
                return null;
            }

            // The curve is pulled onto face 0 of the brep, the only face for a single surface. If
            // the pull gives nothing, the unpulled interpolated curve is returned instead.
            Curve[] pulledCurveOnSurface = interpolatedCurve.PullToBrepFace(_surface.ToBrep().Faces[0], tolerance);

            IEmuCurve resultCurve;

            if (pulledCurveOnSurface.Length > 0)
            {
                resultCurve = new RhinoEmuCurve(pulledCurveOnSurface[0]);
            }
            else
            {
                resultCurve = new RhinoEmuCurve(interpolatedCurve);
            }

            return resultCurve;
        }

        /// <summary>
        /// Caluclates the intersection points of the surface and a straight line.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="tolerance"></param>
        /// <param name="overlapTolerance"></param>
        /// <returns></returns>
        public List<EmuPoint> CurveIntersectionPoints(EmuLine line, double tolerance, double overlapTolerance)
        {
            Point3d rTo = new Point3d(line.ToX, line.ToY, line.ToZ);
            Point3d rFrom = new Point3d(line.FromX, line.FromY, line.FromZ);
            Rhino.Geometry.Line rLine = new Line(rFrom, rTo);

            // The line is turned into a NURBS curve so that it goes through the same curve-surface
            // path as any other curve.
            return CurveIntersectionPoints(new RhinoEmuCurve(rLine.ToNurbsCurve()), tolerance, overlapTolerance);
        }

        /// <summary>
        /// Calculates the intersection points of the surface and a Curve.
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="tolerance"></param>
        /// <param name="overlapTolerance"></param>
        /// <returns></returns>
        public List<EmuPoint> CurveIntersectionPoints(IEmuCurve curve, double tolerance, double overlapTolerance)
        {
            // Intersect an incoming curve and the surface
            CurveIntersections rPoints = Intersection.CurveSurface(((RhinoEmuCurve)curve).RhinoCurve, _surface, tolerance, overlapTolerance);
            List<EmuPoint> emuPoints = new List<EmuPoint>();

            for (int i = 0; i < rPoints.Count; i++)
            {
                if (rPoints[i].IsPoint)
                {
                    Point3d intersectionPoint = rPoints[i].PointA;
                    emuPoints.Add(new EmuPoint(intersectionPoint.X, intersectionPoint.Y, intersectionPoint.Z));
                }

            }
            return emuPoints;
        }

        /// <summary>
        /// calculates the intersection of 2 surfaces. 
        /// </summary>
        /// <param name="other"></param>
        /// <param name="tolerance"></param>
        /// <param name="intersectionCurves"></param>
        /// <param name="intersectionPoints"></param>
        /// <returns></returns>
        public bool SurfaceIntersect(IEmuSurface other, double tolerance, out IEmuCurve[] intersectionCurves, out EmuPoint[] intersectionPoints)
        {
            // The cast requires a RhinoEmuSurface and throws for any other IEmuSurface.
            RhinoEmuSurface fout = (RhinoEmuSurface)other;

            Curve[] rCurves;
            Point3d[] rPoints;
            bool result = Intersection.SurfaceSurface(_surface, fout._surface, tolerance, out rCurves, out rPoints);
            // The arrays are sized from Rhino's outputs before result is checked, so on failure
            // they have the right length but hold nulls or default points.
            intersectionCurves = new RhinoEmuCurve[rCurves.Length];
            intersectionPoints = new EmuPoint[rPoints.Length];

            if (result)
            {
                for (int i = 0; i < rCurves.Length; i++)
                {
                    intersectionCurves[i] = new RhinoEmuCurve(rCurves[i]);
                }

                for (int i = 0; i < rPoints.Length; i++)
                {
                    intersectionPoints[i] = new EmuPoint(rPoints[i].X, rPoints[i].Y, rPoints[i].Z);
                }
            }

            return result;

        }

        /// <summary>
        /// Calculates the intersection points of the surface and a plane. 
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="tolerance"></param>
        /// <param name="intersectionCurves"></param>
        /// <param name="intersectionPoints"></param>
        /// <returns></returns>
        public bool PlaneIntersect(EmuPlane plane, double tolerance, out IEmuCurve[] intersectionCurves, out EmuPoint[] intersectionPoints)
        {
            Plane rPlane = new Plane();
            Vector3d xAxis = new Vector3d(plane.XAxis.X, plane.XAxis.Y, plane.XAxis.Z);
            Vector3d yAxis = new Vector3d(plane.YAxis.X, plane.YAxis.Y, plane.YAxis.Z);
            Vector3d zAxis = new Vector3d(plane.ZAxis.X, plane.ZAxis.Y, plane.ZAxis.Z);
            Point3d originPt = new Point3d(plane.OriginX, plane.OriginY, plane.OriginZ);
            // Axes are copied as given, with no re-orthogonalising, so the input plane must
            // already be orthonormal.
            rPlane.Origin = originPt;
            rPlane.XAxis = xAxis;
            rPlane.YAxis = yAxis;
            rPlane.ZAxis = zAxis;

            Curve[] rIntersectionCurves;
            Point3d[] rIntersectionPoints;
            bool result =
                Intersection.BrepPlane(_surface.ToBrep(), rPlane, tolerance, out rIntersectionCurves, out rIntersectionPoints);

            intersectionCurves = new RhinoEmuCurve[rIntersectionCurves.Length];
            intersectionPoints = new EmuPoint[rIntersectionPoints.Length];

            if (result)
            {
                for (int i = 0; i < rIntersectionCurves.Length; i++)
                {
                    intersectionCurves[i] = new RhinoEmuCurve(rIntersectionCurves[i]);
                }

                for (int i = 0; i < rIntersectionPoints.Length; i++)
                {
                    intersectionPoints[i] = new EmuPoint(rIntersectionPoints[i].X, rIntersectionPoints[i].Y, rIntersectionPoints[i].Z);
                }
            }

            return result;


        }

        /// <summary>
        /// Attempts to join an array of surfaces into one surface.
        /// </summary>
        /// <param name="surfacesToJoin"></param>
        /// <param name="tolerance"></param>
        /// <param name="joinedPolySurf"></param>
        /// <returns></returns>
        public bool JoinSurfaces(IEnumerable<IEmuSurface> surfacesToJoin, double tolerance, out IEmuPolySurface joinedPolySurf)
        {
            List<Brep> bListToJoin = new List<Brep>();
            foreach (IEmuSurface surface in surfacesToJoin)
            {
                bListToJoin.Add(((RhinoEmuSurface)surface)._surface.ToBrep());
            }

            // A failed join gives null, and inputs that fall into several disconnected groups give
            // several breps; neither is one joined surface.
            Brep[] joinedBrep = Brep.JoinBreps(bListToJoin, tolerance);
            if (joinedBrep != null && joinedBrep.Length == 1)
            {
                joinedPolySurf = new EmuRhinoPolySurface(joinedBrep[0]);
                return true;
            }
            else
            {
                joinedPolySurf = null;
                return false;
            }
        }
        #endregion

    }
}
