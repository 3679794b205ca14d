/*
 * Grasshopper component that reads an index, a height and a width, sets them on a
 * GHT_SolidBoxSection, and outputs that section with its area, Ix, Iy and J. Each solve checks the
 * license first and then passes the kept section through IterationGoo before overwriting it. No
 * value is checked or clamped here.
 */
using System;
using Grasshopper.Kernel;
using Emu.Grasshopper.Properties;
using System.Drawing;

namespace Emu.Grasshopper
{
    public class GH_SolidBoxSection : GH_EmuComponent
    {
        private GHT_SolidBoxSection _section;

        public GH_SolidBoxSection()
          : base("Solid Box Section", "SolidBoxSection", "Create a solid box section by providing a height and width.",
                Resources.PluginName, Resources.CategorySection)
        {
            _section = new GHT_SolidBoxSection();
        }
        protected override Bitmap Icon => Resources.GH_SolidBoxSection;

        public override Guid ComponentGuid => new Guid("366fb007-6029-4205-b61b-692ffa0ce50f");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Index", "Index", "Index of the cross section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height [m]", "H", "Height of cross section [m]", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width [m]", "W", "Width of cross section [m]", GH_ParamAccess.item);

            // All three inputs are optional but have no defaults, so an empty one makes its
            // GetData call below return false and the solve ends with no outputs set.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Section", "Section", "Generated section");
            pManager.Register_GenericParam("Area", "A", "Area");
            pManager.Register_GenericParam("Second moment of area around x", "Ix", "Second moment of area around x");
            pManager.Register_GenericParam("Second moment of area around y", "Iy", "Second moment of area around y");
            pManager.Register_GenericParam("Moment of inertia torsion", "J", "moment of inertia torsion");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            _section = IterationGoo(DA, _section);

            string index = string.Empty;
            // The -1 starting values only mark unread inputs; a failed GetData returns before any
            // of them could be assigned to the section.
            double height = -1;
            double width = -1;
            if (!DA.GetData(0, ref index)) { return; }
            if (!DA.GetData(1, ref height)) { return; }
            if (!DA.GetData(2, ref width)) { return; }


            _section.TextIndex = index;
            _section.Height = height;
            _section.Width = width;

            DA.SetData(0, _section);
            // Slots 1 to 4 match the registered outputs Area, Ix, Iy and J, read back from the
            // section after height and width are set.
            DA.SetData(1, _section.Area);
            DA.SetData(2, _section.Ix);
            DA.SetData(3, _section.Iy);
            DA.SetData(4, _section.J);
        }
    }
}
