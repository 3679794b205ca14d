/*
 * Grasshopper component that takes an index text and four numbers (area, two second moments of
 * area and a torsion value) and writes them onto a GHT_GenericXSection, which it outputs as its
 * only result. It checks the license while registering inputs, not while solving, and it computes
 * nothing itself.
 */
using System;
using Grasshopper.Kernel;
using Emu.Grasshopper.Properties;
using System.Drawing;

namespace Emu.Grasshopper
{
    public class GH_GenericSection : GH_EmuComponent
    {
        /// <summary>
        /// Section object kept between solves. SolveInstance passes it through IterationGoo first
        /// and then overwrites its five values.
        /// </summary>
        private GHT_GenericXSection _section;

        public GH_GenericSection()
          : base("Generic Section", "GenericSection", "Create a generic cross section by providing numerical data.",
                Resources.PluginName, Resources.CategorySection)
        {
            _section = new GHT_GenericXSection();
        }
        protected override Bitmap Icon => Resources.GH_GenericSection;

        public override Guid ComponentGuid => new Guid("5a28d7ea-4720-4a1b-a141-ecf2d356de2c");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }

            pManager.AddTextParameter("Index", "Index", "Index of the cross section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area", "A", "Area of cross section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ixx", "Ixx", "Second moment of area around X", GH_ParamAccess.item);
            pManager.AddNumberParameter("Iyy", "Iyy", "Second moment of area around Y", GH_ParamAccess.item);
            pManager.AddNumberParameter("J", "J", "Moment of inertia in torsion", GH_ParamAccess.item);

            // Index, Area and Ixx are optional but have no defaults, while Iyy and J are required.
            // An optional input left empty still makes its GetData call below return false.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Section", "Section", "Generated section");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            _section = IterationGoo(DA, _section);
            string index = string.Empty;
            // The -1 starting values never reach the section. Each GetData that fails ends the
            // solve before any property is set, so an empty input leaves the output unset.
            double area = -1;
            double ix = -1;
            double iy = -1;
            double j = -1;
            if (!DA.GetData(0, ref index)) { return; }
            if (!DA.GetData(1, ref area)) { return; }
            if (!DA.GetData(2, ref ix)) { return; }
            if (!DA.GetData(3, ref iy)) { return; }
            if (!DA.GetData(4, ref j)) { return; }

            _section.TextIndex = index;
            _section.A = area;
            _section.Ix = ix;
            _section.Iy = iy;
            _section.J = j;

            DA.SetData(0, _section);
        }
    }
}
