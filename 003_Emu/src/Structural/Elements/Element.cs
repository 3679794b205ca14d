using System;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Relax.Elements;

namespace Emu.Structural.Elements
{
  /// <summary>
  /// An Element is any structural object that connects <see cref="INode"/> objects.
  /// </summary>
  /// <remarks>
  /// The term Element is a generalisation of several 
  /// mechanical structrural beliefs. For example: Bar/Cable elements, Beam or Strut elements, 
  /// Tension only Cable elements and surfaces.
  /// </remarks>
  public abstract class Element : IElement, IIndexable
  {
    System.Collections.Generic.IList<INode> _nodes = new System.Collections.Generic.List<INode>();



    #region Constructors
    /// <summary>
    /// Initializes a new <see cref="Element"/> class.
    /// </summary>
    public Element()
    { }

    #endregion

    #region Base class methods
    /// <summary>
    /// The nodes connected by this element. 
    /// </summary>
    /// <remarks>A node can be contained only once.</remarks>
    public System.Collections.Generic.IList<INode> Nodes
    {
      get { return _nodes; }
    }


    /// <summary>
    /// Define a group to which the element belongs, that can be predefined by the used or through some parametric method.
    /// </summary>
    /// <remarks> For example, Group could be used to differentiate between a strut, a tension element and a supported edge in a compression ring.</remarks>
    public int Group
    {
      get { return this._group; }
      set { this._group = value; }
    }
    /// <summary>
    /// Adds node to element if not already contained
    /// </summary>
    /// <param name="nodeToAdd">The node to add.</param>
    /// <exception cref="System.ArgumentException">Thrown when the node is already contained.</exception>
    protected void AddNode(INode nodeToAdd)
    {
      // A duplicate node throws, so a line element cannot connect a node to itself.
      if (this.Nodes.Contains(nodeToAdd))
        throw new ArgumentException(g.ax.yq());

      else
        this._nodes.Add(nodeToAdd);
    }

    #endregion
    int _group;
    public abstract int Index { get; }

    public abstract double Weight { get; }

    public abstract RelaxElement GetRelaxElement(Model model);
    public abstract MatrixElement GetMatrixElement(Model model);
    /// <summary>
    /// Each element type supplies its own element for every solver, so a new type must implement
    /// all three factories.
    /// </summary>
    public abstract Emu.Structural.ForceDensity.IFdElement GetForceDensityElement(Model model);
  }

}
