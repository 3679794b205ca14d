/*
 * Holds section properties supplied directly as A, Ix, Iy and J, with no shape behind them.
 * Perimeter, depth and width report -1, and the geometric representation is an empty point array.
 */
using Emu.Geometry;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;

namespace Emu.Structural.CrossSection
{
  public class TheoreticalSection : XSection
  {
    public TheoreticalSection(double A, double I1, double I2, double J)
    {
      this.A = A;
      Ix = I1;
      Iy = I2;
      this.J = J;
    }

    public override double ExternalPerimeterLength
    {
      get { return -1; }
    }

    public override double MaximumDepth
    {
      get { return -1; }
    }

    public override double MaximumWidth

    {
      get { return -1; }
    }

    /// <summary>
    /// Left empty so that the values given to the constructor are never recomputed.
    /// </summary>
    public override void CalcSectionProperties()
    {
    }

    public override EmuPoint[] ComputeGeometricRepresentation(EmuPlane plane)
    {
      return new EmuPoint[] { };
    }
  }
}
