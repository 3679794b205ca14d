/*
 * Node with translational freedom only. PreProcess sets its fictitious mass from the stiffness of
 * adjacent elements. It also caps the step size at a tenth of the shortest adjacent element, and
 * StabilityControlTranslation shortens any longer move to that cap. Integration goes through the
 * integrator's translational method, and PostProcess does nothing.
 */
using System;
using System.Linq;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Structural.Elements;
using Emu.Structural.Relax.Elements;
using Emu.Structural.Relax.Integration;

namespace Emu.Structural.Relax
{
    /// <summary>
    /// Three degree of freedom node for relaxing algorithm
    /// </summary>
    public class RelaxNode3Dof : RelaxNode
    {
        #region ctor
        public RelaxNode3Dof(Node innerNode)
            : base(innerNode)
        {

        }
        #endregion

        #region public properties
        /// <summary>
        /// Position of the node during relaxing
        /// </summary>
        public override EmuPoint CurrentPosition
        {
            get
            {
                return _newPosition;
            }
            set
            {
                _newPosition = value;
            }
        }

        #endregion

        #region virtual methods

        public override void PostProcess()
        {
        }

        public override void PreProcess(double dt)
        {
            CalcFictiousTranslationalMass();
            CalcStabilityLimit();
        }



        #endregion

        #region private fields
        /// <summary>
        /// defines an artificial distance limit to stablize the translational step
        /// </summary>
        private double _distWalk;
        #endregion

        public void CalcStabilityLimit()
        {
            // This start value acts as infinity: with no adjacent elements the cap becomes 0.1 ×
            // 1e8 = 1e7. Every adjacent element must be a Relax1D, or the loop's cast throws.
            double minLength = 100000000;
            foreach (Relax1D e in AdjacentElements)
            {
                if (e.CurrentLength < minLength)
                {
                    minLength = e.CurrentLength;
                }
            }
            // Example: adjacent lengths 2.0 and 5.0 give a cap of 0.2.
            _distWalk = 0.1 * minLength;
        }

        public void CalcFictiousTranslationalMass()
        {
            double stiff = 0;
            foreach (RelaxElement e in AdjacentElements)
            {
                stiff += e.StiffnessTranslational;
            }
            // Example: adjacent stiffnesses 100 and 300 give a mass of 2 × 400 = 800.
            _transMass = 2 * stiff;
        }

        public override void IntegrateTimeStep(IIntegrator integrator)
        {
            integrator.IntegrateTranslationalDofs(this);
        }

        /// <summary>
        /// Ensures that translation in one iteration is not bigger then the stability limit of the node
        /// </summary>
        public EmuVector StabilityControlTranslation(EmuVector newMove)
        {
            double[] vec = newMove.ToArray();
            StabilityControlTranslation(vec);
            return new EmuVector(vec[0], vec[1], vec[2]);
        }

        /// <summary>
        /// Changes the array in place; the vector overload wraps it and returns a new vector.
        /// Example: a move of (3, 4, 0) with a cap of 1 has length 5 and factor 0.2, giving (0.6,
        /// 0.8, 0). Before CalcStabilityLimit runs the cap is 0, so any nonzero move becomes zero.
        /// </summary>
        public void StabilityControlTranslation(double[] newMove)
        {
            double t = Math.Sqrt(Math.Pow(newMove[0], 2) + Math.Pow(newMove[1], 2) + Math.Pow(newMove[2], 2));
            if (t > _distWalk)
            {
                double f = _distWalk / t;
                newMove[0] = f * newMove[0];
                newMove[1] = f * newMove[1];
                newMove[2] = f * newMove[2];
            }
        }

        public override void AddExternalLoad(ForceVector force)
        {
            // Forces add up until ResetForces. Only the force part of the load is used here;
            // RelaxNode6Dof adds the moment.
            this.ExternalForce += new EmuVector(force.Force);
        }
    }
}
