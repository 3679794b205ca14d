using System;
using System.Drawing;
using System.Linq;
using System.Reflection.Emit;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Emu.Grasshopper.Properties;
using Emu.Structural.Design;

namespace Emu.Grasshopper
{
    public class GH_TimberDesignParams : GH_EmuComponent
    {
        /// <summary>
        /// One parameters object per iteration is kept for the component's lifetime and changed on
        /// each solve, so every earlier output of that iteration refers to the same instance.
        /// </summary>
        private TimberDesignParameters _designParams;

        public GH_TimberDesignParams()
          : base("DesignParams", "DesignParams",
              "DesignParams",
            Properties.Resources.PluginName, Properties.Resources.CategoryElement)
        {
            _designParams = new TimberDesignParameters();
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Grasshopper.Properties.Resources.GH_CircularSection;

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("26352bd2-9774-4830-bb2a-d5ed2305660e");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Activate", "activate", "Activate properties", GH_ParamAccess.item);
            pManager.AddNumberParameter("Utilization ratio", "util", "Specify the sought utilization ratio", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("params", "params", "params");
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
            _designParams = IterationGoo(DA, _designParams);

            bool activate = false;
            double util = -1;
            if (!DA.GetData(0, ref activate)) return;
            // Neither input has a default, so if either is missing the output is left unset. The
            // ratio is not checked against any range.
            if (!DA.GetData(1, ref util)) return;

            _designParams.Activated = activate;
            _designParams.SoughtUtilizationRatio = util;

            DA.SetData(0, _designParams);
        }
    }
}
