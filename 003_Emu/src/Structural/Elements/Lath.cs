/*
 * A Beam that must be given a group and differs only in its relax counterpart, made by
 * CreateRelaxLath. Its matrix counterpart is the beam one.
 */
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Material;
using Emu.Structural.Relax.Elements;
using Emu.Structural.CrossSection;
using Emu.Geometry.Base;

namespace Emu.Structural.Elements
{
  public class Lath : Beam
  {
    public Lath(INode start, INode end, IMaterial material, XSection crossSection, EmuEdge innerEdge, int group)
      : base(start, end, material, crossSection, innerEdge, group)
    { }

    public override RelaxElement GetRelaxElement(Model model)
    {
      return model.ElementFactory.CreateRelaxLath(this);
    }

    public override MatrixElement GetMatrixElement(Model model)
    {
      return base.GetMatrixElement(model);
    }
  }
}
