/*
 * Defines a parametric surface addressed by (u, v). It offers per-direction degree, domain and
 * closure, access to its edges, and evaluation of points, normals, frames and curvature. It also
 * intersects with curves, lines, planes and other surfaces. Joining and polysurface creation
 * produce IEmuPolySurface, which ties this contract to that interface.
 */
using Emu.Geometry;
using System.Collections.Generic;

namespace Emu.Geometry.Structs
{
    public interface IEmuSurface
    {
        int EdgeCount { get; }
        List<IEmuCurve> Edges { get; }
        bool IsValid { get; }
        List<IEmuCurve> NakedEdges { get; }

        bool ClosestPoint(EmuPoint testPoint, out double u, out double v);

        /// <summary>
        /// The UV pairs arrive as double arrays inside a List, so callers must pass a concrete List
        /// rather than any sequence.
        /// </summary>
        IEmuCurve CreateInterpolatedCurveOnSurface(List<double[]> UVValuesOnSurface, double tolerance);

        IEmuPolySurface CreatePolySurfaceFromTwoSurfaces(IEmuSurface other, double tolerance);

        List<EmuPoint> CurveIntersectionPoints(IEmuCurve curve, double tolerance, double overlapTolerance);

        List<EmuPoint> CurveIntersectionPoints(EmuLine line, double tolerance, double overlapTolerance);

        /// <summary>
        /// Degree, Domain, IsClosed and PrincipalCurvatureAt each take an int direction, so one
        /// call answers for one parametric direction at a time.
        /// </summary>
        int Degree(int direction);

        EmuDomain Domain(int direction);

        IEmuCurve Edge(int index);

        /// <summary>
        /// Evaluate gives out a point and an array of derivative vectors, and the caller's
        /// numberDerivates sets how many derivatives are requested.
        /// </summary>
        bool Evaluate(double u, double v, int numberDerivates, out EmuPoint point, out EmuVector[] derivates);

        bool FrameAt(double u, double v, out EmuPlane frame);

        bool GetBoundingBox(out EmuBoundingBox boundingBox);

        /// <summary>
        /// IsAtSeam returns int rather than bool, so it can report more than two outcomes.
        /// </summary>
        int IsAtSeam(double u, double v);

        bool IsClosed(int direction);

        bool IsPlanar();

        bool IsPlanar(double tolerance);

        bool JoinSurfaces(IEnumerable<IEmuSurface> surfacesToJoin, double tolerance, out IEmuPolySurface joinedPolySurf);

        EmuVector NormalAt(double u, double v);

        bool PlaneIntersect(EmuPlane plane, double tolerance, out IEmuCurve[] intersectionCurves,
            out EmuPoint[] intersectionPoints);

        EmuPoint PointAt(double u, double v);

        EmuVector PrincipalCurvatureAt(double u, double v, int direction);

        /// <summary>
        /// ProjectPointToSurface accepts any IEnumerable of points along a direction and returns
        /// the results as an array.
        /// </summary>
        EmuPoint[] ProjectPointToSurface(EmuVector direction, IEnumerable<EmuPoint> points, double tolerance);

        bool SurfaceIntersect(IEmuSurface other, double tolerance, out IEmuCurve[] intersectionCurves,
            out EmuPoint[] intersectionPoints);


    };
}
