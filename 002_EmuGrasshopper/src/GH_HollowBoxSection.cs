/*
 * Grasshopper component that reads an index and three dimensions in metres, keeps the wall
 * thickness no larger than half the smaller side, and writes the values onto a
 * GHT_HollowBoxSection. It outputs that section together with its area, Ix, Iy and J. The license
 * check comes first in each solve, before any input is read. The section object then passes
 * through IterationGoo before its properties are overwritten.
 */
using System;
using Grasshopper.Kernel;
using Emu.Grasshopper.Properties;
using System.Drawing;

namespace Emu.Grasshopper
{
    /// <summary>
    /// Component that builds a hollow rectangular section from height, width and wall thickness.
    /// The same _section instance per iteration is reused and output on every solve.
    /// </summary>
    public class GH_HollowBoxSection : GH_EmuComponent
    {
        private GHT_HollowBoxSection _section;

        public GH_HollowBoxSection()
          : base("Hollow Box Section", "HollowBox", "Create a Hollow Box Section by providing height, width and thickness.", Resources.PluginName, Resources.CategorySection)
        {
            _section = new GHT_HollowBoxSection();
        }
        protected override Bitmap Icon => Resources.GH_HollowBoxSection;

        public override Guid ComponentGuid => new Guid("e24c945b-c142-4ba8-add9-be990c88bc82");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Every input has a default (index HollowBox, H 0.3, W 0.1, t 0.05), so with all four
            // left empty GetData still succeeds and a section is built from these values.
            pManager.AddTextParameter("Index", "Index", "Index of the cross section", GH_ParamAccess.item, "HollowBox");
            pManager.AddNumberParameter("Height [m]", "H", "Height of cross section [m]", GH_ParamAccess.item, 0.3);
            pManager.AddNumberParameter("Width [m]", "W", "Width of cross section [m]", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Thickness [m]", "t", "Thickness of [m]", GH_ParamAccess.item, 0.05);

            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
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
            double height = -1;
            double width = -1;
            double thickness = -1;
            if (!DA.GetData(0, ref index)) { return; }
            if (!DA.GetData(1, ref height)) { return; }
            if (!DA.GetData(2, ref width)) { return; }
            if (!DA.GetData(3, ref thickness)) { return; }

            // Thickness is clamped to half the smaller side, for example H 0.3, W 0.1, t 0.2 gives t
            // 0.05 and so a full section. Negative and zero values are not checked.
            double minSide = Math.Min(height, width) / 2;
            // The test is strict: a thickness equal to half the smaller side passes without a
            // warning, as with the defaults (W 0.1 gives 0.05, and t is 0.05).
            if (thickness > minSide)
            {
                // The warning reports the clamped value in metres, and the solve continues with
                // that value instead of stopping.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"The thickness cannot be larger than the width or the height. The thickness will be set to {minSide} m, which means a solid section is created. ");
                thickness = minSide;
            }

            _section.TextIndex = index;
            _section.Height = height;
            _section.Width = width;
            _section.Thickness = thickness;

            DA.SetData(0, _section);
            // Output slots 1 to 4 follow the registration order Area, Ix, Iy, J, and these values
            // are read from the section only after all four inputs have been set on it.
            DA.SetData(1, _section.Area);
            DA.SetData(2, _section.Ix);
            DA.SetData(3, _section.Iy);
            DA.SetData(4, _section.J);
        }
    }
}
