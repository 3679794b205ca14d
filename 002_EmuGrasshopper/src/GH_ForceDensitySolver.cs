/*
 * Solves a model with the force density method. It reads a model and force density properties,
 * builds a ForceDensitySolver from the model's inner model and the group-to-force-density map, and
 * runs it through the model's Solve. It then outputs the results together with the largest node
 * displacement. If either input cannot be read, the component stops before solving and sets no
 * outputs.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

//Import Emu Modules
using Emu.Geometry;
using Emu.Geometry.Base;
using Emu.Structural.Data;
using Emu.Structural.Solvers;
using Emu.Structural.ForceDensity;

namespace Emu.Grasshopper
{
    /// <summary>
    /// Solver Component
    /// </summary>
    public class GH_ForceDensitySolver : GH_EmuComponent
    {        
        // the member associated with the result of the solver
        GHT_Model model;
        /// <summary>
        /// A new solver is built on every solve from the current inputs; the field only keeps the
        /// most recent one.
        /// </summary>
        ISolver _solver;

        public GH_ForceDensitySolver()
            : base("Force Density Solver", "FDM Solver", 
                  "Solves the static equilibrium state of a Model using the Force Density Method. " +
                  "NOTE: this component is very much under development, so use with caution. Co-author of the FDM solver is Alex Sample.",
                  Properties.Resources.PluginName, Properties.Resources.CategorySolvers)
        { }

        #region Grasshopper Component Methods

        // Icon load in
        protected override Bitmap Icon
        {
            get
            {
                return Emu.Grasshopper.Properties.Resources.GH_FdSolver;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("7EB25B77-5A06-465C-B451-0432533E0234"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.tertiary; }
        }

        // IO
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Finite Element Model... could be any number of things
            pManager.AddGenericParameter("Finite element Model", "Model", "The finite element model to solve.", GH_ParamAccess.item);
            // Read as GHT_ForceDensityProperties, the object produced by the Force Density
            // Properties component.
            pManager.AddGenericParameter("FDM Properties", "FDMProp", "Force Density properties to control the solver.", GH_ParamAccess.item);
        }        

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
             pManager.Register_GenericParam("Model", "Model", "Model with results.");
             pManager.AddNumberParameter("Max displacement [m]", "Disp", "The maximum node displacment  currently present in the model. [m]", GH_ParamAccess.item);
        }
        #endregion

        // main solve method
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // EMU License check
            if (!EmuAssemblyInfo.LicenseOk) { EmuAssemblyInfo.LeaveComponent(this); return; }

            GHT_AnalysisResults results = null;                                
            GHT_ForceDensityProperties prop = null;
            
            // Get input data.            
            if (!DA.GetData(0, ref model)) { return; }
            // Returning here still leaves model holding the value read from input 0, since it is a
            // field rather than a local.
            if (!DA.GetData(1, ref prop)) { return; }

            _solver = new ForceDensitySolver(model.Model, prop.GroupFdmMap);

            // Solve and create the AnalysisResult Emu Type
            results = model.Solve(_solver);

            // The maximum is taken over the results just computed, so output 1 matches the results
            // placed in output 0.
            double maxDisp = results.Result.MaxNodeDisplacement();

            // Assign outputs to output data  
            DA.SetData(0, results);
            DA.SetData(1, maxDisp);           
        }      
    }
}
