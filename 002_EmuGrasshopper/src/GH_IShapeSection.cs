/*
 * Builds an I-shaped cross section from an index text and six dimensions in metres, and outputs it
 * with its area, second moments about x and y, and torsion constant. All seven inputs are optional
 * and carry defaults, so a section is produced with nothing connected. The section object is
 * obtained per iteration through IterationGoo and overwritten with the current inputs. The derived
 * values are read back from it only after that overwrite.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Emu.Structural.CrossSection;

namespace Emu.Grasshopper
{
    public class GH_IShapeSection : GH_EmuComponent
    {
        /// <summary>
        /// One section object per iteration lives as long as the component. Each solve overwrites
        /// its fields and outputs the same instance again.
        /// </summary>
        GHT_IShapeSection _section;

        public GH_IShapeSection()
            : base("IShape Section", "IShapeSection", 
                  "Create an I Shape section by providing overall depth, overall width, top flange depth, web width, bottom flange width, and bottom flange depth", 
                  Properties.Resources.PluginName, Properties.Resources.CategorySection)
        {
            _section = new GHT_IShapeSection();
        }

        protected override Bitmap Icon
        {
            get
            {
                return Emu.Grasshopper.Properties.Resources.GH_ISection;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("D12DBE4F-6F11-47AF-AF00-1F789E09D623");
            }
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.primary;
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            List<int> optIndices = new List<int>();

            // The text "IShape" is what the section carries when this input is left unconnected.
            optIndices.Add(pManager.AddTextParameter("Index", "Index", "Index of the cross section", GH_ParamAccess.item, "IShape")); 
            // The registered defaults give a symmetric section: flanges 0.25 m wide and 0.038 m
            // thick top and bottom, with a web 0.3 m high and 0.025 m thick.
            optIndices.Add(pManager.AddNumberParameter("Top Flange Width [m]", "TW", "Top Flange Width [m]", GH_ParamAccess.item, 0.25));
            optIndices.Add(pManager.AddNumberParameter("Top Flange Thickness [m]", "TT", "Top Flange Thickness [m]", GH_ParamAccess.item, 0.038));
            optIndices.Add(pManager.AddNumberParameter("Bottom Flange Width [m]", "BW", "Bottom Flange Width [m]", GH_ParamAccess.item, 0.25));
            optIndices.Add(pManager.AddNumberParameter("Bottom Flange Thickness [m]", "BT", "Bottom Flange Thickness [m]", GH_ParamAccess.item, 0.038));
            optIndices.Add(pManager.AddNumberParameter("Web Height [m]", "WH", "Web Height [m]", GH_ParamAccess.item, 0.3));
            optIndices.Add(pManager.AddNumberParameter("Web Thickness [m]", "WT", "Web Thickness [m]", GH_ParamAccess.item, 0.025));

            // Make the parameters optional... for our own sanity
            foreach (int item in optIndices)
                pManager[item].Optional = true; 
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
            // The returned object replaces the field, so every later line in this solve works on
            // the section for the current iteration.
            _section = IterationGoo(DA, _section);

            string textIndex = String.Empty;
            double topWidth = 0.25;
            double topThickness = 0.038;
            double bottomWidth = 0.15;
            double bottomThickness = 0.038;
            double webHeight = 0.30;
            double webThickness = 0.025;

            // Any failed read ends the solve before the section is touched, leaving all five
            // outputs unset.
            if (!DA.GetData(0, ref textIndex)) { return; }
            if (!DA.GetData(1, ref topWidth)) { return; }
            if (!DA.GetData(2, ref topThickness)) { return; }
            if (!DA.GetData(3, ref bottomWidth)) { return; }
            if (!DA.GetData(4, ref bottomThickness)) { return; }
            if (!DA.GetData(5, ref webHeight)) { return; }
            if (!DA.GetData(6, ref webThickness)) { return; }

            // All dimensions are written before any derived value is read, because Area, Ix, Iy
            // and J compute from the current properties at the moment they are read.
            _section.TextIndex = textIndex;
            _section.TopWidth = topWidth;
            _section.TopThickness = topThickness;
            _section.BottomWidth = bottomWidth;
            _section.BottomThickness = bottomThickness;
            _section.WebHeight = webHeight;
            _section.WebThickness = webThickness;
            

            DA.SetData(0, _section);
            // Outputs 1 to 4 are plain numbers computed from the dimensions just written.
            DA.SetData(1, _section.Area);
            DA.SetData(2, _section.Ix);
            DA.SetData(3, _section.Iy);
            DA.SetData(4, _section.J);
        }
    }
}
