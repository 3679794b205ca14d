/*
 * Builds a force-density view of a Model. Each node is wrapped in an FdNode and given a column,
 * and each element gets its force-density counterpart, a row and a force density taken from its
 * group. Nodes must be created first, because elements find their FdNodes by node index. Loads and
 * supports are read straight from the wrapped model.
 */
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.Elements;
using Emu.Structural.Repositories;
using Emu.Structural.Support;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Structural.ForceDensity
{
  public class ForceDensityModel : IHasInnerModel, IGenericModel<IFdNode,IFdElement>
  {
    Model _model;
    Dictionary<int, IFdElement> _elements;
    Dictionary<int, IFdNode> _nodes;
    Dictionary<int, IFdNode> _nodesByColumn;

    public ForceDensityModel(Model model, IDictionary<int,double> groupToFdMap)
    {
      this._model = model;
      this._elements = new Dictionary<int, IFdElement>();
      this._nodes = new Dictionary<int, IFdNode>();
      this._nodesByColumn = new Dictionary<int, IFdNode>();
      CreateNodes();
      CreateElements(groupToFdMap);
    }

    public ForceDensityModel(Model model) :
      this(model, new Dictionary<int, double>())
    { }


    void CreateElements(IDictionary<int, double> groupToFdMap)
    {
      // Rows follow the enumeration order of the model's elements, starting at 0.
      int row = 0;
      foreach (IElement item in this._model.Elements)
      {
        IFdElement fdElement = item.GetForceDensityElement(this._model);
        foreach (INode connectedNode in item.Nodes)
        {
          IFdNode fdNode = this._nodes[connectedNode.Index];
          fdElement.AddNode(fdNode);
        }

        fdElement.RowInCMatrix = row;
        fdElement.ForceDensity = GetForceDensity(groupToFdMap, item.Group);
        // Keyed by element Index, so two elements with the same Index make Add throw.
        this._elements.Add(item.Index, fdElement);
        row++;
      }
    }

    /// <summary>
    /// With a map {1: 2.5}, group 1 gets 2.5 and any unmapped group, such as 3, gets 0, which adds
    /// nothing to the solver's stiffness.
    /// </summary>
    double GetForceDensity(IDictionary<int, double> groupToFdMap, int group)
    {
      if (groupToFdMap.ContainsKey(group))
      {
        return groupToFdMap[group];
      }

      return 0.0;
    }

    void CreateNodes()
    {
      int num = 0;
      foreach (INode node in _model.Nodes)
      {
        IFdNode fDNode = new FdNode(node);
        fDNode.ColumnInCMatrix = num;
        _nodes.Add(node.Index, fDNode);
        _nodesByColumn.Add(num, fDNode);
        num++;
      }
    }

    IFdNode GetNodeByColumn(int column)
    {
      // Returns null when no node holds that column.
      _nodesByColumn.TryGetValue(column, out IFdNode value);
      return value;
    }

    /// <summary>
    /// Each read builds a new list, so changes to it don't reach the model.
    /// </summary>
    public System.Collections.Generic.ICollection<IFdNode> Nodes => _nodes.Values.ToList();

    public System.Collections.Generic.ICollection<IFdElement> Elements => _elements.Values.ToList();

    IFdElement GetElement(int index)
    {
      IFdElement value = null;
      _elements.TryGetValue(index, out value);
      return value;
    }

    IFdNode GetNode(int index)
    {
      IFdNode value = null;
      _nodes.TryGetValue(index, out value);
      return value;
    }

    public ICollection<ForceVector> Forces => this._model.Forces;


    public ICollection<ISupport> Support => this._model.Supports;

    public Model InnerModel => this._model;
  }
}
