/*
 * Holds the solved global displacement vector a and reaction vector Q of a matrix stiffness model.
 * The constructor copies each node's dof values, and each supported node's reactions, into
 * per-node MatrixNodeResults keyed by node index, which most later queries read. Displaced
 * positions, element end coordinate systems, bar normal forces and beam stresses are derived from
 * those values plus the model geometry. Beam section forces come from RecomputeElementForces,
 * which stores them through the base class's SetBeamResults. Per-node values are filled only once,
 * so replacing DisplacementVector later affects GetEdMatrixForBeam but not the node queries.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.CrossSection;
using Emu.Structural.Elements;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Support;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Structural.Data
{
    public class MatrixStiffnessResults : FeResults
    {
        private MatrixModel _model;


        /// <summary>
        /// Keyed by node.Index and filled once in the constructor.
        /// </summary>
        private Dictionary<int, MatrixNodeResults> _nodalResults;


        //Displacement and reaction
        private IFeMatrix Q; //reaction
        /// <summary>
        /// Both vectors are global single-column matrices indexed by FeDof.Index.
        /// </summary>
        private IFeMatrix a; //displacement

        /// <summary>
        /// a and Q must be assigned before FillDataStructure, because it reads both.
        /// </summary>
        public MatrixStiffnessResults(MatrixModel model, IFeMatrix a, IFeMatrix Q) : base(model)
        {
            this._model = model;
            _nodalResults = new Dictionary<int, MatrixNodeResults>();
            this.a = a;
            this.Q = Q;
            FillDataStructure();
        }

        /// <summary>
        /// Setting this does not refresh the per-node results copied in the constructor.
        /// </summary>
        public IFeMatrix DisplacementVector
        {
            get { return a; }
            set { a = value; }
        }


        public IFeMatrix ReactionForceVector
        {
            get { return Q; }
            set { Q = value; }
        }


        /// <summary>
        /// Each value lands in the slot of its DofType. A repeated node index makes Dictionary.Add
        /// throw.
        /// </summary>
        private void FillDataStructure()
        {
            //Collect displacement results to data structure
            foreach (IMatrixNode node in _model.Nodes)
            {
                //Instantiate MatrixNodeResults
                MatrixNodeResults res = new MatrixNodeResults();

                foreach (FeDof dof in node.DegreesOfFreedom)
                {
                    res.SetDofResult(dof.DofType, a[dof.Index, 0]);

                }

                _nodalResults.Add(node.Index, res);
            }


            //Collect reaction results to data structure
            foreach (NodalSupport support in _model.Support)
            {
                // A supported node must already have an entry from the first loop, or the
                // dictionary lookup below throws.
                IMatrixNode node = _model.GetNode(support.IndexInModel);

                MatrixNodeResults res = _nodalResults[support.IndexInModel];

                // Every dof of a supported node receives the entry of Q at that dof, not only the
                // restrained ones.
                foreach (FeDof dof in node.DegreesOfFreedom)
                {
                    res.SetReactionForce(dof.DofType, Q[dof.Index, 0]);

                }
            }
        }

        private void ComputeStressResults()
        {
        }

        /// <summary>
        /// Returns the original location plus the translational displacement times amplification.
        /// For example, a node at (1,0,0) with displacement (0,0,-0.01) and amplification 100 goes
        /// to (1,0,-1).
        /// </summary>
        public override ICartesian DisplacedNode(int index, double amplification)
        {
            MatrixNodeResults node = _nodalResults[index];
            ICartesian p = new EmuPoint(_model.Nodes.ElementAt(index).Location.Point);

            p.X += node.Displacement.X * amplification;
            p.Y += node.Displacement.Y * amplification;
            p.Z += node.Displacement.Z * amplification;


            return p;
        }

        public override ICartesian DisplacedNode(int index)
        {
            // An amplification of 1 gives the true displaced position.
            return this.DisplacedNode(index, 1);
        }

        /// <summary>
        /// Beam end planes are moved to the displaced, amplified ends and turned by the node
        /// rotations. Bar end planes are only moved, since zero rotations are passed. The method
        /// returns null for elements that are not line elements, or that are neither beams nor
        /// bars.
        /// </summary>
        public override EmuPlane[] ElementCoordSystems(int index, double amplificaition)
        {

            MatrixElement element = _model.GetMatrixElement(index);

            if (!IsLinearElement(element))
                return null;

            if (element is MatrixBeam)

            {
                MatrixBeam beam = element as MatrixBeam;

                //Start node
                EmuPlane coordSystemStart = beam.InnerBeam.CoordStart;
                EmuPoint newStartLocation = (EmuPoint)DisplacedNode(beam.InnerBeam.Start.Index, amplificaition);
                EmuVector startNodeRotation = (EmuVector)NodeRotation(beam.InnerBeam.Start.Index);

                EmuPlane coordSystemEnd = beam.InnerBeam.CoordEnd;
                EmuPoint newEndLocation = (EmuPoint)DisplacedNode(beam.InnerBeam.End.Index, amplificaition);
                EmuVector endNodeRotation = (EmuVector)NodeRotation(beam.InnerBeam.End.Index);

                return new EmuPlane[] { UpdateCoord(coordSystemStart, newStartLocation, startNodeRotation, amplificaition), UpdateCoord(coordSystemEnd, newEndLocation, endNodeRotation, amplificaition) };
            }
            else if (element is MatrixBar)
            {

                MatrixBar bar = element as MatrixBar;

                //Start node
                EmuPlane coordSystemStart = bar.InnerBar.CoordStart;
                EmuPoint newStartLocation = (EmuPoint)DisplacedNode(bar.InnerBar.Start.Index, amplificaition);
                // Bars take no node rotation, so their planes keep their original orientation.
                EmuVector startNodeRotation = new EmuVector();

                EmuPlane coordSystemEnd = bar.InnerBar.CoordEnd;
                EmuPoint newEndLocation = (EmuPoint)DisplacedNode(bar.InnerBar.End.Index, amplificaition);
                EmuVector endNodeRotation = new EmuVector();

                return new EmuPlane[] { UpdateCoord(coordSystemStart, newStartLocation, startNodeRotation, amplificaition), UpdateCoord(coordSystemEnd, newEndLocation, endNodeRotation, amplificaition) };

            }

            return null;
        }

        /// <summary>
        /// World XY plane moved to the displaced node and turned by the node's rotation.
        /// </summary>
        public override EmuPlane NodeCoordinateSystem(int index)
        {
            return UpdateCoord(EmuPlane.WorldXY, (EmuPoint)DisplacedNode(index), (EmuVector)NodeRotation(index), 1);
        }

        /// <summary>
        /// Shear forces (Vz, Vy, 0) at both ends, as in ForceInElementNodes.
        /// </summary>
        public override ICartesian[] ShearForceInElementNodes(int index)
        {
            return ForceInElementNodes(index);
        }

        public override ICartesian ForceInNode(int index)
        {
            return new EmuVector();
        }

        /// <summary>
        /// Reflection tests whether the element implements any closed form of
        /// ILineElement&lt;T&gt;. If so, it returns the indices of the first two FeNodes as start
        /// and end; otherwise it returns null.
        /// </summary>
        public override int[] LinearElementEndIndex(int index)
        {
            MatrixElement element = _model.Elements.ElementAt(index);

            //Check that element is a line element
            bool isLineElement = element.GetType()
                .GetInterfaces()
                .Where(t => t.IsGenericType)
                .Where(t => t.GetGenericTypeDefinition() == typeof(ILineElement<>)).Any();
            if (isLineElement)
            {
                return new int[] { element.FeNodes.ElementAt(0).Index, element.FeNodes.ElementAt(1).Index };
            }

            return null;
        }

        public override ICartesian NodeDisplacement(int index)
        {
            return _nodalResults[index].Displacement;
        }

        /// <summary>
        /// Built from dof slots 3 to 5 of the node's results.
        /// </summary>
        public ICartesian NodeRotation(int index)
        {
            return _nodalResults[index].Rotation;
        }

        /// <summary>
        /// Returns a 1x6 row of translations ordered start x, y, z then end x, y, z; rotations are
        /// left out. NormalMagnitude transposes it to a column.
        /// </summary>
        public IFeMatrix GetEdMatrix(int index)
        {
            int[] indices = LinearElementEndIndex(index);

            ICartesian start = NodeDisplacement(indices[0]);
            ICartesian end = NodeDisplacement(indices[1]);

            return MatrixFactory.CreateDefaultMatrix(new double[,] { { start.X, start.Y, start.Z, end.X, end.Y, end.Z } });
        }

        /// <summary>
        /// Reads a directly in the element's own dof order and returns a column with one entry per
        /// element dof, as beam3s consumes it.
        /// </summary>
        public IFeMatrix GetEdMatrixForBeam(int index)
        {
            List<MatrixElement> elementList = _model.Elements.ToList();
            MatrixElement element = elementList.ElementAt(index);

            double[,] values = new double[1, element.DegreesOfFreedom.Count];
            int count = 0;
            foreach (FeDof dof in element.DegreesOfFreedom)
            {
                values[0, count] = a[dof.Index, 0];
                count++;
            }

            return MatrixFactory.CreateDefaultMatrix(values).Transpose();
        }

        /// <summary>
        /// For a bar, N is EA/L [-1 1] G ed. For a beam, it is the normal force at the first of two
        /// stations of the stored beam results. Any other element gives 0.
        /// </summary>
        public override double NormalMagnitude(int index)
        {
            MatrixElement element = _model.Elements.ElementAt(index);

            if (IsLinearElement(element))
            {

                if (element is MatrixBar)
                {
                    ILineElement<IMatrixNode> e = element as ILineElement<IMatrixNode>;

                    IFeMatrix B = BarStiffnessMatrixBuilder.CreateBMatrix(e);
                    IFeMatrix G = BarStiffnessMatrixBuilder.CreateGMatrix(BarStiffnessMatrixBuilder.CreateNMatrix(e));
                    IFeMatrix DkBG = BarStiffnessMatrixBuilder.CreateKleMatrix(e as MatrixBar);

                    MatrixBar bar = e as MatrixBar;
                    // For example, E = 210000, A = 100 and L = 1000 give EA/L = 21000.
                    double eAByl = bar.Material.E * bar.CrossSection.A / e.Length;

                    IFeMatrix NPartOne = MatrixFactory.CreateDefaultMatrix(1, 2);

                    NPartOne[0, 0] = -1;
                    NPartOne[0, 1] = 1;

                    NPartOne.Multiply(eAByl);
                    // G is built from the bar's N matrix. Its product with the 6x1 ed must be 1x1,
                    // so G has two rows and six columns.
                    NPartOne = NPartOne.Multiply(G);
                    IFeMatrix ed = this.GetEdMatrix(index);

                    ed = ed.Transpose();

                    NPartOne = NPartOne.Multiply(ed);

                    if (NPartOne.RowCount != 1 && NPartOne.ColumnCount != 1)
                        throw new Exception("Matrix invalid dimension");
                    // The single entry is the normal force. It is positive when the end moves
                    // further along the axis than the start, which is tension.
                    return NPartOne[0, 0];
                }
                else if (element is MatrixBeam)
                {
                    return GetBeamResultsForBeam(index, 2)[0].N;
                }
                return 0.0;
            }

            return 0.0;
        }

        /// <summary>
        /// For beams, each station's moments My and Mz, torsion T and normal force N go with the
        /// section to RelaxResults.CalculateStresses. Other elements get zero vectors.
        /// </summary>
        public override ICartesian[] StressesInElementNodes(int index, int numStations)
        {
            MatrixElement mel = _model.GetMatrixElement(index);

            ICartesian[] sfe = null;

            if (mel is MatrixBeam)
            {
                MatrixBeam b = mel as MatrixBeam;
                XSection sectionB = b.CrossSection;


                List<BeamResult> beamR = this.GetBeamResultsForBeam(index, numStations);

                sfe = new ICartesian[numStations];
                for (int i = 0; i < beamR.Count; i++)
                {
                    BeamResult r = beamR[i];
                    EmuVector V = new EmuVector(r.My, r.Mz, r.T);
                    double N = r.N;

                    sfe[i] = RelaxResults.CalculateStresses(V, sectionB, N);
                }

            }
            else
            {
                // Math.Max turns a negative station count into an empty array instead of throwing.
                sfe = new ICartesian[Math.Max(0, numStations)];
                for (int i = 0; i < numStations; i++)
                    sfe[i] = new EmuVector();
            }

            return sfe;
        }

        public override ICartesian[] StressesInElementNodes(int index)
        {
            return StressesInElementNodes(index, 2);
        }

        public override ICartesian TranslationalAccelerationInNode(int index)
        {
            return EmuPoint.Origin;
        }

        public override double TranslationalMassInNode(int index)
        {
            return 0.0;
        }

        public override ICartesian TranslationalVelocitynNode(int index)
        {
            return EmuPoint.Origin;
        }

        public override ICartesian NodeReactionForce(int index)
        {
            return _nodalResults[index].SupportReaction;
        }

        public override double NodeReactionForce(int index, DofType dof)
        {
            return _nodalResults[index].SupportReactionFromDof(dof);
        }

        public override ICartesian MomentInNode(int index)
        {
            return new EmuVector(0, 0, 0);
        }



        /// <summary>
        /// Compares only translational displacement lengths, so node rotations never count. The
        /// result is 0 when no node moves.
        /// </summary>
        public override double MaxNodeDisplacement()
        {
            return MaxNodeDisplacementFem;
        }

        public override ICartesian NodeDisplacement(INode node)
        {
            return NodeDisplacement(node.Index);
        }

        /// <summary>
        /// Supplies the element line load passed to beam3s when beam forces are recomputed.
        /// </summary>
        public static double[] GetQ(Model model, int index)
        {
            return model.Forces.GetElementLineLoad(index);
        }




        #region MATRIX RESULTS
        public double MaxNodeDisplacementFem
        {
            get
            {
                double max = 0;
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
            // Any assigned value is ignored; the maximum is always computed on read.
            set { }
        }



        #endregion
        #region UNTESTED

        /// <summary>
        /// Picks element i of the inner model. A Beam gets beam3s results from its dof
        /// displacements and line load at numStations stations; a Bar gets the base class's empty
        /// frame results. The list is then stored for that element.
        /// </summary>
        public override void RecomputeElementForces(int i, int numStations)
        {
            IElement findEl = this._model.InnerModel.Elements.ElementAt(i);
            List<BeamResult> res = null;
            if (findEl is Beam)
            {
                IFeMatrix ed = GetEdMatrixForBeam(i);
                double[] q = GetQ(this._model.InnerModel, i);
                res = BernoulliBeamStiffnessMatrixBuilder.beam3s(findEl as Beam, q, ed, numStations);
            }
            else if (findEl is Bar)
            {
                res = GenerateEmptyFrameResults(numStations);
            }

            SetBeamResults(i, res);
        }
        #endregion

        #region ToString

        public override string ToString()
        {
            int elements = _model.Elements.Count;
            int nodes = _model.Nodes.Count;


            return ResultUtilities.CreateResultString("Matrix Stiffness", elements, nodes);
        }

        #endregion


    }

    public class NodeResults
    {
        public NodeResults() { }
    }

    /// <summary>
    /// Displacement, rotation and support reaction of one node, filled dof by dof. Dofs a node does
    /// not have stay zero.
    /// </summary>
    public class MatrixNodeResults : NodeResults
    {
        /// <summary>
        /// Slots 0 to 2 hold translations and 3 to 5 rotations, indexed by the integer value of
        /// DofType.
        /// </summary>
        private double[] _dofResults = new double[6];
        private double[] _reactions = new double[6];

        public MatrixNodeResults() { }

        public void SetDofResult(DofType dof, double value)
        {
            // A DofType whose value falls outside 0 to 5 throws IndexOutOfRangeException.
            _dofResults[(int)dof] = value;
        }

        public void SetReactionForce(DofType dof, double value)
        {
            _reactions[(int)dof] = value;
        }

        public ICartesian Displacement
        {
            get { return new EmuVector(_dofResults[0], _dofResults[1], _dofResults[2]); }
        }

        public ICartesian Rotation
        {
            get { return new EmuVector(_dofResults[3], _dofResults[4], _dofResults[5]); }
        }

        /// <summary>
        /// Only the three force components; moment reactions are reached through
        /// SupportReactionFromDof.
        /// </summary>
        public ICartesian SupportReaction
        {
            get { return new EmuVector(_reactions[0], _reactions[1], _reactions[2]); }
        }

        public double SupportReactionFromDof(DofType dof)
        {
            return _reactions[(int)dof];
        }
    }
}
