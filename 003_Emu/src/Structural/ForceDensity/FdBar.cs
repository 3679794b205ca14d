using Emu.Geometry.Structs;
using Emu.Structural.Elements;
using System.Collections.Generic;

namespace Emu.Structural.ForceDensity
{
  /// <summary>
  /// A two-node element of the force density method, wrapping a bar, beam or spring of the model;
  /// Start and End are the first and second node added.
  /// </summary>
  public class FdBar : IFdElement, ILineElement<IFdNode>
  {
    Element1D _element;
    List<IFdNode> _nodes;

    public FdBar(Element1D element)
    {
      this._element = element;
      this._nodes = new List<IFdNode>();
    }

    public void AddNode(IFdNode node)
    {
      this._nodes.Add(node);
    }

    public int RowInCMatrix { get; set; }

    public ICollection<IFdNode> FdNodes => this._nodes;

    public double ForceDensity { get; set; }

    public int Index => this._element.Index;

    public double Length => this._element.Length;

    public EmuVector LineVector => this._element.LineVector;

    public IFdNode Start => this._nodes[0];

    public IFdNode End => this._nodes[1];
  }
}
