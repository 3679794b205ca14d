/*
 * A Grasshopper component that gathers six optional inputs into a GHT_IntegrationProperties object
 * for the relaxation solvers. The properties object is a field created in the constructor. Each
 * solve passes it through IterationGoo, keeps whatever instance comes back, overwrites all six
 * settings from the inputs and outputs it. GH_DrSolveLive reads these settings to build its
 * integrator, to size each batch of iterations and to test for equilibrium.
 */
using System;
using System.Windows.Forms;

using Grasshopper.Kernel;

using Emu.Structural.Relax.Integration;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
	public class GH_DynamicRelaxationProperties : GH_EmuComponent
	{
		/// <summary>
		/// A single properties instance per iteration is reused on every solve and output again each time.
		/// </summary>
		GHT_IntegrationProperties _prop;

		public GH_DynamicRelaxationProperties()
			: base("Dynamic Relaxation Properties", "DrProp", "Properties to manually set the options for the Dynamic Relaxation solver.", Properties.Resources.PluginName, Properties.Resources.CategorySolvers)
		{
			_prop = new GHT_IntegrationProperties();
		}

		protected override System.Drawing.Bitmap Icon => Properties.Resources.GH_IntegrationParams;

		public override Guid ComponentGuid => new Guid("a25ff5bb-67a9-4e9c-973b-b12a3f02efb1");

		public override GH_Exposure Exposure => GH_Exposure.primary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			// The index returned by each Add call is collected, so all six inputs can be marked
			// optional without hard-coded positions.
			var idx = new List<int>();

			idx.Add(pManager.AddNumberParameter("Mass", "Mass", "Override the fictional mass of the nodes.", GH_ParamAccess.item, 0.922));
			idx.Add(pManager.AddNumberParameter("Delta time", "Time", "The time step. Be careful: a too large time step may explode the model.", GH_ParamAccess.item, 0.922));
			idx.Add(pManager.AddNumberParameter("Damping", "Damp", "The damping of a", GH_ParamAccess.item, 0.95));
			idx.Add(pManager.AddIntegerParameter("Integration Method", "Meth", "Integration Method", GH_ParamAccess.item, 0));
			idx.Add(pManager.AddIntegerParameter("Iterations Per Step", "Iter", "The solver will iterate this many times before updating the Grasshopper component.", GH_ParamAccess.item, 30));
			idx.Add(pManager.AddNumberParameter("Equilibrium Threshold", "Eq", "The force/moment tolerance of the solver. If the out-of-balance force/moment is under this limit, then the system will be considered to be in equilibrium.", GH_ParamAccess.item, 0.001));

			foreach (var i in idx)
				pManager[i].Optional = true;
		}


		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{

			pManager.Register_GenericParam("Integration Properties", "Prop", "The integration properties defined for this model.");
		}
		protected override void SolveInstance(IGH_DataAccess DA)
		{
			if (!EmuAssemblyInfo.LicenseOk) {
				EmuAssemblyInfo.LeaveComponent(this);
				return;
			}
			// The instance returned here replaces the field before the inputs are written, so the
			// values set below land on that returned object.
			_prop = IterationGoo(DA, _prop);
				
			double mass = -1;
			double dt = -1;
			double damping = -1;

			int met = -1;
			int iter = -1;
			double threshold = -1;

			DA.GetData(0, ref mass);
			DA.GetData(1, ref dt);
			DA.GetData(2, ref damping);
			DA.GetData(3, ref met);
			DA.GetData(4, ref iter);
			DA.GetData(5, ref threshold);


			_prop.Mass = mass;
			// The time step ends up in the inner object's TimeStepTrans, which GH_DrSolveLive
			// compares between recomputes to decide whether to push a new step into its solver.
			_prop.TimeStep = dt;
			_prop.Damping = damping;
			// This is the number of Solve calls GH_DrSolveLive makes per recompute, for example 30
			// with the default input.
			_prop.IterationsPerUpdate = iter;
			// The integer input is cast directly to IntegrationTechnique, so the number selects
			// the enum member by its underlying value.
			_prop.IntegrationTechnique = (IntegrationTechnique)met;
			// GH_DrSolveLive treats the model as in equilibrium once both residuals are at or
			// below this value, for example 0.001 with the default input.
			_prop.EquilibriumThreshold = threshold;

			DA.SetData(0, _prop);
		}
	}
}
