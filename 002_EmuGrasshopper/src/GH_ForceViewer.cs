/*
 * Grasshopper component that outputs, for every node in the model, the force and moment vectors
 * reported by the analysis results. Both lists are in node-index order, so entry i of each belongs
 * to node i. Rhino vectors are built from the results' X, Y and Z components.
 */
using Emu.Geometry.Structs;
using Emu.Grasshopper.Properties;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Emu.Grasshopper
{
    public class GH_ForceViewer : GH_EmuComponent
    {
        public GH_ForceViewer()
            : base("Node Forces", "NodeForce", "Extract the internal forces and moments of the nodes. During a relaxation process, this means the out of balace force. When the system has reached it's equilibrium configuration, all internal node forces should have reaced 0.",
                Resources.PluginName, Resources.CategoryAnalysis)
        { }

        protected override Bitmap Icon => Resources.GH_NodeForceViewer;

        public override Guid ComponentGuid => new Guid("db702c3a-eabd-4a87-809e-99b9a4f1ae09");

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Finite element Model", "Model", "The finite element model to operate on", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Forces", "Forces", "Forces", GH_ParamAccess.list);
            pManager.AddGenericParameter("Moments", "Moments", "Moments", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            GHT_AnalysisResults goo = null;
            if (!DA.GetData(0, ref goo)) return;
            var result = goo.Result;
            var forList = new List<Vector3d>();
            var momList = new List<Vector3d>();
            // Loops over every node in the model, so both output lists have NodeCount entries.
            for (int i = 0; i < goo.Model.Model.NodeCount; i++)
            {
                var force = result.ForceInNode(i);
                var moms = result.MomentInNode(i);
                forList.Add(new Vector3d(force.X, force.Y, force.Z));
                momList.Add(new Vector3d(moms.X, moms.Y, moms.Z));
            }
            DA.SetDataList(0, forList);
            DA.SetDataList(1, momList);
        }
    }
}
