/*
 * Abstract base shared by every relaxation element, including controllers that carry no stiffness.
 * It fixes the contract: SetTopology links the element to nodes and elements looked up by model
 * index, CalcInternalForce computes forces from the current node state, and PushForceToNodes adds
 * them to the element's nodes. PostProcess is an optional hook that does nothing unless
 * overridden. IntegrationProperties reads the stiffness values to estimate time steps.
 */
using System;
using System.Collections.Generic;
using Emu.Geometry.Base;

namespace Emu.Structural.Relax.Elements
{
    // ########################  CLASS 
    public abstract class RelaxElement : IIndexable
    {
        #region PRIVATE FIELDS 

        protected List<RelaxNode> _nodes;

        #endregion PRIVATE FIELDS

        // ########################  PROPERTY 
        public abstract int Index { get; }

        // ########################  PROPERTY 
        public abstract double StiffnessTranslational { get; }

        // ########################  PROPERTY 
        public abstract double StiffnessRotational { get; }

        // ########################  PROPERTY 
        public abstract bool IsGhost { get; }

        // ########################  PROPERTY 
        public abstract int Group { get; }

        // ########################  METHOD 
        public abstract void Initialize();

        // ########################  METHOD 
        public abstract void CalcInternalForce();

        // ########################  METHOD 
        public abstract void PushForceToNodes();

        // ########################  METHOD 
        public abstract void SetTopology(Dictionary<int, RelaxNode> allNodesInModel, Dictionary<int, RelaxElement> allElementsInModel);

        // ########################  CONSTRUCTOR 
        public RelaxElement()
        {
            // Starts empty so SetTopology implementations can append nodes. Relax1D relies on the
            // first two nodes appended being start and end.
            this.Nodes = new List<RelaxNode>();
        }

        // ########################  PROPERTY 
        public List<RelaxNode> Nodes
        {
            get { return _nodes; }
            set { _nodes = value; }
        }

        // ########################  METHOD 
        public virtual void PostProcess()
        {
        }
    }
}
