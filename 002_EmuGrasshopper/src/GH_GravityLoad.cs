using System;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Collections;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
    public class GH_GravityLoad : GH_EmuComponent
    {
        public GH_GravityLoad()
          : base("Gravity Load", "GravityLoad",
              "Apply gravity load on a structure.  The dead load of an element is calculated using information such as material density,  the cross section applied and the geomety.",
              Properties.Resources.PluginName, Properties.Resources.CategoryLoad)
        {
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Grasshopper.Properties.Resources.GH_GravityLoad;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("CD30988A-FB39-4D9A-9AD4-41283AE967A3");

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddVectorParameter("Force [N/m2]", "Force", "Amplification vector. Default is (0,0,-1), which represents the structure's deadload in the -Z directio.",
                GH_ParamAccess.item, new Vector3d(0, 0, -1));
            pManager.AddIntegerParameter("Index", "Index", "Index of load", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Gravity Load", "Load",
                "Generated gravity load");
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a valid license the component stops here and sets no output.
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }

            // The input has a default of (0,0,-1), so dir stays unset only if reading the input
            // fails, and then the method returns early.
            Vector3d dir = Vector3d.Unset;
            var id = -1;

            // collect data
            if (!DA.GetData(0, ref dir)) return;
            if (!DA.GetData(1, ref id)) return;

            // The input vector is passed on as given; it is not normalized or checked for zero
            // length.
            GHT_GravityLoad gL = new GHT_GravityLoad(id, dir);

            DA.SetData(0, gL);
        }
    }
}
