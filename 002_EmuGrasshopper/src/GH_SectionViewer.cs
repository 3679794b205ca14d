/*
 * Grasshopper component that builds a mesh of the extruded cross section for each element. Each
 * mesh goes on a tree branch named by the element index. Input may be a plain model or analysis
 * results. With results, the builder receives the result data and the amplification factor. With a
 * plain model, it receives null for the result. TryGetModelAndResult resolves the input type here
 * and is also used by other components.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Grasshopper.Properties;
using Emu.Structural.Data;
using Emu.Structural.Support;
using Emu.Visualization;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Drawing;
using Plane = Rhino.Geometry.Plane;

namespace Emu.Grasshopper
{
    public class GH_SectionViewer : GH_EmuComponent
    {
        public GH_SectionViewer()
            : base("Section Viewer", "SectionView", "Visualize the extruded sections of the members in the model represented as meshes. The sections will correspond to what's been defined for each element.",
                Resources.PluginName, Resources.CategoryAnalysis)
        { }

        protected override Bitmap Icon => Resources.GH_SectionViewer;

        public override Guid ComponentGuid => new Guid("f71f83b8-8006-465c-b6e4-169d84d0d49a");

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Finite element Model", "Model", "The finite element model to operate on", GH_ParamAccess.item);
            pManager.AddNumberParameter("Amplification", "Ampl", "Displacement amplification factor. 1 means the actual displacement.", GH_ParamAccess.item, 1.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Mesh extrusions", "Mesh", "The extruded cross sections along the members as meshes.",GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            object modelObj = null;
            GHT_AnalysisResults resultOutput = null;
            GHT_Model model = null;
            double amplification = 1.0;
            if (!DA.GetData(0, ref modelObj)) return;
            // Missing amplification aborts the solve even though the input has a default of 1.0.
            if (!DA.GetData(1, ref amplification)) return;
            if (!TryGetModelAndResult(modelObj,out model,out resultOutput))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, Resources.ModelOrResultsError);
                return;
            }

            // resultOutput is null when a plain model was connected, so the null-conditional
            // passes a null result to the builder.
            var builder = new ElementMeshBuilder(resultOutput?.Result, model.Model, amplification);

            var resultTree = new DataTree<Mesh>();
            for (int i = 0; i < model.Model.ElementCount; i++)
            {
                var path = new GH_Path(i);
                // Elements for which the builder returns null get no mesh and no branch in the
                // output tree.
                var eMesh = builder.BuldMesh(i);
                if (eMesh != null)
                {
                    var mesh = RhinoUtils.BuildRhinoMeshFromEmuMesh(eMesh);
                    resultTree.Add(mesh, path);
                }
            }
            DA.SetDataTree(0, resultTree);
        }

        /// <summary>
        /// Returns true and sets both outputs for analysis results, sets only model for a plain
        /// model, and returns false with both outputs null for any other object.
        /// </summary>
        public static bool TryGetModelAndResult(object modelOrResult, out GHT_Model model, out GHT_AnalysisResults results)
        {
            model = null;
            results = null;
            // Results are checked first, and the model is then taken from the results.
            if (modelOrResult is GHT_AnalysisResults)
            {
                results = modelOrResult as GHT_AnalysisResults;
                model = results.Model;
                return true;
            }
            if (modelOrResult is GHT_Model)
            {
                model = modelOrResult as GHT_Model;
                return true;
            }

            return false;
        }
    }
}
