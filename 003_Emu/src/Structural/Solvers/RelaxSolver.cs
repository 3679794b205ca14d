/*
 * Runs dynamic relaxation on a structural model. A RelaxModel built from the model supplies node
 * and element dictionaries, and an integrator moves node positions forward each step. Solve makes
 * one step in a fixed order: reset nodal forces, compute element internal forces, gather them and
 * the external forces on the nodes, integrate, restore restrained coordinates, post-process, and
 * then report summed force and moment residuals. SolveEquilibrium repeats Solve until both
 * residuals are within tolerance or an iteration cap is reached. The integrator shares the
 * original model and both dictionaries, so replacing it means wiring all three again.
 */
using Emu.Geometry.Structs;
using Emu.Structural.Data;
using Emu.Structural.Elements;
using Emu.Structural.Relax;
using Emu.Structural.Relax.Integration;
using Emu.Structural.Support;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Emu.Structural.Solvers
{
  public class RelaxSolver : ISolver
  {
        IIntegrator _integrator;

        Model _originalModel;

        RelaxModel _model;

        List<IShapeLoad> _distributedLoads;

        /// <summary>
        /// When true, the force reset, the internal-force pass and the external-force pass use
        /// Parallel.ForEach. The node push, integration, restraint and post-processing passes
        /// always run in sequence.
        /// </summary>
        bool _runParallel = false;

        /// <summary>
        /// Totals from the previous energy calculation, kept so the next calculation can tell
        /// whether the kinetic energy has fallen.
        /// </summary>
        double _kineticTranslationalEnergy;

        Damping _damping;
        double _kineticRotationalEnergy;

        public RelaxSolver(Model model)
            : this(model, GetDefaultIntegrator())
        { }

        static IIntegrator GetDefaultIntegrator()
        {
            // The default when no integrator is given is symplectic Euler integration with fixed
            // integration properties.
            return new SymplecticEulerIntegration(new IntegrationProperties(0.922, 0.922, .950));
        }

        public RelaxSolver(Model model, IIntegrator integrator)
        {

            _originalModel = model;
            _integrator = integrator;

            // The RelaxModel has to exist before the wiring below, because its node and element
            // dictionaries are handed to the integrator.
            _model = new RelaxModel(model, integrator);
            
            _integrator.Model = _originalModel;
            _integrator.NodeDictionary = _model.NodeDict;
            _integrator.ElementDictionary = _model.ElemDict;


            _distributedLoads = new List<IShapeLoad>();

            _damping = Damping.kinetic;

        }

        public void SetDampingMethod(Damping damping)
        {
            _damping = damping;
        }

        /// <summary>
        /// The new integrator is wired to the model and dictionaries as the constructor does.
        /// </summary>
        public void SetIntegationMethod(IIntegrator integrator)
        {
            _integrator = integrator;
            _integrator.Model = _originalModel;
            _integrator.NodeDictionary = _model.NodeDict;
            _integrator.ElementDictionary = _model.ElemDict;
        }


    /// <summary>
    /// Solves the relax systems. One relax step
    /// </summary>
    public IFeResults Solve()
    {


      // Forces are reset first so that this step's internal and external forces do not add onto
      // those of the previous step.
      InitialPositionUpdate();




      CalculateInternalForces();

      // Nodes take element forces only after every element has computed its own. This pass always
      // runs in sequence, so elements that share a node add to it one at a time.
      PushElementForcesToNodes();


      AddExternalForces();
                       
      // Integration uses the forces gathered above, so it must run after both the internal and the
      // external forces are on the nodes.
      SetIntegratedPositions();
      
      // Restraints run after integration and overwrite the integrated coordinate on each fixed
      // axis with the initial one.
      TreatRestrainedNodes();
      ProcessElementsAndNodes();

      IFeResults results = new RelaxResults(_model);
      // Residuals are read after post-processing, from the forces gathered during this step.
      // Restrained nodes are left out of both sums.
      results.OutOfBalanceForce = this.SumOutOfBalanceForce();
      results.OutOfBalanceMoment = this.SumOutOfBalanceMoment();
      return results;
    }

        public IFeResults SolveEquilibrium()
        {
            // With this default the loop stops once both summed residuals are at most 0.001.
            var tol = 1E-3;
            return SolveEquilibrium(tol);
        }

    private IFeResults SolveEquilibrium(double tol)
    {
      var maxIterations = 1000000;
      return SolveEquilibrium(tol, maxIterations);
    }

    private IFeResults SolveEquilibrium(double tol, int maxIter)
    {
      // A do-while loop, so at least one step always runs, even when the model is already
      // balanced. With maxIter set to 1, exactly one step runs.
      int i = 0;
      IFeResults results;
      do
      {
        results = Solve();
        i++;
      } while ((results.OutOfBalanceForce > tol || results.OutOfBalanceMoment > tol) && i < maxIter);

      return results;
    }


        private void CalculateTimeStep()
        {
            _integrator.CalcSafeDynamicTimeStep(_model.NodeDict, _model.ElemDict);
        }

        private void InitialPositionUpdate()
        {
            if (_runParallel)
            {
                Parallel.ForEach(_model.NodeDict, n => n.Value.ResetForces());
            }
            else //if not prallel just do it the old way
            {
                foreach (var item in _model.NodeDict)
                {
                    item.Value.ResetForces();
                }
            }
        }

        private void CalculateInternalForces()
        {
            if (_runParallel)
            {
                Parallel.ForEach(_model.ElemDict, element => element.Value.CalcInternalForce());
            }
            else
            {
                foreach (var element in _model.ElemDict)
                {
                    element.Value.CalcInternalForce();
                }

            }
        }


        private void PushElementForcesToNodes()
        {
            foreach (var element in _model.ElemDict)
            {
                element.Value.PushForceToNodes();
            }
        }

        private void AddExternalForces()
        {
            if (_runParallel)
            {
                // Each force goes to the single-force overload, which does the same node lookup as
                // the sequential loop below.
                Parallel.ForEach(_originalModel.Forces, a => AddExternalForces(a));
            }
            else
            {
                foreach (var item in _originalModel.Forces)
                {
                    // A force's IndexInModel is used as the NodeDict key, so every force must
                    // carry the key of a node in that dictionary.
                    int nodeIndex = item.IndexInModel;
                    _model.NodeDict[nodeIndex].AddExternalLoad(item);
                }

            }
        }



        private void SetIntegratedPositions()
        {
            foreach (var item in _model.NodeDict)
            {
                item.Value.IntegrateTimeStep(_integrator);
            }
        }

        private void FixTranslPositions(NodalSupport nodalSupport, RelaxNode node)
        {
            // Each fixed translation resets only its own coordinate and keeps the other two as
            // integrated. For example, with only Tz fixed, a node integrated to (1, 2, 3) from an
            // initial (0, 0, 0) ends at (1, 2, 0).
            if (nodalSupport.Tx)
                node.CurrentPosition = new EmuPoint(node.InitialPosition.X, node.CurrentPosition.Y, node.CurrentPosition.Z);
            if (nodalSupport.Ty)
                node.CurrentPosition = new EmuPoint(node.CurrentPosition.X, node.InitialPosition.Y, node.CurrentPosition.Z);
            if (nodalSupport.Tz)
                node.CurrentPosition = new EmuPoint(node.CurrentPosition.X, node.CurrentPosition.Y, node.InitialPosition.Z);

            // the dof is nullified...
            if (node.GetType() == typeof(RelaxNode6Dof))
            {
                // The exact-type test means rotations are zeroed only on nodes whose runtime type
                // is RelaxNode6Dof itself; subclasses do not match.
                RelaxNode6Dof node6dof = node as RelaxNode6Dof;
                if (nodalSupport.Rx)
                    node6dof.SetRotationX(0);
                if (nodalSupport.Ry)
                    node6dof.SetRotationY(0);
                if (nodalSupport.Rz)
                    node6dof.SetRotationZ(0);

            }


        }


            private void TreatRestrainedNodes()
            {
                // Each entry in Supports is treated as a NodalSupport whose IndexInModel is a key
                // in NodeDict.
                foreach (var item in _originalModel.Supports)
                {
                    var sup = item as NodalSupport;
                    int index = sup.IndexInModel;
                    var node = _model.NodeDict[index];

                    FixTranslPositions(sup, node);
                }
            }

        private void ProcessElementsAndNodes()
        {

            foreach (var node in _model.NodeDict)
            {
                // Nodes are post-processed before elements.
                node.Value.PostProcess();
            }

            foreach (var elem in _model.ElemDict)
            {
                elem.Value.PostProcess();
            }

        }

        private bool IsRestrainedNode(RelaxNode node)
        {

            // A linear scan of the supports, so each residual or energy sum costs nodes times
            // supports. Any support counts the node as restrained whatever its flags, so a pinned
            // node is also left out of the moment sum.
            foreach (var item in _originalModel.Supports)
            {

                NodalSupport sup = item as NodalSupport;
                if (node.Index == sup.IndexInModel)
                {
                    return true;
                }

            }

            return false;
        }
        /// <summary>
        /// Sums the moment residual magnitudes over free nodes. It is zero for nodes without
        /// rotations.
        /// </summary>
        private double SumOutOfBalanceMoment()
        {
            var sumRes = 0.0;

            foreach (var item in _model.NodeDict)
            {
                var node = item.Value;
                if (!IsRestrainedNode(node))
                {
                    RelaxNode6Dof relax = node as RelaxNode6Dof;
                    if (relax != null)
                    {
                        var rotDofs = relax.RotDof;
                        // Internal and external moments are added, so a balanced node has them
                        // cancel. The residual is the length of their sum.
                        EmuVector resMoment = rotDofs.InternalMoment + rotDofs.ExternalMoment;
                        sumRes += resMoment.Length;
                    }
                }
            }
            return sumRes;

        }
        private double SumOutOfBalanceForce()
        {
            var sumRes = 0.0;

            foreach (var item in _model.NodeDict)
            {
                var node = item.Value;
                if (!IsRestrainedNode(node))
                {
                    // The out-of-balance force is the vector sum of the internal and external
                    // forces, so a node in equilibrium adds zero. For example, internal (0, -5, 0)
                    // and external (0, 3, 0) add 2.
                    var resForce = node.InternalForce + node.ExternalForce;
                    {
                        sumRes += resForce.Length;
                    }
                }
            }
            return sumRes;
        }




       


        public void CalculateRotationalKineticEnergy(Damping damping)
        {
            // The previous total is saved before it is recomputed, so the two can be compared for
            // kinetic damping.
            var kineticRotationalEnergy = _kineticRotationalEnergy;
            _kineticRotationalEnergy = 0.0;

            foreach (var item in _model.NodeDict)
            {
                var node = item.Value;
                RelaxNode6Dof node6Dof = node as RelaxNode6Dof;
                if (node6Dof != null)
                {
                    if (!IsRestrainedNode(node))
                    {
                        var vel = node6Dof.RotDof.VelocityAngular.ToArray();
                        var m = node6Dof.MassFictTrans;
                        _kineticRotationalEnergy += (vel[0] * vel[0] * m) / 2;
                        _kineticRotationalEnergy += (vel[1] * vel[1] * m) / 2;
                        _kineticRotationalEnergy += (vel[2] * vel[2] * m) / 2;
                    }
                }

            }

            if (damping == Damping.kinetic)
            {
                // A total lower than before means the energy peak has passed. Every 6-DOF node
                // then has its angular velocity zeroed, whether it is restrained or not.
                if (kineticRotationalEnergy > _kineticRotationalEnergy)
                {
                    foreach (var item in _model.NodeDict)
                    {
                        RelaxNode6Dof node6Dof = item.Value as RelaxNode6Dof;
                        if (node6Dof != null)
                            node6Dof.RotDof.VelocityAngular = new EmuVector(0.0, 0.0, 0.0);
                    }
                }
            }
        }

        private void CalculateTranslationalKineticEnergy(Damping damping)
        {
            var kineticEnergy = _kineticTranslationalEnergy;
            _kineticTranslationalEnergy = 0.0;

            foreach (var item in _model.NodeDict)
            {
                var node = item.Value;
                if (!IsRestrainedNode(node))
                {
                    var vel = node.VelocityTranslational.ToArray();
                    var m = node.MassFictTrans;
                    _kineticTranslationalEnergy += (vel[0] * vel[0] * m) / 2;
                    _kineticTranslationalEnergy += (vel[1] * vel[1] * m) / 2;
                    _kineticTranslationalEnergy += (vel[2] * vel[2] * m) / 2;
                }
            }

            if (damping == Damping.kinetic)
            {
                // The same peak test applies to translation: when the total has dropped, every
                // node's velocity is zeroed, restrained nodes included. On the first call the
                // stored total is still 0.0.
                if (kineticEnergy > _kineticTranslationalEnergy)
                {
                    foreach (var item in _model.NodeDict)
                    {
                        item.Value.VelocityTranslational = new EmuVector(0.0, 0.0, 0.0);
                    }
                }
            }
        }


        public void UpdateTimeStep(double timeStep)
        {
            // Hands the step straight to the current integrator.
            _integrator.UpdateTimeStep(timeStep);
        }

        private void AddExternalForces(ForceVector force)
        {
            int nodeIndex = force.IndexInModel;
            _model.NodeDict[nodeIndex].AddExternalLoad(force);
        }




    }
}
