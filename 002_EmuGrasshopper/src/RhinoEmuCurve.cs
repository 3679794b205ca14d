using Emu.Geometry.Structs;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
    /// <summary>
    /// Implements the engine's curve interface over a RhinoCommon Curve. Every call forwards to the
    /// wrapped curve, which is held by reference, not copied.
    /// </summary>
    public class RhinoEmuCurve : IEmuCurve
    {
        private Curve _crv;
        public Curve RhinoCurve => _crv;
        public int Degree => _crv.Degree;
        public int Dimension => _crv.Dimension;

        public EmuDomain Domain 
        {
            get => new EmuDomain(_crv.Domain.T0, _crv.Domain.T1);
            // Setting Domain changes the parameterisation of the shared Rhino curve, so any other
            // holder of that curve sees the change.
            set => _crv.Domain = new Interval(value.T0, value.T1);
        }
        public bool IsClosed => _crv.IsClosed;
        public bool IsPeriodic => _crv.IsPeriodic;
        public EmuPoint PointAtEnd 
        {
            get
            {
                var pt = _crv.PointAtEnd;
                return new EmuPoint(pt.X, pt.Y, pt.Z);
            }
        }
        public EmuPoint PointAtStart
        {
            get
            {
                var pt = _crv.PointAtStart;
                return new EmuPoint(pt.X, pt.Y, pt.Z);
            }
        }
        public int SpanCount => _crv.SpanCount;
        public EmuVector TangentAtEnd
        {
            get
            {
                var vec = _crv.TangentAtEnd;
                return new EmuVector(vec.X, vec.Y, vec.Z);
            }
        }
        public EmuVector TangentAtStart
        {
            get
            {
                var vec = _crv.TangentAtStart;
                return new EmuVector(vec.X, vec.Y, vec.Z);
            }
        }



        public RhinoEmuCurve(Curve crv)
        {
            _crv = crv;
        }

        public bool ClosestPoint(EmuPoint testPoint, out double t)
        {
            var pt = new Point3d(testPoint.X, testPoint.Y, testPoint.Z);
            return _crv.ClosestPoint(pt, out t);
        }
        public bool ClosestPoint(EmuPoint testPoint, out double t, double maximumDistance)
        {
            var pt = new Point3d(testPoint.X, testPoint.Y, testPoint.Z);
            return _crv.ClosestPoint(pt, out t, maximumDistance);
        }

        public bool ClosestPoints(IEmuCurve otherCurve, out EmuPoint pointOnThisCurve, out EmuPoint pointOnOtherCurve)
        {
            var ok = _crv.ClosestPoints(((RhinoEmuCurve)otherCurve)._crv, out Point3d a, out Point3d b);
            pointOnThisCurve = new EmuPoint(a.X, a.Y, a.Z);
            pointOnOtherCurve = new EmuPoint(b.X, b.Y, b.Z);
            return ok;
        }

        public EmuVector CurvatureAt(double t)
        {
            var vec = _crv.CurvatureAt(t);
            return new EmuVector(vec.X, vec.Y, vec.Z);
        }

        public double GetLength()
        {
            return _crv.GetLength();
        }

        public bool IsPlanar()
        {
            return _crv.IsPlanar();
        }
        public bool IsPlanar(double tolerance)
        {
            return _crv.IsPlanar(tolerance);
        }

        public bool LengthParameter(double segmentLength, out double t)
        {
            return _crv.LengthParameter(segmentLength, out t);
        }
        public bool LengthParameter(double segmentLength, out double t, double fractionalTolerance)
        {
            return _crv.LengthParameter(segmentLength, out t, fractionalTolerance);
        }

        /// <summary>
        /// Calculates a point at a parameter on a curve.
        /// </summary>
        /// <param name="t"> A curve parameter. </param>
        /// <returns> A point on the curve. The point is set to Point3d.Unset if the operation failed. </returns>
        public EmuPoint PointAt(double t)
        {
            var pt = _crv.PointAt(t);
            return new EmuPoint(pt.X, pt.Y, pt.Z);
        }

        /// <summary>
        /// Finds the point that is length (in the curves units) from the start of the curve.
        /// </summary>
        /// <param name="length"> The arc length along the curve to evaluate. </param>
        /// <returns> A point on the curve. The point is set to Point3d.Unset if the operation failed. </returns>
        public EmuPoint PointAtLength(double length)
        {
            var pt = _crv.PointAtLength(length);
            return new EmuPoint(pt.X, pt.Y, pt.Z);
        }

        /// <summary>
        /// Calculates a point at a normalized arc length on a curve.
        /// </summary>
        /// <param name="length"> The normalized arc length along the curve to evaluate. </param>
        /// <returns> A point on the curve. The point is set to Point3d.Unset if the operation failed. </returns>
        public EmuPoint PointAtNormalizedLength(double length)
        {
            var pt = _crv.PointAtNormalizedLength(length);
            return new EmuPoint(pt.X, pt.Y, pt.Z);
        }

        public EmuVector TangentAt(double t)
        {
            var vec = _crv.TangentAt(t);
            return new EmuVector(vec.X, vec.Y, vec.Z);
        }
        
        /// <summary>
        /// Determines the intersection points between a curve and a different curve. If the interseciton curves are overlapping, no point intersections are returned.
        /// </summary>
        /// <param name="other"> The other curve for the intersection. </param>
        /// <param name="tolerance"> The tolerance that controls the amount of overlap allowed between end-to-end curves before an intersection is generated. </param>
        /// <param name="overlapTolerance"> The 3d overlap distance allowed before an intersection overlap is generated. </param>
        /// <returns> A list of 3d intersection points. </returns>
        public List<EmuPoint> IntersectionPoints(IEmuCurve other, double tolerance, double overlapTolerance)
        {
            var pts = new List<EmuPoint>();
            // The other curve must be a RhinoEmuCurve; any other implementation throws
            // InvalidCastException.
            var otherRhinoCurve = (RhinoEmuCurve)other;
            var cccx = Intersection.CurveCurve(_crv, otherRhinoCurve._crv, tolerance, overlapTolerance);
            for (int i = 0; i < cccx.Count; i++)
            {
                // Overlap events are skipped, so curves that overlap along a stretch add no points
                // for that stretch.
                if (cccx[i].IsPoint)
                {
                    var pt = cccx[i].PointA;
                    pts.Add(new EmuPoint(pt.X, pt.Y, pt.Z));
                }
            }

            return pts;
        }

        public List<EmuPoint> IntersectionPoints(EmuLine other, double tolerance, double overlapTolerance)
        {
            // The line is turned into a NURBS curve so the curve-curve intersection above can be
            // reused.
            var otherCurve = new Line(other.FromX, other.FromY, other.FromZ, other.ToX, other.ToY, other.ToZ).ToNurbsCurve();
            return IntersectionPoints(new RhinoEmuCurve(otherCurve), tolerance, overlapTolerance);
        }


        /// <summary>
        /// Divides the curve into a specific number of equal length segments
        /// </summary>
        /// <param name="segmentCount">The number of segments</param>
        /// <param name="includeEnds">If true, then include the start and end of the curve.</param>
        /// <returns>The list of curve parameters at the division points. The list has Count = segmentCount + 1; Or null on error.</returns>
        public double[] DivideByCount(int segmentCount, bool includeEnds)
        {
            return _crv.DivideByCount(segmentCount, includeEnds);
        }
        /// <summary>
        /// Divides the curve into a specific number of equal length segments
        /// </summary>
        /// <param name="segmentCount">The number of segments</param>
        /// <param name="includeEnds">If true, then include the start and end of the curve.</param>
        /// <param name="points">Put points on the division points</param>
        /// <returns>The list of curve parameters at the division points. The list has Count = segmentCount + 1; Or null on error.</returns>
        public double[] DivideByCount(int segmentCount, bool includeEnds, out EmuPoint[] points)
        {
            // A failed division gives no points; null is returned then, as the summary says.
            var cs = _crv.DivideByCount(segmentCount, includeEnds, out Point3d[] eps);
            if (eps == null)
            {
                points = null;
                return null;
            }
            points = new EmuPoint[eps.Length];
            for (int i = 0; i < eps.Length; i++)
                points[i] = new EmuPoint(eps[i].X, eps[i].Y, eps[i].Z);

            return cs;
        }

        /// <summary>
        /// Divide the curve into equal arc length segments and return the parameters
        /// </summary>
        /// <param name="segmentLength">The length of each segment</param>
        /// <param name="includeStart">If true, then include the start of the curve.</param>
        /// <returns>The list of curve parameters at the division points, or null on error.</returns>
        public double[] DivideByLength(double segmentLength, bool includeStart)
        {
            return _crv.DivideByLength(segmentLength, includeStart);
        }

        /// <summary>
        /// Divide the curve into equal arc length segments and return the dividing points
        /// </summary>
        /// <param name="segmentLength">The length of each segment</param>
        /// <param name="includeStart">If true, then include the start of the curve.</param>
        /// <param name="points">The segmentation points.</param>
        /// <returns>The curve parameters at equal arc-length segments. This is an increasing list of numbers in the Curve's domain.</returns>
        public double[] DivideByLength(double segmentLength, bool includeStart, out EmuPoint[] points)
        {
            // As with DivideByCount, a division that fails gives no points, and null is returned.
            var cs = _crv.DivideByLength(segmentLength, includeStart, out Point3d[] eps);
            if (eps == null)
            {
                points = null;
                return null;
            }
            points = new EmuPoint[eps.Length];
            for (int i = 0; i < eps.Length; i++)
                points[i] = new EmuPoint(eps[i].X, eps[i].Y, eps[i].Z);

            return cs;
        }


        #region	JoinCurves

        /// <summary>
        /// Concatenate a list of curves to form as few curves as possible.
        /// </summary>
        /// <param name="curvesToJoin"> Curves to join. </param>
        /// <param name="tolerance"> Maximum Euclidean distance allowed between curve ends. </param>
        /// <returns> An array holding the joined curves. </returns>
        public IEmuCurve[] JoinCurves(IEnumerable<IEmuCurve> curvesToJoin, double tolerance)
        {
            var rCurves = new List<Curve>();
            // The foreach casts each element to RhinoEmuCurve, so any other IEmuCurve in the input
            // throws.
            foreach (RhinoEmuCurve c in curvesToJoin)
                rCurves.Add(c._crv);

            var rJoinedCrvs = Curve.JoinCurves(rCurves, tolerance);

            // Joining can return fewer curves than were given; each result is wrapped again in a
            // new RhinoEmuCurve.
            var edOut = new IEmuCurve[rJoinedCrvs.Length];
            for (int i = 0; i < rJoinedCrvs.Length; i++)
                edOut[i] = new RhinoEmuCurve(rJoinedCrvs[i]);

            return edOut;
        }
        #endregion

        #region	Create

        /// <summary>
        /// Creates a surface by extruding the curve in the extrusion direction.
        /// </summary>
        /// <param name="direction"> Extrusion direction </param>
        /// <param name="distance"> The length of the extrusion. </param>
        /// <returns> The new surface, or null on failure. </returns>
        public IEmuSurface CreateStraigthExtrudeSurface(EmuVector direction, double distance)
        {
            var vec = new Vector3d(direction.X, direction.Y, direction.Z);
            // The direction is scaled by distance, so a non-unit direction changes the extrusion
            // length. For example, (0,0,2) with distance 3 extrudes 6 units. When creation fails,
            // null is returned.
            var srf = Surface.CreateExtrusion(_crv, vec * distance);
            return srf == null ? null : new RhinoEmuSurface(srf);
        }

        /// <summary>
        /// Creates a curve by interpolating through an array of points.
        /// </summary>
        /// <param name="pts"> Points to interpolate. </param>
        /// <param name="degree"> Degree of result curve. Valid values range from 1 (polyline) to the number of points - 1. </param>
        /// <returns> A new rhino curve on success, or null on failure. </returns>
        public IEmuCurve CreateInterpolatedCurve(IEnumerable<EmuPoint> pts, int degree)
        {
            var rPts = new List<Point3d> ();
            foreach(var pt in pts)
                rPts.Add(RhinoUtils.CreateRhinoPointFromEmuPoint(pt));

            // If interpolation fails, null is returned, not a wrapper around null.
            var crv = Curve.CreateInterpolatedCurve(rPts, degree);
            return crv == null ? null : new RhinoEmuCurve(crv);
        }

        /// <summary>
        /// Returns a surface resulting from the loft operation performed on the curve
        /// </summary>
        public bool LoftWithOtherCurve(IEmuCurve other, out IEmuSurface srf)
        {
            // Lofts exactly two curves with automatic start and end points and an open, non-closed
            // loft.
            var rs = Brep.CreateFromLoft(new List<Curve>() {_crv, ((RhinoEmuCurve)other)._crv}, Point3d.Unset, Point3d.Unset, Rhino.Geometry.LoftType.Normal, false);
            // Only the first face of the first brep becomes the surface; any further faces or
            // breps are dropped.
            if( rs.Length > 0 && rs[0].Faces.Count > 0)
            {
                srf = new RhinoEmuSurface((rs[0].Faces[0]).ToNurbsSurface());
                return true;
            }
            srf = null;
            return false;
        }
        #endregion

    }

    /// <summary>
    /// Implements the engine's polysurface interface over a Rhino Brep. Curves passed in must be
    /// RhinoEmuCurve instances.
    /// </summary>
    public class EmuRhinoPolySurface : IEmuPolySurface
    {
        public Brep _brep;

        public EmuRhinoPolySurface(Brep brep)
        {
            _brep = brep;
        }

        public bool CurveIntersection(IEmuCurve curveToIntersect, double tolerance, out IEmuCurve[] intersectionCurves, out EmuPoint[] intersectionPoints)
        {
            var rhinoCurve = ((RhinoEmuCurve)curveToIntersect).RhinoCurve;
            bool isIntersection = Intersection.CurveBrep(rhinoCurve, _brep, tolerance, out Curve[] curves, out Point3d[] points);
            // The output arrays are sized before the success check, so on failure the caller gets
            // arrays of the right length that were never filled in.
            intersectionCurves = new IEmuCurve[curves.Length];
            intersectionPoints = new EmuPoint[points.Length];
            if (isIntersection)
            {
                for (int i = 0; i < curves.Length; i++)
                    intersectionCurves[i] = new RhinoEmuCurve(curves[i]);

                for (int i = 0; i < intersectionPoints.Length; i++)
                    intersectionPoints[i] = new EmuPoint(points[i].X, points[i].Y, points[i].Z);
            }
            return isIntersection;
        }
        /// <summary>
        /// Overlap curves from the intersection are worked out but discarded; only the points are
        /// returned.
        /// </summary>
        public bool CurveIntersection(IEmuCurve curveToIntersect, double tolerance, out EmuPoint[] intersectionPoints)
        {
            var rhinoCurve = ((RhinoEmuCurve)curveToIntersect).RhinoCurve;
            bool isIntersection = Intersection.CurveBrep(rhinoCurve, _brep, tolerance, out Curve[] curves, out Point3d[] points);
            intersectionPoints = new EmuPoint[points.Length];
            if(isIntersection)
            {
                for (int i = 0; i < intersectionPoints.Length; i++)
                    intersectionPoints[i] = new EmuPoint(points[i].X, points[i].Y, points[i].Z);

            }
            return isIntersection;
        }
        public bool LineIntersection(EmuLine lineToIntersect, double tolerance, out IEmuCurve[] intersectionCurves, out EmuPoint[] intersectionPoints)
        {
            // The line is converted to a NURBS curve so the general curve-brep intersection can
            // handle it.
            var crvLine = new Line(lineToIntersect.FromX, lineToIntersect.FromY, lineToIntersect.FromZ, lineToIntersect.ToX, lineToIntersect.ToY, lineToIntersect.ToZ).ToNurbsCurve();
            return CurveIntersection(new RhinoEmuCurve(crvLine), tolerance, out intersectionCurves, out intersectionPoints);
        }
    }

}
