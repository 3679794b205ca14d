/*
 * Defines the operations a curve type offers. A curve is evaluated by a parameter t within its
 * Domain, and it answers length-based queries, divides into parameter lists and intersects with
 * curves and lines. It can also build new curves and surfaces. Several members pair a bool return
 * with out parameters, so the computed value reaches the caller through the out argument and the
 * bool comes back separately.
 */
using System.Collections.Generic;

namespace Emu.Geometry.Structs
{
    public interface IEmuCurve
    {
        int Degree { get; }

        int Dimension { get; }

        /// <summary>
        /// Domain is the only settable property here, so the parameter range can be reassigned
        /// while every other property stays read-only through this interface.
        /// </summary>
        EmuDomain Domain { get; set; }

        bool IsClosed { get; }

        bool IsPeriodic { get; }

        EmuPoint PointAtEnd { get; }

        EmuPoint PointAtStart { get; }

        int SpanCount { get; }

        EmuVector TangentAtEnd { get; }

        EmuVector TangentAtStart { get; }

        bool ClosestPoint(EmuPoint testPoint, out double t);

        bool ClosestPoint(EmuPoint testPoint, out double t, double maximumDistance);

        bool ClosestPoints(IEmuCurve otherCurve, out EmuPoint pointOnThisCurve, out EmuPoint pointOnOtherCurve);

        /// <summary>
        /// CreateInterpolatedCurve and JoinCurves take all their input curves or points as
        /// arguments, yet they are instance members, so an existing curve instance is needed to
        /// call them.
        /// </summary>
        IEmuCurve CreateInterpolatedCurve(IEnumerable<EmuPoint> pts, int degree);

        IEmuSurface CreateStraigthExtrudeSurface(EmuVector direction, double distance);

        EmuVector CurvatureAt(double t);

        /// <summary>
        /// Both DivideByCount and DivideByLength return parameters as a double array, and their out
        /// overloads also hand back an EmuPoint array.
        /// </summary>
        double[] DivideByCount(int segmentCount, bool includeEnds);

        double[] DivideByCount(int segmentCount, bool includeEnds, out EmuPoint[] points);

        double[] DivideByLength(double segmentLength, bool includeStart);

        double[] DivideByLength(double segmentLength, bool includeStart, out EmuPoint[] points);

        double GetLength();

        /// <summary>
        /// Intersection has two overloads, one taking another IEmuCurve and one taking an EmuLine,
        /// and both take separate tolerance and overlapTolerance values.
        /// </summary>
        List<EmuPoint> IntersectionPoints(IEmuCurve other, double tolerance, double overlapTolerance);

        List<EmuPoint> IntersectionPoints(EmuLine other, double tolerance, double overlapTolerance);

        bool IsPlanar();

        bool IsPlanar(double tolerance);

        IEmuCurve[] JoinCurves(IEnumerable<IEmuCurve> curvesToJoin, double tolerance);

        bool LengthParameter(double segmentLength, out double t);

        bool LengthParameter(double segmentLength, out double t, double fractionalTolerance);

        bool LoftWithOtherCurve(IEmuCurve other, out IEmuSurface srf);

        EmuPoint PointAt(double t);

        EmuPoint PointAtLength(double length);

        EmuPoint PointAtNormalizedLength(double length);

        EmuVector TangentAt(double t);
    };
}
