/*
 * Grasshopper component that builds one node support from a list of points and six lock flags. By
 * default the three translations are locked and the three rotations are free. Each solve reads
 * every input, stopping without output if any read fails, writes the flags onto the support, sets
 * its positions from the points and outputs it. The single set of flags on the support covers the
 * whole point list.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
    public class GH_Restraint : GH_EmuComponent
    {
        GHT_NodeSupport _nodeSupport;
        public GH_Restraint()
          : base("Restraint", "Restraint", "Restrain a node's degrees of freedom", Properties.Resources.PluginName, Properties.Resources.CategoryElement)
        {
            // The same support object per iteration is reused and overwritten on each solve.
            _nodeSupport = new GHT_NodeSupport();
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GH_Support;

        public override Guid ComponentGuid => new Guid("e98f7ab3-3301-4986-a13b-cec03efcc6b5");

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Point", "Pt", "Points to constain", GH_ParamAccess.list);
            // Defaults are true for translations and false for rotations, so an unconnected
            // component gives pinned points.
            pManager.AddBooleanParameter("Translational X", "Tx", "Lock translational of X", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Translational Y", "Ty", "Lock translational of Y", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Translational Z", "Tz", "Lock translational of Z", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Rotational X", "Rx", "Lock rotation around X", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Rotational Y", "Ry", "Lock rotation around Y", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Rotational Z", "Rz", "Lock rotation around Z", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Restraint", "Restr", "Generated restraint.");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk) { EmuAssemblyInfo.LeaveComponent(this); return; }
            _nodeSupport = IterationGoo(DA, _nodeSupport);

            var points = new List<Point3d>();

            var lockUx = false;
            var lockUy = false;
            var lockUz = false;
            var lockRx = false;
            var lockRy = false;
            var lockRz = false;

            // Each flag has a default, so these early returns only trigger when an input cannot be
            // read or converted.
            if (!DA.GetDataList(0, points)) { return; }
            if (!DA.GetData(1, ref lockUx)) { return; }
            if (!DA.GetData(2, ref lockUy)) { return; }
            if (!DA.GetData(3, ref lockUz)) { return; }
            if (!DA.GetData(4, ref lockRx)) { return; }
            if (!DA.GetData(5, ref lockRy)) { return; }
            if (!DA.GetData(6, ref lockRz)) { return; }
            
            // The flags are written before the positions, and all points share this one set of
            // flags.
            _nodeSupport.UX = lockUx;
            _nodeSupport.UY = lockUy;
            _nodeSupport.UZ = lockUz;
            _nodeSupport.RX = lockRx;
            _nodeSupport.RY = lockRy;
            _nodeSupport.RZ = lockRz;

            // Positions are replaced from the current point list on every solve.
            _nodeSupport.SetNodeSupportPositions(points);

            DA.SetData(0, _nodeSupport);
        }
    }
}
