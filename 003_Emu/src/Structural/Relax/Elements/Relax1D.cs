/*
 * Abstract base for two-node relaxation elements. Set1DTopology takes the start and end nodes from
 * the model's node dictionary, appends them to Nodes in that order, and registers the element in
 * each node's AdjacentElements, so every member here reads Nodes[0] as start and Nodes[1] as end.
 * The current length and line vector are recomputed from the nodes' CurrentPosition on every read,
 * while Length and LineVector come from subclasses. AxialForce is a plain store that subclasses
 * fill when they compute internal force and read back when they push it to the nodes.
 */
using System.Collections.Generic;
using Emu.Geometry.Structs;
using Emu.Structural.Elements;

namespace Emu.Structural.Relax.Elements
{

    public abstract class Relax1D : RelaxElement, ILineElement<RelaxNode>
    {
        #region PRIVATE FIELDS  
        private double _currentLength;
        /// <summary>
        /// Subclass force calculation writes this value, and the later push to the nodes reads it
        /// back.
        /// </summary>
        private EmuVector _axialForce;
        #endregion PRIVATE FIELDS

        // ########################  CONSTRUCTOR 
        public Relax1D()
        {
        }

        // ########################  PROPERTY 
        public abstract double NormalForce { get; }

        // ########################  PROPERTY 
        public EmuVector AxialForce
        {
            set { _axialForce = value; }
            get { return _axialForce; }
        }

        // ########################  PROPERTY 
        public double CurrentLength
        {
            // The cached length is refreshed from the current node positions before it is
            // returned, so it always follows the latest integration step.
            get { ComputeCurrentLegth(); return _currentLength; }
            set { value = _currentLength; }
        }

        // ########################  PROPERTY 
        public abstract double Length { get; }

        // ########################  PROPERTY 
        public abstract EmuVector LineVector { get; }

        // ########################  PROPERTY 
        public EmuVector CurrentLineVector
        {
            get
            {
                RelaxNode nodeStart = Nodes[0];
                // Points from start to end in the deformed geometry, not along the element's
                // original LineVector.
                return Nodes[1].CurrentPosition - nodeStart.CurrentPosition; ;
            }
        }

        #region Auxiliary Methods

        #region Accessor Methods 

        // ########################  PROPERTY 
        public RelaxNode Start
        {
            get { return Nodes[0]; }
        }

        // ########################  PROPERTY 
        public RelaxNode End
        {
            get { return Nodes[1]; }
        }

        #endregion

        #region Auxiliary Methods

        #region Helper Methods 

        // ########################  METHOD 
        private void ComputeCurrentLegth()
        {
            RelaxNode a = Nodes[0];
            RelaxNode b = Nodes[1];
            this._currentLength = a.CurrentPosition.DistanceTo(b.CurrentPosition);
        }

        // ########################  METHOD 
        protected void Set1DTopology(Dictionary<int, RelaxNode> allNodesInModel, int iStart, int iEnd)
        {
            // The Dictionary indexer throws KeyNotFoundException when either index is absent. Both
            // lookups run before anything is added, so a failed lookup leaves Nodes and the
            // adjacency lists unchanged.
            RelaxNode n1 = allNodesInModel[iStart];
            RelaxNode n2 = allNodesInModel[iEnd];
            Nodes.Add(n1);
            Nodes.Add(n2);

            // Adjacency lets node-based code, such as the time-step estimate and the spring
            // controller's utilization check, find the elements that meet at a node.
            n1.AdjacentElements.Add(this);
            n2.AdjacentElements.Add(this);
        }

        #endregion Helper Methods 

        #endregion

        #endregion
    }
}
