/*
 * A two-node structural element that carries a material and a cross-section. For each kind of
 * analysis it returns its counterpart by calling the matching method on the model's element
 * factory.
 */
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Material;
using Emu.Structural.Relax.Elements;
using Emu.Structural.CrossSection;
using Emu.Geometry.Base;
using Emu.Structural.ForceDensity;

namespace Emu.Structural.Elements
{
  public class Bar : Element1D, IHasMaterial, IHasXSection
  {
    IMaterial _material;
    XSection _crossSection;

    /// <summary>
    /// Start and end must be different nodes, because the base adds both and throws on a repeated
    /// node. The group stays 0, and Index is read from innerEdge.
    /// </summary>
    public Bar(INode start, INode end, IMaterial material, XSection crossSection, EmuEdge innerEdge)
      : base(start, end)
    {
      this.CrossSection = crossSection;
      this.Material = material;
      this._innerEdge = innerEdge;
    }


    #region IHasMaterial Members

    public IMaterial Material
    {
      get
      { return this._material; }
      set
      { this._material = value; }
    }

    #endregion

    #region IHasCrossSection Members

    public XSection CrossSection
    {
      get
      { return this._crossSection; }
      set
      { this._crossSection = value; }
    }

    #endregion

    #region IElement<IBarNode> Members

    public override RelaxElement GetRelaxElement(Model model)
    {
      return model.ElementFactory.CreateRelaxBar(this);
    }

    public override MatrixElement GetMatrixElement(Model model)
    {
      return model.ElementFactory.CreateMatrixBar(this);
    }

    #endregion

    /// <summary>
    /// Length times area times density: a length of 2, an A of 0.01 and a Rho of 7850 give 157.
    /// </summary>
    public override double Weight => CalcWeight(InitialLength, this.CrossSection.A, this.Material.Rho);

    public override IFdElement GetForceDensityElement(Model model)
    {
      return model.ElementFactory.CreateFdBar(this);
    }
  }

}
