/*
 * A Grasshopper component that runs dynamic relaxation on a model step by step, advancing the
 * analysis by a batch of iterations on each recompute, for example each timer tick. The model, a
 * RelaxSolver, the integration properties, the last applied time step and the latest residuals and
 * maximum displacement are kept as fields across recomputes. Reset builds a new solver and solves
 * once. Otherwise the solver is rebuilt only when the model reports a rebuild or no solver exists
 * yet, and a changed time step is pushed into it. The loop then solves while the model is updated
 * or a residual is above the threshold.
 */
using System;
using System.Windows.Forms;

using Grasshopper.Kernel;

using Emu.Structural.CrossSection;
using Emu.Structural.Solvers;

namespace Emu.Grasshopper
{
	public class GH_DrSolveLive : GH_EmuComponent
	{
		GHT_Model model;
		RelaxSolver _solver;
		GHT_IntegrationProperties _integrProp;
		double _savedTimestep;
		double maxDisp;
		/// <summary>
		/// Both residuals start at MaxValue, so the first recompute without reset always solves
		/// instead of treating the model as already in equilibrium.
		/// </summary>
		double outOfBalanceForce = double.MaxValue;
		double outOfBalanceMoment = double.MaxValue;

		public GH_DrSolveLive()
			: base("Dynamic Relaxation Solver", "DrSolver", "Solver using the Dynamic Relaxation method to find the equilibrium state of a model through time stepping. " + 
			       "Connect the timer to this component to animate the process.", Properties.Resources.PluginName, Properties.Resources.CategorySolvers)
		{
		}

		protected override System.Drawing.Bitmap Icon => Properties.Resources.GH_DrSolverLive;

		public override Guid ComponentGuid => new Guid("ec4a27c7-d333-4ef4-87d0-f66bac3e7d30");

		public override GH_Exposure Exposure => GH_Exposure.primary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddGenericParameter("Finite element Model", "Model", "The finite element model to operate on.", GH_ParamAccess.item);
			pManager.AddGenericParameter("Integration properties", "Prop", "Integration properties to control the relaxation process.", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Reset", "Res", "Reset the relaxation process.", GH_ParamAccess.item, false);
			pManager[1].Optional = true;
			pManager[2].Optional = true;
		}


		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddGenericParameter("Model", "Model", "Model with analysis results.", GH_ParamAccess.item);
			pManager.AddNumberParameter("Out of balance Force [N]", "ResF", "The residual out-of-balance Force for the current iteration. This should be close to 0 when the system has converged. [N]", GH_ParamAccess.item);
			pManager.AddNumberParameter("Out of balance Moment [Nm]", "ResM", "The residual out-of-balance Moment for the current iteration. This should be close to 0 when the system has converged. [Nm]", GH_ParamAccess.item);
			pManager.AddNumberParameter("Max displacement [m]", "Disp", "The maximum node displacment  currently present in the model. [m]", GH_ParamAccess.item);
		}


		/// <summary>
		/// Keeps the residuals and the maximum displacement in fields so that they outlast this
		/// recompute, feed the equilibrium test and are output again when no new solve happens.
		/// </summary>
		void SetInternalRelaxResults(GHT_AnalysisResults result)
		{
			outOfBalanceForce = result.Result.OutOfBalanceForce;
			outOfBalanceMoment = result.Result.OutOfBalanceMoment;
			maxDisp = result.Result.MaxNodeDisplacement();
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			if (!EmuAssemblyInfo.LicenseOk) {
				EmuAssemblyInfo.LeaveComponent(this);
				return;
			}
			
			GHT_AnalysisResults res = null;
			bool toReset = false;

			if (!DA.GetData(0, ref model)) { return; }
			// When no properties are connected, an instance from an earlier recompute is kept.
			// Defaults are created only when none exists yet.
			if (!DA.GetData(1, ref _integrProp) && _integrProp == null)
			{
				_integrProp = new GHT_IntegrationProperties();
				_integrProp.Mass = 0.922;
				_integrProp.TimeStep = 0.922;
				_integrProp.Damping = 0.95;
				_integrProp.IntegrationTechnique = Structural.Relax.Integration.IntegrationTechnique.SymplecticEuler;
				_integrProp.IterationsPerUpdate = 30;
				_integrProp.EquilibriumThreshold = 0.001;
			}


			DA.GetData(2, ref toReset);

			if (toReset)
			{

				// First solve instance
				_savedTimestep = _integrProp.TimeStep;
				_solver = new RelaxSolver(model.Model, _integrProp.ToEmuIntegration());
				res = model.Solve(_solver);
				SetInternalRelaxResults(res);
				// After a reset the residuals are forced back to MaxValue, so the next recomputes
				// keep iterating instead of reading the first solve as equilibrium. The
				// displacement from that solve is kept.
				outOfBalanceForce = double.MaxValue;
				outOfBalanceMoment = double.MaxValue;

			}
			else
			{

				// Check if the model must be rebuilt
				if (model.HasBeenRebuilt || _solver == null)
				{
					// A fresh solver is built when the model reports a rebuild or none exists yet.
					// Clearing the flag lets the following recomputes reuse this solver.
					_solver = new RelaxSolver(model.Model, _integrProp.ToEmuIntegration());
					model.HasBeenRebuilt = false;
				}

				// Update the solver if the timestep changed 
				if (_integrProp.TimeStep != _savedTimestep)
				{
					// Without a prior reset _savedTimestep is still 0, so the first recompute
					// pushes the current time step once.
					_solver.UpdateTimeStep(_integrProp.TimeStep);
					_savedTimestep = _integrProp.TimeStep;
				}

				// Solve for x iterations if the model has not been updated. In this case we only need to solve the relaxation if we are not in equilibrium
				for (int i = 0; i < _integrProp.IterationsPerUpdate; i++)
				{
					// HasBeenUpdated is cleared only after the loop, so an updated model is solved
					// on every pass, for example 30 times with the default settings.
					if (model.HasBeenUpdated)
					{
						res = model.Solve(_solver);
						SetInternalRelaxResults(res);

					}
					else if (outOfBalanceForce > _integrProp.EquilibriumThreshold || outOfBalanceMoment > _integrProp.EquilibriumThreshold)
					{
						res = model.Solve(_solver);
						SetInternalRelaxResults(res);
					}
					else
					{
						// In equilibrium the solver is not stepped; the current results are only
						// read. With IterationsPerUpdate of zero or less the loop does not run and
						// res stays null.
						res = model.GetCurrentResults(_solver);
					}
				}

			}
			// Clearing the flag means later recomputes solve only while a residual is above the
			// threshold, unless the model is updated again.
			model.HasBeenUpdated = false;
			DA.SetData(0, res);
			DA.SetData(1, outOfBalanceForce);
			DA.SetData(2, outOfBalanceMoment);
			DA.SetData(3, maxDisp);
		}
	}
}
