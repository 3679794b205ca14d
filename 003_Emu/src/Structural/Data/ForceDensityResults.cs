using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.Elements;
using Emu.Structural.ForceDensity;
using Emu.Structural.MatrixStiffness;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Structural.Data
{
    /// <summary>
    /// Results of a force-density solve: stores each node's new position and derives displacements
    /// by comparing it with the node's location in the inner model.
    /// </summary>
    public class ForceDensityResults : FeResults
    {
        private ForceDensityModel _model;

        private IFeMatrix _newCoord;

        private Dictionary<int, FdNodeResult> _nodalResults;

        public ForceDensityResults() { }

        /// <summary>
        /// newCoord holds one row of coordinates per node; the row is picked by the node's column
        /// in the C matrix, not by its index.
        /// </summary>
        public ForceDensityResults(ForceDensityModel model, IFeMatrix newCoord) : base(model)
        {
            this._model = model;
            this._newCoord = newCoord;
            _nodalResults = new Dictionary<int, FdNodeResult>();
            FillDataStructure();
        }

        private void FillDataStructure()
        {
            // Results are keyed by node index, so a duplicate node index makes Add throw.
            foreach (IFdNode node in _model.Nodes)
            {
                int colInC = node.ColumnInCMatrix;
                IFeMatrix newCoordNode = _newCoord.GetRow(colInC);
                FdNodeResult res = new FdNodeResult();
                res.SetNewPosMatrix(newCoordNode);
                _nodalResults.Add(node.Index, res);
            }
        }

        /// <summary>
        /// Returns the largest displacement length over all nodes; 0 when the model has no nodes.
        /// </summary>
        public override double MaxNodeDisplacement()
        {
            double max = 0;
            // Loops over 0..Count-1 as node indices, so node indices must run contiguously from
            // zero.
            for (int i = 0; i < _model.Nodes.Count; i++)
            {
                double dispLength = NodeDisplacement(i).Length;
                if (dispLength > max)
                {
                    max = dispLength;
                }
            }

            return max;
        }

        /// <summary>
        /// Displacement is the new location minus the original location taken from the inner model
        /// at the same index.
        /// </summary>
        public override ICartesian NodeDisplacement(int index)
        {
            EmuPoint displacedLocation = (EmuPoint)DisplacedNode(index);          
            EmuPoint origLocation = _model.InnerModel.Nodes[index].Location.Point;
            return displacedLocation - origLocation;
        }

        public override ICartesian DisplacedNode(int index)
        {
            return _nodalResults[index].NewLocation;
        }

        /// <summary>
        /// Scales the displacement and adds it to the original location; an amplification of 1
        /// gives the solved position, and 0 gives the undeformed one.
        /// </summary>
        public override ICartesian DisplacedNode(int index, double amplification)
        {
            EmuVector displacement = (EmuVector)NodeDisplacement(index);
            return _model.InnerModel.Nodes[index].Location.Point + displacement * amplification;
        }

        /// <summary>
        /// Returns the indices of the element's first two nodes, or null when the element type does
        /// not implement ILineElement&lt;&gt;.
        /// </summary>
        public override int[] LinearElementEndIndex(int index)
        {
            IFdElement element = _model.Elements.ElementAt(index);

            //Check that element is a line element
            bool isLineElement = element.GetType()
                .GetInterfaces()
                .Where(t => t.IsGenericType)
                .Where(t => t.GetGenericTypeDefinition() == typeof(ILineElement<>)).Any();
            if (isLineElement)
            {
                return new int[] { element.FdNodes.ElementAt(0).Index, element.FdNodes.ElementAt(1).Index };
            }

            return null;
        }

        public IFeMatrix NewCoord
        {
            get { return _newCoord; }
        }
    }
}
