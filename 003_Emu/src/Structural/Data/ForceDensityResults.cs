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

        /// <summary>
        /// Every element gets stations carrying only its normal force; bars of the force density
        /// method carry no moments or shear.
        /// </summary>
        public override void RecomputeElementForces(int i, int numStations)
        {
            double normal = NormalMagnitude(i);
            SetBeamResults(i, GenerateEmptyFrameResults(numStations).Select(r => { r.N = normal; return r; }).ToList());
        }

        public override ICartesian NodeDisplacement(INode node)
        {
            return NodeDisplacement(node.Index);
        }

        public override ICartesian TranslationalAccelerationInNode(int index)
        {
            return EmuPoint.Origin;
        }

        public override ICartesian TranslationalVelocitynNode(int index)
        {
            return EmuPoint.Origin;
        }

        public override double TranslationalMassInNode(int index)
        {
            return 0.0;
        }

        public override ICartesian ForceInNode(int index)
        {
            return new EmuVector();
        }

        public override ICartesian MomentInNode(int index)
        {
            return new EmuVector(0, 0, 0);
        }

        public override EmuPlane NodeCoordinateSystem(int index)
        {
            return EmuPlane.Unset;
        }

        /// <summary>
        /// At a supported node the reaction balances the forces of the bars meeting there and the
        /// loads on it, -sum q (x_other - x_node) - sum f at the solved positions; free nodes get a
        /// zero vector.
        /// </summary>
        public override ICartesian NodeReactionForce(int index)
        {
            EmuVector reaction = new EmuVector();
            if (_model.InnerModel.Supports.GetSupportFromNodeIndex(index) == null)
            {
                return reaction;
            }

            EmuPoint node = (EmuPoint)DisplacedNode(index);
            foreach (FdBar bar in _model.Elements)
            {
                if (bar.Start.Index == index)
                {
                    reaction -= bar.ForceDensity * ((EmuPoint)DisplacedNode(bar.End.Index) - node);
                }
                else if (bar.End.Index == index)
                {
                    reaction -= bar.ForceDensity * ((EmuPoint)DisplacedNode(bar.Start.Index) - node);
                }
            }

            return reaction - ForceDensitySolver.GetNodeForce(_model, index);
        }

        /// <summary>
        /// X, Y and Z give the components of the reaction force; the bars take no moments, so
        /// rotations give 0.
        /// </summary>
        public override double NodeReactionForce(int index, DofType dof)
        {
            return dof < DofType.XX ? NodeReactionForce(index).GetCoordinate((int)dof) : 0.0;
        }

        public override ICartesian[] StressesInElementNodes(int index, int numStations)
        {
            ICartesian[] stresses = new ICartesian[Math.Max(0, numStations)];
            for (int i = 0; i < stresses.Length; i++)
                stresses[i] = new EmuVector();

            return stresses;
        }

        public override ICartesian[] StressesInElementNodes(int index)
        {
            return StressesInElementNodes(index, 2);
        }

        public override ICartesian[] ShearForceInElementNodes(int index)
        {
            return new ICartesian[] { new EmuVector(), new EmuVector() };
        }

        /// <summary>
        /// The end planes are built from the solved line direction at the amplified end points, as
        /// the relax results do for bars, since form finding changes the element directions.
        /// Returns null for elements that are not line elements.
        /// </summary>
        public override EmuPlane[] ElementCoordSystems(int index, double amplificaition)
        {
            int[] ends = LinearElementEndIndex(index);
            if (ends == null)
                return null;

            EmuPoint start = (EmuPoint)DisplacedNode(ends[0], amplificaition);
            EmuPoint end = (EmuPoint)DisplacedNode(ends[1], amplificaition);
            return new EmuPlane[] { Element1D.CreateDefualtCoords(start, end - start), Element1D.CreateDefualtCoords(end, end - start) };
        }

        /// <summary>
        /// Normal force = force density x solved length, for example q = 2 and a new length of 3
        /// give 6 (tension).
        /// </summary>
        public override double NormalMagnitude(int index)
        {
            FdBar bar = (FdBar)_model.Elements.ElementAt(index);
            return bar.ForceDensity * ((EmuPoint)DisplacedNode(bar.End.Index) - (EmuPoint)DisplacedNode(bar.Start.Index)).Length;
        }

        public IFeMatrix NewCoord
        {
            get { return _newCoord; }
        }
    }
}
