/*
 * A hidden Grasshopper component that solves dynamic relaxation within a single recompute. All
 * three inputs are required, and the component returns without output if any one is missing. Each
 * recompute builds a new RelaxSolver from the model and the integration properties, calls Solve
 * once and then numIterations more times, and outputs the last result.
 */
using System;
using System.Windows.Forms;

using Grasshopper.Kernel;
using Emu.Structural.Solvers;

namespace Emu.Grasshopper
{
	public class GH_DrStatSolver : GH_EmuComponent
	{
		GHT_Model model;
		ISolver _solver;
		GHT_IntegrationProperties _integrProp;

		public GH_DrStatSolver()
			: base("Dynamic Relaxation Static", "DynamicRelaxationStatic", "Solver using the Dynamic Relaxation method to find the equilibrium state of a model through time stepping. " + 
			       "This component will solve the system in one go.", Properties.Resources.PluginName, Properties.Resources.CategorySolvers)
		{
		}

		protected override System.Drawing.Bitmap Icon => Properties.Resources.GH_DrSolverStatic;

		public override Guid ComponentGuid => new Guid("5781eae8-4949-4c59-aad3-e986b6c02310");

		public override GH_Exposure Exposure => GH_Exposure.hidden;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddGenericParameter("Finite element Model", "Model", "The finite element model to operate on", GH_ParamAccess.item);
			pManager.AddGenericParameter("Integration properties", "Prop", "Integration properties", GH_ParamAccess.item);
			pManager.AddIntegerParameter("NumIterations", "numIter", "Number of interations", GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddGenericParameter("Model", "Model", "Model with analysis results.", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			if (!EmuAssemblyInfo.LicenseOk) {
				EmuAssemblyInfo.LeaveComponent(this);
				return;
			}
			GHT_AnalysisResults res = null;
			int numIterations = -1;


			if (!DA.GetData(0, ref model)) { return; }
			if (!DA.GetData(1, ref _integrProp)) { return; }
			if (!DA.GetData(2, ref numIterations)) { return; }


			// The solver is not reused between recomputes; a new one is built on every call.
			_solver = new RelaxSolver(model.Model, _integrProp.ToEmuIntegration());
			// The result of this first Solve is discarded. With numIterations of zero or less the
			// loop does not run and res stays null, so null is output.
			model.Solve(_solver);

			for (int i = 0; i < numIterations; i++)
			{
				res = model.Solve(_solver);
			}

			DA.SetData(0, res);


		}
	}
}
