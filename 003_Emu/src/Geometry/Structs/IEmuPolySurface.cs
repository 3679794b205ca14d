/*
 * Intersection queries against a poly surface. Each query returns a bool with out arrays of
 * points, and the curve and line overloads also give out IEmuCurve arrays.
 */
namespace Emu.Geometry.Structs
{
    public interface IEmuPolySurface
    {
        bool CurveIntersection(IEmuCurve curveToIntersect, double tolerance, out EmuPoint[] intersectionPoints);

        bool CurveIntersection(IEmuCurve curveToIntersect, double tolerance, out IEmuCurve[] intersectionCurves,
             out EmuPoint[] intersectionPoints);

        bool LineIntersection(EmuLine lineToIntersect, double tolerance, out IEmuCurve[] intersectionCurves,
            out EmuPoint[] intersectionPoints);
    }
}
