/*
 * Wraps a spring that pushes or pulls its two nodes toward a target length with force k·(L −
 * target) along the current chord. CalcInternalForce stores that vector, and PushForceToNodes adds
 * it to the start node and subtracts it from the end node. For k = 100, target 2 and current
 * length 2.5, the vector has magnitude 50 and pulls the nodes together. The spring has no
 * rotational stiffness and no initialization step.
 */
using System;
using System.Collections.Generic;
using Emu.Geometry.Structs;
using Emu.Structural.Elements;

namespace Emu.Structural.Relax.Elements
{
  public sealed class RelaxSpring : Relax1D
  {
    private Spring _spring;

    public double SpringConstant
    {
      get
      {
        return _spring.SpringConstant;
      }
      set
      {
        _spring.SpringConstant = value ;
      }
    }

    public RelaxSpring(Spring spring)
    {
      _spring = spring;
    }

    public override double StiffnessTranslational
    {
      get { return SpringConstant; }
    }

    public override int Index
    {
      get { return _spring.Index; }
    }

    public override double StiffnessRotational
    {
      get { return 0; }
    }

    public double TargetLength { get => _spring.TargetLength; set => _spring.TargetLength = value; }
    public double InitialLength { get => _spring.InitialLength; }
    /// <summary>
    /// Reports the spring's initial length, not its current one.
    /// </summary>
    public override double Length => _spring.InitialLength;

    public override EmuVector LineVector => _spring.LineVector;

    public override void CalcInternalForce()
    {
      var l0 = _spring.TargetLength;
      double dist = CurrentLength - l0;
      var n = CurrentLineVector;
      // Unit direction from start to end, scaled by the signed stretch.
      n.Unitize();
      n = n * SpringConstant * dist;
      this.AxialForce = n;
    }

    public override void PushForceToNodes()
    {
      Nodes[0].InternalForce += this.AxialForce;
      Nodes[1].InternalForce += -this.AxialForce;
    }

    public override void Initialize()
    {
    }

    public override void SetTopology(Dictionary<int, RelaxNode> allNodesInModel, Dictionary<int, RelaxElement> allElementsInModel)
    {
      int startIndex = _spring.Start.Index;
      int endIndex = _spring.End.Index;
      Set1DTopology(allNodesInModel, startIndex, endIndex);
    }

    public override double NormalForce
    {
      get
      {
        var l0 = _spring.TargetLength;
        double dist = CurrentLength - l0;
        // Recomputed from the current length each read: positive when stretched, negative when
        // compressed.
        return SpringConstant * dist;
      }
    }

    public override bool IsGhost
    {
      get
      {
        return false;
      }
    }

    public override int Group
    {
      get { return _spring.Group; }
    }
  }
}
