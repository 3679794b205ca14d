/*
 * Models a hollow circular tube section from an outer radius and a wall thickness. Area, both
 * second moments and the torsion constant are worked out from the outer and inner radii. Each
 * radius setter re-runs CalcSectionProperties, so the inherited A, Ix, Iy and J stay in step with
 * the current radii. The drawn profile is an n-point circle on the outer radius, and ToString
 * turns the radii back into a thickness for the text description.
 */
using System;

using Emu.Geometry;
using Emu.Geometry.Structs;
using Emu.Visualization;

using System.ComponentModel;
using Emu.Structural.Elements;

namespace Emu.Structural.CrossSection
{
  public class CircularHollowSection : XSection
  {
    private double radiusOuter;
    private double radiusInner;

    /// <summary>
    /// Number of vertices passed to the circular mesh builder. It is set after
    /// CalcSectionProperties in the constructor, which is harmless because that calculation reads
    /// only the radii.
    /// </summary>
    private int n;

    public CircularHollowSection(int index, double outerRadius, double thickness)
    {
      radiusOuter = outerRadius;
      // The inner radius is stored rather than the thickness. For example, outer 0.1 with
      // thickness 0.01 gives inner 0.09.
      radiusInner = outerRadius - thickness;

      this.Index = index;

      this.CalcSectionProperties();
      n = 8;
    }

    public double RadiusInner
    {
      get { return radiusInner; }
      set
      {
        radiusInner = value;
        this.CalcSectionProperties();
      }
    }

    public double RadiusOuter
    {
      get { return radiusOuter; }
      set
      {
        radiusOuter = value;
        this.CalcSectionProperties();
      }
    }

    public override double ExternalPerimeterLength
    {
      get { return System.Math.PI * radiusOuter * 2; }
    }

    public override double MaximumDepth
    {
      get { return radiusOuter * 2; }
    }

    public override double MaximumWidth
    {
      get { return radiusOuter * 2; }
    }

    public override void CalcSectionProperties()
    {
      A = CalculateAreaBasedOnRadius(radiusOuter, radiusInner);
      Iy = CalculateI(radiusOuter, radiusInner);
      Ix = CalculateI(radiusOuter, radiusInner);
      // Polar moment π(r1⁴−r2⁴)/2, which is Ix+Iy for a circular ring. A solid unit circle (r1=1,
      // r2=0) gives π/2.
      J = System.Math.PI * (System.Math.Pow(radiusOuter, 4) - System.Math.Pow(radiusInner, 4)) / 2.0;
    }

    /// <summary>
    /// r1 is the outer radius and r2 the inner one. For example, r1=2 and r2=1 give π·15/4 ≈ 11.78.
    /// </summary>
    public static double CalculateI(double r1, double r2)
    {
      return System.Math.PI * (
        System.Math.Pow(r1, 4) -
        System.Math.Pow(r2, 4)) / 4.0;
    }

    public static double CalculateAreaBasedThickness(double outerRadius, double thickness)
    {
      var r1 = outerRadius;
      var r2 = r1 - thickness;
      return CalculateAreaBasedOnRadius(r1, r2);
    }

    public static double CalculateAreaBasedOnRadius(double r1, double r2)
    {
      // Ring area π(r1²−r2²). For example, r1=2 and r2=1 give 3π ≈ 9.42.
      return System.Math.Pow(r1, 2) * System.Math.PI - System.Math.Pow(r2, 2) * System.Math.PI;
    }

    public override EmuPoint[] ComputeGeometricRepresentation(EmuPlane plane)
    {
      // Only the outer radius is used, so the profile carries no inner outline.
      var profile = ElementMeshBuilder.BuildCircularElementMesh(plane, this.radiusOuter, this.n);
      return profile;
    }

    public static string Description(double outerRadius, double thickness)
    {
      return String.Format(Resources.CircularHollowSection, outerRadius, thickness);
    }

    public override string ToString()
    {
      return Description(RadiusOuter, RadiusOuter - RadiusInner);
    }
  }
}
