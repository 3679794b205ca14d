/*
 * Grasshopper component that draws force diagrams along chosen elements. For each element,
 * ElementDiagramHandler produces polylines and sampled values for the selected result type. These
 * are output as curves and numbers, plus a straight loft surface through the curves. The handler's
 * ComputeExtremes runs once over the whole selection before any GenerateDiagram call, so every
 * diagram is built with the same extremes. Each element's outputs share tree branch k, its
 * position in the index list.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Grasshopper.Properties;
using Emu.Structural.Data;
using static Emu.Structural.Enums;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Drawing;

namespace Emu.Grasshopper
{
    public class GH_DiagramViewer : GH_EmuComponent
    {
        public GH_DiagramViewer()
            : base("Diagram Viewer", "DiagramViewer", "Show force diagrams on elements.",
                Resources.PluginName, Resources.CategoryAnalysis)
        { }

        protected override Bitmap Icon => Resources.GH_DiagramViewer;

        public override System.Guid ComponentGuid => new System.Guid("922f1c7d-550f-4384-aaa7-92be9deb2f27");

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Finite element Model", "Model", "The finite element model to operate on", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Element indices","ElemInd", "Element indices. All by default", GH_ParamAccess.list);
            // The integer is cast straight to ElementResultType in SolveInstance, so the named
            // values added below must use the enum's integer values.
            pManager.AddIntegerParameter("Result Type","TResult", "Type of result that should be displayed. MXX = 0, MYY = 1, Torsion = 2, Mtot = 3. Right click on input too choose option.", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Scale","Scale", "Scale the normalized values", GH_ParamAccess.item,1.0);
            pManager.AddIntegerParameter("NumDataPoints", "NumVal", "Number of values", GH_ParamAccess.item, 2);
            pManager.AddNumberParameter("Amplification", "Ampl", "Displacement amplification factor. 1 means the actual displacement.", GH_ParamAccess.item, 1.0);
            pManager.AddIntervalParameter("Range", "Rang", "Range of values", GH_ParamAccess.item);

            // Indices and range may be left empty: no indices means every element, no range leaves
            // the interval Unset.
            pManager[1].Optional = true;
            pManager[6].Optional = true;


            PopulateResultTypeInput(pManager[2] as Param_Integer);

        }

        /// <summary>
        /// Adds one named value per ElementResultType member, mapping the member's name to its
        /// integer value, so the right-click menu lists exactly the enum's members.
        /// </summary>
        public static void PopulateResultTypeInput(Param_Integer param)
        {
            foreach (var item in GrasshopperUtilities.GetValues<ElementResultType>())
            {
                param.AddNamedValue(item.ToString(), (int)item);
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("diagram", "diagram", "diagram", GH_ParamAccess.tree);
            pManager.AddGenericParameter("values", "values", "values", GH_ParamAccess.tree);
            pManager.AddGenericParameter("loft", "loft", "loft", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            GHT_AnalysisResults result = null;
            var indices = new List<int>();
            var resultType = -1;
            var scale = -1.0;
            var numValues = -1;
            var amplification = 1.0;
            // Stays Interval.Unset when no range is connected; it is still converted and passed to
            // the handler.
            var interval = Interval.Unset;
            if (!DA.GetData(0, ref result)) return;
            DA.GetDataList(1, indices);
            DA.GetData(2, ref resultType);
            DA.GetData(3, ref scale);
            DA.GetData(4, ref numValues);
            // Only a missing model or amplification aborts the solve; the other inputs keep their
            // defaults or the values initialised above.
            if (!DA.GetData(5, ref amplification)) return;
            DA.GetData(6, ref interval);
            var model = result.Model;
            // An empty index list is replaced by every element index 0..ElementCount-1.
            if (indices.Count == 0)
            {
                for (int i = 0; i < model.Model.ElementCount; i++)
                {
                    indices.Add(i);
                }
            }

            var type = (ElementResultType)resultType;
            var outList = new GH_Structure<GH_Curve>();
            var values = new DataTree<double>();
            var extensionSurfaces = new DataTree<Brep>();
            var builder = new ElementDiagramHandler(result.Result, amplification, numValues, interval.ToEmuDomain());
            // Extremes are gathered over all selected indices before the loop, so each diagram
            // sees the same extremes regardless of its position.
            builder.ComputeExtremes(type, indices);

            for (int k = 0; k < indices.Count; k++)
            {
                // The branch is the position in the index list, not the element index: indices {5,
                // 9} give branches {0} and {1}.
                var path = new GH_Path(k);
                var index = indices[k];
                EmuPolyline[] polylines = null;
                double[] vals;
                polylines = builder.GenerateDiagram(type, index, scale, out vals);
                var outCrvs = new List<Curve>();
                foreach (var pl in polylines)
                {
                    // Each polyline is converted twice, once for the curve output and once as a
                    // loft section.
                    var polyline = pl.ToRhinoPolyline();
                    outList.Append(new GH_Curve(polyline.ToNurbsCurve()), path);
                    outCrvs.Add(polyline.ToNurbsCurve());
                }
                foreach (var val in vals)
                {
                    values.Add(val, path);
                }
                // Straight, open loft through all of the element's diagram curves; the Unset
                // points mean no start or end point is added.
                var breps = Brep.CreateFromLoft(outCrvs, Point3d.Unset, Point3d.Unset, LoftType.Straight, false);
                if (breps.Length > 0)
                {
                    extensionSurfaces.Add(breps[0], path);
                }
                else {
                    // A failed loft only adds an error message; the loop continues, so the other
                    // branches are still filled.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The component failed to create diagram surfaces.");
                }
            }
            DA.SetDataTree(0, outList);
            DA.SetDataTree(1, values);
            DA.SetDataTree(2, extensionSurfaces);
        }

        private double GetMaxValue()
        {
            return -1;
        }
    }
}
