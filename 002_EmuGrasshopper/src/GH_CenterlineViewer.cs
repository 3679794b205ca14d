/*
 * Grasshopper component that turns analysis results into displaced node points and straight
 * element lines. SolveInstance stops early when the licence check fails or an input is missing. It
 * then places every node at its displaced position, scaled by the amplification factor. Next, it
 * joins each element's two end nodes by indexing into that point list. The node list must
 * therefore be complete before the element loop runs.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Emu.Grasshopper.Properties;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
    public class GH_CenterlineViewer : GH_EmuComponent
    {
        public GH_CenterlineViewer()
            : base("Centerline Viewer", "CLineView", "View the centerline geometry. Plug your relax output into this component to see the geometry for each iteration.",
                Resources.PluginName, Resources.CategoryAnalysis)
        { }

        protected override Bitmap Icon => Resources.GH_CenterLineViewer;

        public override Guid ComponentGuid => new Guid("9d15fb62-8a7b-4fe4-9814-5efb9ab43069");

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Finite element Model", "Model", "The finite element model to operate on", GH_ParamAccess.item);

            pManager.AddNumberParameter("Amplification", "Ampl", "Displacement amplification factor. 1 means the actual displacement.", GH_ParamAccess.item, 1.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Nodes", "Nodes", "Displaced nodes", GH_ParamAccess.list);
            pManager.AddGenericParameter("Lines", "Lines", "Displaced lines", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a valid licence the component hands control to LeaveComponent and produces
            // no output.
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            var amplification = 1.0;
            GHT_AnalysisResults goo = null;
            if (!DA.GetData(0, ref goo)) return;
            if (!DA.GetData(1, ref amplification)) return;
            var model = goo.Model;
            var result = goo.Result;
            var nodeList = new List<Point3d>();
            var lineList = new List<Line>();
            // Position i in nodeList is model node i, which the element loop relies on when it
            // indexes by end-node index.
            for (int i = 0; i < model.Model.NodeCount; i++)
            {
                var displaced = result.DisplacedNode(i, amplification);
                var rhPoint = new Point3d(displaced.X, displaced.Y, displaced.Z);
                nodeList.Add(rhPoint);
            }
            for (int i = 0; i < model.Model.ElementCount; i++)
            {
                int[] ind = null;
                try
                {
                    // Any failure looking up an element's end nodes is rethrown with the element
                    // index attached, so the component error names the element.
                    ind = result.LinearElementEndIndex(i);
                }
                catch (Exception ex)
                {
                    throw new Exception($"Element with index {i} could not be found in the model", ex);
                }
                // A null index array means the element contributes no line, so lineList can be
                // shorter than ElementCount.
                if (ind != null)
                {
                    var line = new Line(nodeList[ind[0]], nodeList[ind[1]]);
                    lineList.Add(line);
                }
            }
            DA.SetDataList(0, nodeList);
            DA.SetDataList(1, lineList);
        }
    }
}
