/*
 * Grasshopper component that gathers elements, sections, materials, loads and restraints into one
 * GHT_Model, which it keeps between solves. On each solve it decides whether to rebuild: either
 * the Rebuild input is true, or the rebuild guard reports that the inputs changed. A rebuild
 * resets the model first. It then replaces the model's input lists, assembles the structural
 * model, and outputs the model with its weight. Without a rebuild, assembly updates the objects
 * already in the model.
 */
using Emu.Data;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
    public class GH_Model : GH_EmuComponent
    {
        private GHT_Model _model;
        /// <summary>
        /// Decides whether the inputs differ enough from the last solve to need a full rebuild.
        /// </summary>
        RebuildGuard _rebuildGuard;
        public GH_Model()
          : base("Model", "Model", "Defines a Structural model. Assemble all elements, loads, restraints, materials and cross sections using this component.",
                Properties.Resources.PluginName, Properties.Resources.CategoryElement)
        {
            // Takes the active Rhino document's absolute tolerance when there is a document,
            // otherwise the same 0.0001 that GHT_Model uses by default.
            double tolerance = -1;
            if (Rhino.RhinoDoc.ActiveDoc != null)
            {
                tolerance = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            }
            else
            {
                tolerance = 0.0001;
            }

            _model = new GHT_Model(tolerance);
            _rebuildGuard = new RebuildGuard();
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GH_Model;

        public override Guid ComponentGuid => new Guid("851e8af0-766e-46ce-a80a-1ebb810e12e4");
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Elements", "Elem", "Elements in the model.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Cross sections", "Sect", "Cross sections in the model.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Materials", "Mat", "Materials in the model.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Loads", "Load", "Loads in the model.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Restraints", "Restr", "Restraints in the model.", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Rebuild", "Rebuild", "Activating this will rebuild the whole FE model. Necessary if you add more elements.", GH_ParamAccess.item);
            
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Model", "Model", "Model of FE system", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weight [kg]", "Weight", "The total weight of the model [kg]", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (_isInvalid) { EmuAssemblyInfo.LeaveComponent(this); return; }

            var elements = new List<GHT_Element>();
            var xsections = new List<GHT_XSection>();
            var materials = new List<GHT_Material>();
            var loads = new List<GHT_Load>();
            var supports = new List<GHT_Support>();
            bool rebuild = false;

            // Elements are the only required input; without them nothing is output.
            if (!DA.GetDataList(0, elements)) { return; }

            DA.GetDataList(1, xsections);
            DA.GetDataList(2, materials);
            DA.GetDataList(3, loads);
            DA.GetDataList(4, supports);
            DA.GetData(5, ref rebuild);

            // A null element would break assembly, so the component warns and stops before
            // touching the model.
            if (DataUtilities.ListContainsNull(elements))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Element input contains Null objects.Make sure that all elements are non-null and valid.");
                return;
            }

            // A manual rebuild request skips the guard; otherwise the guard's change check
            // decides.
            if (!rebuild)
            {
                rebuild = _rebuildGuard.ModelChanged(elements, xsections, materials, loads, supports);
            }

            if (rebuild)
            {
                // Reset makes every wrapper forget its model objects, so AssembleEmuModel below
                // recreates them all.
                _model.Reset();
                _model.HasBeenRebuilt = true;
            }
            else
            {
                _model.HasBeenRebuilt = false;
            }

            // The lists are replaced on every solve, so removed inputs drop out of the next
            // assembly.
            _model.Elements = elements;
            _model.Loads = loads;
            _model.Supports = supports;
            _model.XSections = xsections;
            _model.Materials = materials;

            // Assembly runs on every solve, not only on rebuilds, so changed geometry or
            // properties reach the existing elements.
            _model.AssembleEmuModel();
            _model.HasBeenUpdated = true;

            // Weight is computed after assembly, so it matches the current inputs.
            double weight = _model.CalcModelWeight();

            DA.SetData(0, _model);
            DA.SetData(1, weight);
        }

        public override string ToString()
        {
            return _model.ToString();
        }
    }
}
