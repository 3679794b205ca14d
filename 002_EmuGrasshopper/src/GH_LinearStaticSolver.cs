using Grasshopper.Kernel;
using System;
using System.Drawing;

//Import Emu Modules
using Emu.Geometry;
using Emu.Geometry.Base;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Data;
using Emu.Structural.Solvers;

namespace Emu.Grasshopper
{
    /// <summary>
    /// Solver Component
    /// </summary>
    public class GH_LinearStaticSolver : GH_EmuComponent
    {        
        // The member associated with the result of the solver
        GHT_Model model;
        /// <summary>
        /// A fresh solver is built on every solve, so this field holds only the one from the last
        /// run.
        /// </summary>
        ISolver _solver;

        /// <summary>
        /// Constructor
        /// </summary>
        public GH_LinearStaticSolver()
            : base("Matrix Stiffness Solver", "MatrixStiffnessSolver", 
                  "Solves the static equilibrium state of a Model. The underlying algorithm is based on solving the system of linear system of equations Ka=f." ,
                  Properties.Resources.PluginName, Properties.Resources.CategorySolvers)
        { }

        #region Grasshopper Component Methods

        // Load this component's icon
        protected override Bitmap Icon
        {
            get
            {
                return Emu.Grasshopper.Properties.Resources.GH_MatrixStiffnessSolver;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("cde66dc6-dbfc-412c-a494-f120aa956e50"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        // IO
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Finite Element Model... could be any number of things
            pManager.AddGenericParameter("Finite element Model", "Model", "The finite element model to solve.", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
             pManager.Register_GenericParam("Model", "Model", "Model with results.");
             // Output 1 is a single number, the largest node displacement in metres.
             pManager.AddNumberParameter("Max displacement [m]", "Disp", "The maximum node displacment  currently present in the model. [m]", GH_ParamAccess.item);
        }
        #endregion

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // EMU License check
            if (!EmuAssemblyInfo.LicenseOk) { EmuAssemblyInfo.LeaveComponent(this); return; }      
      
            // Stays null until the solver runs, and is set only once the model input has been
            // read.
            GHT_AnalysisResults results = null;                        
            
            // Get input data  
            if (!DA.GetData(0, ref model)) { return; }
            
            // Built per solve from the current model alone; no other settings reach this solver.
            _solver = new MatrixStiffnessSolver(model.Model);

            // Solve and create the AnalysisResult Emu Type
            results = model.Solve(_solver);

            // Read from the results just produced, so it always matches the model sent to output
            // 0.
            double maxDisp = results.Result.MaxNodeDisplacement();

            // Assign outputs to output data  
            DA.SetData(0, results);
            DA.SetData(1, maxDisp);           
        }      
    }
}
