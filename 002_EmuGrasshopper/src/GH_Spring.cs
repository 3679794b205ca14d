using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Collections;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
    public class GH_Spring : GH_EmuComponent
    {
        /// <summary>
        /// One spring object per iteration is reused across solves and receives the lines given to it.
        /// </summary>
        GHT_Spring _innerSpring;

        public GH_Spring()
          : base("Spring", "Spring",
            "Create a 6 DOF spring element. The spring can be used for geometrical form-finding, when structural quantaties (such as forces and moments) are not important. ",
            Properties.Resources.PluginName, Properties.Resources.CategoryElement)
        {
            _innerSpring = new GHT_Spring();
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Grasshopper.Properties.Resources.GH_Spring;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("154bba10-163f-4629-b67b-1f84f9431575");

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Line", "Line", "Lines to create Springs of.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Spring Stiffness", "Stiff", "Define the stiffness of spring.", GH_ParamAccess.item, 1);
            // The slack lengths are optional; when missing, each line's current length is used, so
            // the springs start at rest.
            pManager.AddNumberParameter("Slack Length", "Slack", "The slack length of the spring. During relaxation, the springs will try to reach this length. Can be used for pretension.", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Group", "Gro", "Group", GH_ParamAccess.item, 0);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Springs", "Spring", "Generated Springs.");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            _innerSpring = IterationGoo(DA, _innerSpring);

            var lineList = new List<Line>();
            var k = -1.0;
            var length = new List<double>();

            if (!DA.GetDataList(0, lineList))
                return;
            if (!DA.GetData(1, ref k))
                return;
            if (!DA.GetDataList(2, length))
            {
                length.Clear();
                foreach (Line line in lineList)
                {
                    length.Add(line.Length);
                }
            }

            if (lineList.Count == 0)
                return;
            // -1 is only the starting value, but an input of exactly -1 also stops the method
            // without output.
            if (k == -1)
                return;
            if (length.Count == 0)
                return;

            // The lines replace those the spring object held from earlier solves.
            _innerSpring.AddLines(lineList);
            int group = 0;
            _innerSpring.SpringConstant = k;
            _innerSpring.TargetLength = length;
            // The group input has a default of 0, and a failed read leaves it at 0.
            DA.GetData(3, ref group);
            _innerSpring.Group = group;

            DA.SetData(0, _innerSpring);
        }
    }
}
