/*
 * Outputs, for each processed element, internal force and moment vectors at a number of stations.
 * It also outputs the normal force magnitude and local coordinate planes. Each element's outputs
 * go on a tree branch named by its element index. Before reading forces and moments for an
 * element, it asks the results to recompute that element's forces at the requested station count,
 * so the reads match that count. The station count is raised to at least 2.
 */
using System;
using System.Drawing;
using Emu.Geometry.Structs;
using Emu.Grasshopper.Properties;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
    public class GH_ElementForceViewer : GH_EmuComponent
    {
        public GH_ElementForceViewer()
            : base("Element Force Viewer", "ElemForceView", "Ouput the internal forces and moments of elements",
                Resources.PluginName, Resources.CategoryAnalysis)
        { }

        protected override Bitmap Icon => Resources.GH_ElementForceViewer;

        public override Guid ComponentGuid => new Guid("71bba605-d6ec-4b16-b199-43dbd15c16ae");

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Finite element Model", "Model", "The finite element model to operate on", GH_ParamAccess.item);
            // With no element index given, every element in the model is processed.
            pManager.AddIntegerParameter("Element index","Elem", "Element index", GH_ParamAccess.item);
            // Defaults to 2 stations.
            pManager.AddIntegerParameter("Stations","Stat", "Number of stations per element.",GH_ParamAccess.item, 2);
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Force", "Force", "Forces [N]",GH_ParamAccess.tree);
            pManager.AddGenericParameter("Moments", "Mom", "Moments [Nm]", GH_ParamAccess.tree);
            pManager.AddGenericParameter("Normal", "Norm", "Normal force magnitude", GH_ParamAccess.tree);
            pManager.AddGenericParameter("Coordinate systems", "Coord", "The local coordinate systems for the element.", GH_ParamAccess.tree);
            (pManager[3] as IGH_PreviewObject).Hidden = true;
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
            var model = goo.Model;
            var stations = 2;
            if (!DA.GetData(2, ref stations)) return;
            // Values below 2 are raised: 0 or 1 becomes 2, while 5 stays 5.
            stations = Math.Max(2, stations);
            var index = -1;
            // GetData returns true only when an index is supplied; in that case the loop skips
            // every other element.
            var oneElement = DA.GetData(1, ref index);
            var forceTree = new DataTree<Vector3d>();
            var momTree = new DataTree<Vector3d>();
            var normalForceTree = new DataTree<double>();
            var csTree = new DataTree<Plane>();
            // An index outside 0..ElementCount-1 matches no element, leaving all four trees empty.
            for (int i = 0; i < model.Model.ElementCount; i++)
            {
                if (oneElement && i != index) continue;
                // The branch is the element index itself: a single requested element 7 yields one
                // branch {7} in each tree.
                var path = new GH_Path(i);
                // Must run before the station reads below, which return values at the same station
                // count.
                result.RecomputeElementForces(i, stations);
                var forces = result.ForceInElementNodes(i, stations);
                var moms = result.MomentsInElementNodes(i, stations);
                var normFor = result.NormalMagnitude(i);
                // Each station's force and moment become vectors on the element's branch, in
                // station order.
                for (int k = 0; k < forces.Length; k++)
                {
                    if(forces!=null) forceTree.Add(new Vector3d(forces[k].X, forces[k].Y, forces[k].Z), path);
                    if (moms != null) momTree.Add(new Vector3d(moms[k].X, moms[k].Y, moms[k].Z), path);
                }
                // A value of -1 from NormalMagnitude is treated as "no normal force", and nothing
                // is added to that branch.
                if(normFor!=-1) normalForceTree.Add(normFor, path);
                var cs = result.ElementCoordSystems(i);
                if (cs != null)
                {
                    // Only the first two coordinate systems are converted, giving two planes per
                    // element branch.
                    for (int j = 0; j < 2; j++)
                    {
                        var or = new Point3d(cs[j].Origin.X, cs[j].Origin.Y, cs[j].Origin.Z);
                        var x = new Vector3d(cs[j].XAxis.X, cs[j].XAxis.Y, cs[j].XAxis.Z);
                        var y = new Vector3d(cs[j].YAxis.X, cs[j].YAxis.Y, cs[j].YAxis.Z);
                        var pl = new Plane(or, x, y);
                        csTree.Add(pl, path);
                    }
                }
            }
            DA.SetDataTree(0, forceTree);
            DA.SetDataTree(1, momTree);
            DA.SetDataTree(2, normalForceTree);
            DA.SetDataTree(3, csTree);
        }
    }
}
