/*
 * A Bar whose only change is its relax counterpart, built by CreateRelaxCable. Its matrix and
 * force-density counterparts are those of Bar.
 */
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Material;
using Emu.Structural.Relax.Elements;
using Emu.Structural.CrossSection;
using Emu.Geometry.Base;

namespace Emu.Structural.Elements
{
  public class Cable : Bar
  {
    public Cable(INode start, INode end, IMaterial material, XSection crossSection, EmuEdge innerEdge)
      : base(start, end, material, crossSection, innerEdge)
    { }


    public override MatrixElement GetMatrixElement(Model model)
    {
      return base.GetMatrixElement(model);
    }

    public override RelaxElement GetRelaxElement(Model model)
    {
      return model.ElementFactory.CreateRelaxCable(this);
    }
  }
}
