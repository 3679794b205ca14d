/*
 * Abstract base for per-node time integrators used during relaxation. Mass, time step and damping
 * are read from and written to the single IntegrationProperties object passed to the constructor,
 * so anything else holding that object sees the changes. Subclasses supply translational and
 * rotational integration. RelaxNode3Dof and RelaxNode6Dof call those methods from
 * IntegrateTimeStep.
 */
using System.Collections.Generic;
using Emu.Structural.Elements;
using Emu.Structural.Relax.Elements;

namespace Emu.Structural.Relax.Integration 
{
    public abstract class IIntegrator 
    {
        protected IntegrationProperties _integrationProp;

        public IIntegrator(IntegrationProperties prop)
        {
            this._integrationProp = prop;
        }

        protected Model _model;

        public Model Model
        {
            get { return _model; }
            set { _model = value; }
        }

        protected Dictionary<int, RelaxNode> _nodeDictionary;

        public Dictionary<int, RelaxNode> NodeDictionary
        {
            get { return _nodeDictionary; }
            set { _nodeDictionary = value; }
        }

        protected Dictionary<int, RelaxElement> _elementDictionary;

        public Dictionary<int, RelaxElement> ElementDictionary
        {
            get { return _elementDictionary; }
            set { _elementDictionary = value; }
        }
        
        public double Mass
        {
            get { return _integrationProp.Mass; }
            set { _integrationProp.Mass = value; }
        }
  
        /// <summary>
        /// Read-only here; it changes through UpdateTimeStep or CalcSafeDynamicTimeStep. RelaxModel
        /// reads it while pre-processing nodes, so it needs its intended value before a RelaxModel
        /// is built.
        /// </summary>
        public double TimeStep
        {
            get { return _integrationProp.TimeStepTrans; }
        }

        public void UpdateTimeStep(double dt)
        {
            _integrationProp.TimeStepTrans = dt;
        }
        public double Damping
        {
            get { return _integrationProp.Damping; }
            set { _integrationProp.Damping = value; }
        }

        public void CalcSafeDynamicTimeStep(Dictionary<int, RelaxNode> nodeDictionary, Dictionary<int, RelaxElement> elemntDictionary)
        {
            _integrationProp.CalcTimeStep(nodeDictionary, elemntDictionary);
        }
        
        public abstract void IntegrateTranslationalDofs(RelaxNode3Dof node);
        public abstract void IntegrateRotationalDofs(RelaxNode6Dof node);
        public abstract void IntegrateRotationalDofs(RotationalDofs rotDofs, RelaxNode6Dof node);
    }
}
