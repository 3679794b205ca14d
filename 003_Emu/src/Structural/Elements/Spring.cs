using Emu.Geometry.Base;
using Emu.Structural.ForceDensity;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Relax.Elements;

namespace Emu.Structural.Elements
{
    /// <summary>
    /// A spring element between two nodes, used in the relax calculations.
    /// </summary>
    public class Spring : Element1D
    {
        /// <summary>
        /// Weight per unit length, set through SetTheoreticalLinearWeight; it starts at 0, so
        /// Weight starts at 0.
        /// </summary>
        private double _linearWeight;
        private double _springConstant;

        /// <summary>
        /// The length the spring tends to in the relax calculations.
        /// </summary>
        private double _targetLength;


        /// <summary>
        /// Represents an spring element over which relax algoritmo can be run
        /// </summary>
        public Spring(INode node1, INode node2, EmuEdge innerEdge, double springConstant, double targetLength, int index)
            : this(node1, node2, innerEdge, springConstant, targetLength)
        {
        }

        public Spring(INode node1, INode node2, EmuEdge innerEdge, double springConstant, double targetLength) : base(node1, node2)
        {
            this.SpringConstant = springConstant;
            this._innerEdge = innerEdge;
            this.TargetLength = targetLength;
            this._linearWeight = 0;
        }

        public double SpringConstant
        {
            get { return this._springConstant; }
            set { this._springConstant = value; }
        }

        public double TargetLength
        {
            get { return this._targetLength; }
            set { this._targetLength = value; }
        }

        #region Weight
        /// <summary>
        /// Linear weight times the initial length; for example 2.0 × 3 m gives 6.
        /// </summary>
        public override double Weight
        {
            get { return _initialLength * this._linearWeight; }
        }
        #endregion

        public override RelaxElement GetRelaxElement(Model model)
        {
            return new RelaxSpring(this);
        }

        /// <summary>
        /// A spring has no material or section, so it has no matrix-stiffness element.
        /// </summary>
        public override MatrixElement GetMatrixElement(Model model)
        {
            throw new System.NotSupportedException("Springs are not supported by the matrix stiffness method");
        }

        /// <summary>
        /// In the force density method a spring is a bar like any other, with the density of its group.
        /// </summary>
        public override IFdElement GetForceDensityElement(Model model)
        {
            return new FdBar(this);
        }

        /// <summary>
        /// Fac corresponds to the slackness
        /// </summary>
        public void SetTargetLengthFactor(double fac)
        {
            TargetLength = fac * _initialLength;
        }

        public void SetTheoreticalLinearWeight(double w)
        {
            this._linearWeight = w;
        }
    }
}
