/*
 * Describes an I-section whose top flange, web and bottom flange each have their own dimensions,
 * plus SectionProperies, a value struct holding area, J, Ix, Iy and centroid. Properties come from
 * splitting the shape into three rectangles. IShapeMeshBuilder builds the outline, and the flange
 * and web profiles cut from it supply each part's centroid. SolidBox gives each rectangle's own
 * properties, and ParallelAxisTheorem.Calculate combines the three. J is computed separately as a
 * thin-walled open section. Every dimension setter re-runs CalcSectionProperties, so A, Ix, Iy, J
 * and GeometricCentroid follow the latest dimensions. Static helpers repeat the same calculation
 * with a fresh builder so no instance is needed.
 */
using Emu.Geometry;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Structural.Analytical;
using Emu.Visualization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Structural.CrossSection
{
  /// <summary>
  /// Plain value holder. Because it is a struct, ComputeSectionProperties assigns each part's
  /// Centroid on its own local copy before passing the copies to the combiner.
  /// </summary>
  public struct SectionProperies
  {
    double area;
    double j;
    double ix;
    double iy;
    EmuPoint centroid;

    public double A
    {
      get { return area; }
      set { area = value; }
    }

    public double J
    {
      get { return j; }
      set { j = value; }
    }

    public double Ix
    {
      get { return ix; }
      set { ix = value; }
    }

    public double Iy
    {
      get { return iy; }
      set { iy = value; }
    }

    public EmuPoint Centroid
    {
      get { return centroid; }
      set { centroid = value; }
    }
  }

  /// <summary>
  /// webHeight is the clear height between the flanges, since MaximumDepth stacks it with both
  /// flange thicknesses.
  /// </summary>
  public class IShape : XSection
  {
    //member properties
    double topWidth;

    double topThickness;
    double bottomWidth;
    double bottomThickness;
    double webHeight;
    double webThickness;

    //runtime properties
    IShapeMeshBuilder shapeBuilder;

    //constructor
    public IShape(double topWidth, double topThickness, double bottomWidth, double bottomThickness, double webHeight, double webThickness) : this(Resources.DefaultXSection, topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness)
    {
    }

    /// <summary>
    /// shapeBuilder has to exist before CalcSectionProperties runs, because the instance
    /// calculation passes it on to build the mesh.
    /// </summary>
    public IShape(string textIndex, double topWidth, double topThickness, double bottomWidth, double bottomThickness, double webHeight, double webThickness)
    {
      this.TextIndex = textIndex;
      this.topWidth = topWidth;
      this.topThickness = topThickness;
      this.bottomWidth = bottomWidth;
      this.bottomThickness = bottomThickness;
      this.webHeight = webHeight;
      this.webThickness = webThickness;
      this.shapeBuilder = new IShapeMeshBuilder();
      this.CalcSectionProperties();
    }

    public override double ExternalPerimeterLength
    {
      get
      {
        // The mesh is rebuilt and measured on every read rather than cached. The result is the
        // polyline length through the mesh points.
        var mesh = this.shapeBuilder.BuildIShapeElementMesh(
          this.topWidth,
          this.topThickness,
          this.bottomWidth,
          this.bottomThickness,
          this.webHeight,
          this.webThickness);

        var polyline = new EmuPolyline(mesh.ToList());
        return polyline.Length;
      }
    }

    public double TopWidth
    {
      get { return topWidth; }
      set
      {
        topWidth = value;
        this.CalcSectionProperties();
      }
    }

    public double TopThickness
    {
      get { return topThickness; }
      set
      {
        topThickness = value;
        this.CalcSectionProperties();
      }
    }

    public double BottomWidth
    {
      get { return bottomWidth; }
      set
      {
        bottomWidth = value;
        this.CalcSectionProperties();
      }
    }

    public double BottomThickness
    {
      get { return bottomThickness; }
      set
      {
        bottomThickness = value;
        this.CalcSectionProperties();
      }
    }

    public double WebHeight
    {
      get { return webHeight; }
      set
      {
        webHeight = value;
        this.CalcSectionProperties();
      }
    }

    public double WebThickness
    {
      get { return webThickness; }
      set
      {
        webThickness = value;
        this.CalcSectionProperties();
      }
    }

    public override double MaximumDepth
    {
      // Sum of the three stacked heights. For example, two 10 mm flanges and a 200 mm web give 220
      // mm.
      get { return bottomThickness + webHeight + topThickness; }
    }

    public override double MaximumWidth
    {
      // The wider of the two flanges sets the overall width.
      get { return System.Math.Max(topWidth, bottomWidth); }
    }

    //functions
    public static double CalculateArea(double topWidth, double topThickness,
        double bottomWidth, double bottomThickness, double webHeight, double webThickness)
    {
      // Each static helper runs the full decomposition with a new builder and keeps one field, so
      // asking for all four values builds the mesh four times.
      return CalcSectionProperties(topWidth, topThickness, bottomWidth, bottomThickness,
        webHeight, webThickness).A;
    }

    public static double CalculateIy(double topWidth, double topThickness,
        double bottomWidth, double bottomThickness, double webHeight, double webThickness)
    {
      return CalcSectionProperties(topWidth, topThickness, bottomWidth, bottomThickness,
        webHeight, webThickness).Iy;;
    }

    public static double CalculateIx(double topWidth, double topThickness,
        double bottomWidth, double bottomThickness, double webHeight, double webThickness)
    {
     return CalcSectionProperties(topWidth, topThickness, bottomWidth, bottomThickness,
        webHeight, webThickness).Ix;
    }

    public static double CalculateJ(double topWidth, double topThickness,
        double bottomWidth, double bottomThickness, double webHeight, double webThickness)
    {
      var t1 = topWidth;
      var t2 = topThickness;
      var b1 = bottomWidth;
      var b2 = bottomThickness;
      var tw = webThickness;
      // Web length between the flange mid-thickness lines: full depth minus half of each flange
      // thickness.
      var dw = topThickness + webHeight + bottomThickness - 0.5 * (t2 + b2);

      // Sum of b·t³/3 over the three plates. For example, 100×10 flanges, a 200 web and 6 web
      // thickness give dw = 220 − 10 = 210 and J = (100·1000 + 100·1000 + 210·216)/3 ≈ 81786.7.
      return 1.0/3.0 * (
        t1 * System.Math.Pow(t2, 3) +
        b1 * System.Math.Pow(b2, 3) +
        dw * System.Math.Pow(tw, 3));
    }

    #region decompostionN
    /// <summary>
    /// Reuses the instance's shapeBuilder. The combined result supplies A, centroid, Ix and Iy, but
    /// J is taken from CalculateJ rather than from that result.
    /// </summary>
    public override void CalcSectionProperties()
    {
      //breakdown I shape
      //Define profiles for the 3 sections
      //Area in each will be different
      //Tbhe total section propties is equal to PAT of each individual part
      var results = ComputeSectionProperties(shapeBuilder, topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness);
      A = results.A;
      // GeometricCentroid is set only here, from the combined centroid of the three parts.
      GeometricCentroid = results.Centroid;
      Ix = results.Ix;
      Iy = results.Iy;
      J = CalculateJ(topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness);
    }

    public static SectionProperies CalcSectionProperties(double topWidth, double topThickness, double bottomWidth, double bottomThickness, double webHeight, double webThickness)
    {
      var shaper = new IShapeMeshBuilder();
      return ComputeSectionProperties(shaper, topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness);
    }

    private static SectionProperies ComputeSectionProperties(IShapeMeshBuilder builder, double topWidth, double topThickness, double bottomWidth, double bottomThickness, double webHeight, double webThickness)
    {
      // The outline is built once, and the top flange, bottom flange and web profiles are all cut
      // from this same mesh, so their centroids share one frame.
      var mesh = builder.BuildIShapeElementMesh(
        topWidth,
        topThickness,
        bottomWidth,
        bottomThickness,
        webHeight,
        webThickness);

      //SectionProperies
      var topProperties = SolidBox.CalculateSectionProperties(topWidth, topThickness);
      // The part centroid is the average of the profile's vertices.
      topProperties.Centroid = builder.BuildTopFlange(mesh).ToList().VertexCentroid();

      var botProperties = SolidBox.CalculateSectionProperties(bottomWidth, bottomThickness);
      botProperties.Centroid = builder.BuildBottomFlange(mesh).ToList().VertexCentroid();

      // The web is given as (width, height) like the flanges, so its width is webThickness and its
      // height is webHeight.
      var webProperties = SolidBox.CalculateSectionProperties(webThickness, webHeight);
      webProperties.Centroid = builder.BuildWeb(mesh).ToList().VertexCentroid();

      // The parallel axis combination moves each part's second moments to the composite centroid.
      return ParallelAxisTheorem.Calculate(new List<SectionProperies>() { topProperties, botProperties, webProperties });
    }
    #endregion decompostion

    public override EmuPoint[] ComputeGeometricRepresentation(EmuPlane plane)
    {
      // Unlike the property meshes, this profile is placed on the given plane for drawing.
      var profile = this.shapeBuilder.BuildIShapeElementMesh(plane,
        this.topWidth,
        this.topThickness,
        this.bottomWidth,
        this.bottomThickness,
        this.webHeight,
        this.webThickness);

      return profile;
    }

    public override string ToString()
    {
      // Includes TextIndex so that sections with equal dimensions can still be told apart in text.
      return Description(TextIndex, topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness);
    }

    public static string Description(string id, double topWidth, double topThickness, double bottomWidth, double bottomThickness, double webHeight, double webThickness)
    {
      return String.Format(Resources.IShapeID, id, topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness);
    }
  }
}
