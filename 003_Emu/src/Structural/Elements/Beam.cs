/*
 * A two-node element with a material and a cross-section whose end frames can be turned toward a
 * chosen y direction, optionally raising an event that carries that direction. SetYAxis builds one
 * frame from the start frame with AlignLocalYAxis and gives its axes to both ends, keeping each
 * end's origin. Analysis counterparts come from the model's element factory, and the force-density
 * form is the same kind as a bar's.
 */
using System;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Material;
using Emu.Structural.Relax.Elements;
using Emu.Structural.CrossSection;
using Emu.Geometry.Structs;
using Emu.Geometry.Base;
using g;
using Emu.Structural.ForceDensity;

namespace Emu.Structural.Elements
{
  public class EmuEventArgs : EventArgs
  {
    EmuVector _yAxis;

    public EmuVector YAxis
    {
      get { return _yAxis; }
      set { _yAxis = value; }
    }

    public EmuEventArgs() { }
  }

  public class Beam : Element1D, IHasMaterial, IHasXSection
  {
    #region Event Args
    /// <summary>
    /// The event is declared with plain EventArgs, so a handler must cast to EmuEventArgs to read
    /// YAxis.
    /// </summary>
    public event EventHandler<System.EventArgs> LocalYAxisUpdated;

    protected virtual void OnYAxisUpdated(EmuEventArgs e)
    {
      // Copying the delegate first means the null check and the call see the same handler list.
      var handler = LocalYAxisUpdated;
      if (handler != null)
        handler(this, e);
    }
    #endregion

    IMaterial _material;
    XSection _crossSection;

    public Beam(INode start, INode end, IMaterial material, XSection crossSection, EmuEdge innerEdge)
      : this(start, end, material, crossSection, innerEdge, 0)
    { }

    public Beam(INode start, INode end, IMaterial material, XSection crossSection, EmuEdge innerEdge, int group)
      : base(start, end, group)
    {
      this.CrossSection = crossSection;
      this.Material = material;
      this._innerEdge = innerEdge;
    }
    public Beam
(INode start, INode end, IMaterial material, XSection crossSection, EmuEdge innerEdge, int group, EmuVector plane)
      : base(start, end, group)
    {
      this.CrossSection = crossSection;
      this.Material = material;
      this._innerEdge = innerEdge;

      // An invalid vector keeps the default frames from the base constructor. A valid one realigns
      // them without raising the event.
      if (plane.IsValid)
        SetYAxis(plane, false);
    }

    public void SetYAxis(EmuVector plane, bool update)
    {
      // Both new frames take their axes from the start frame, so the end frame's own axes are
      // dropped.
      EmuPlane newCs = AlignLocalYAxis(this._cs1, plane);

      this._cs1 = new EmuPlane(_cs1.Origin, newCs.XAxis, newCs.YAxis);
      this._cs2 = new EmuPlane(_cs2.Origin, newCs.XAxis, newCs.YAxis);

      if (update)
      {
        EmuEventArgs ev = new EmuEventArgs();
        ev.YAxis = plane;
        OnYAxisUpdated(ev);
      }
    }


    /// <summary>
    /// Keeps the plane's z axis, builds x as z × vec and then y as x × z, so y is a multiple of vec
    /// with its part along z removed. With z = (0,0,1) and vec = (0,1,0), x is (-1,0,0) and y is
    /// (0,1,0). If vec is parallel to z the first product is tiny, so (0,-1,0) is used and x
    /// becomes that vector × z.
    /// </summary>
    public static EmuPlane AlignLocalYAxis(EmuPlane plane, EmuVector vec)
    {

      EmuVector zBeam = plane.ZAxis;
      EmuVector yBeam = vec;

      EmuVector xBeam = EmuVector.CrossProduct(zBeam, yBeam);

      if (xBeam.IsTiny())
      {
        yBeam = new EmuVector(0, -1, 0);
        xBeam = EmuVector.CrossProduct(yBeam, zBeam);
      }

      EmuVector yBeam1 = EmuVector.CrossProduct(xBeam, zBeam);

      return new EmuPlane(plane.Origin, xBeam, yBeam1);
    }


    public IMaterial Material
    {
      get
      { return this._material; }
      set
      { this._material = value; }
    }


    public XSection CrossSection
    {
      get
      { return this._crossSection; }
      set
      { this._crossSection = value; }
    }

    public override RelaxElement GetRelaxElement(Model model)
    {
      return model.ElementFactory.CreateRelaxBeam(this);
    }

    public override MatrixElement GetMatrixElement(Model model)
    {
      return model.ElementFactory.CreateMatrixBeam(this);
    }

    public static string Description(string xSec, string mat, string geom)
    {
      return string.Format(ax.zg(), xSec, mat, geom);
    }
    public static string Description(string xSec, string mat)
    {
      return string.Format(ax.zh(), xSec, mat);
    }
    public override string ToString()
    {
      return Description(this.CrossSection.ToString(), this.Material.ToString());
    }
    public override double Weight => CalcWeight(InitialLength, this.CrossSection.A, this.Material.Rho);

    /// <summary>
    /// Uses the bar factory method, so a beam gets the same kind of force-density element as a bar.
    /// </summary>
    public override IFdElement GetForceDensityElement(Model model)
    {
      return model.ElementFactory.CreateFdBar(this);
    }
  }
}
