/*
 * Grasshopper component that builds a GHT_Lath from lines, optional material and cross section,
 * and a group number, and outputs it. Zero-length lines are dropped first, and the solve stops
 * with a warning if none remain. Defaults and casts for material and section are delegated to the
 * GH_Bar helpers, which store either an object or an identifier on the lath. The per-iteration
 * lath comes from IterationGoo, so the same objects are refilled and output on every solve.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Emu.Structural.Elements;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Emu.Grasshopper.Properties;


namespace Emu.Grasshopper
{
    /// <summary>
    /// Component that creates lath elements from lines.
    /// </summary>
    public class GH_Lath : GH_EmuComponent
    {
        /// <summary>
        /// One GHT_Lath is kept per iteration and reused, so its inner laths keep their identity
        /// between solves.
        /// </summary>
        private GHT_Lath _lath;

        /// <inheritdoc />
        public GH_Lath()
            : base("Lath", "Lath",
                "Defines a continous grid-shell lath element. " +
                "By using the group property, the lath can be programmed to transfer moments only to a selected subset of elements. " +
                "Lath elements willonly transfer moments to other lath elements within the same group property.", Resources.PluginName,
                     Resources.CategoryElement)
        {
            // This instance is handed to IterationGoo as the first iteration's object.
            _lath = new GHT_Lath();
        }

        /// <inheritdoc />
        protected override Bitmap Icon => Resources.GH_Lath;

        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("e9ff00d2-e3f4-458c-a27c-faf347d9aab5");

        /// <inheritdoc />
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <inheritdoc />
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            List<int> optIndexer = new List<int>();
            pManager.AddLineParameter("Lines", "Line", "Lines to create Lath elements of.", GH_ParamAccess.list);
            // Add*Parameter returns the new parameter's index, so the optional flags below follow
            // the registration order without hard-coded indices.
            optIndexer.Add(pManager.AddGenericParameter("Material", "Mat", "Material or index.", GH_ParamAccess.item));
            optIndexer.Add(pManager.AddGenericParameter("Cross section", "Sec", "Cross section or index.", GH_ParamAccess.item));
            optIndexer.Add(pManager.AddIntegerParameter("Group", "Gro", "Group.", GH_ParamAccess.item, 0));

            foreach (var i in optIndexer)
            {
#pragma warning disable CS0618
                pManager[i].Optional = true;
#pragma warning restore CS0618
            } 
        }

        /// <inheritdoc />
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Laths", "Lath", "Generated Laths.");
        }

        /// <inheritdoc />
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            _lath = IterationGoo(DA, _lath);

            List<Line> lines = new List<Line>();
            // The -1 remains only if reading the group input yields no value; the parameter itself
            // defaults to 0.
            int group = - 1;

            if (!DA.GetDataList(0, lines)) return;

            List<Line> cleanList = new List<Line>();
            foreach (Line l in lines)
            {
                // The comparison is exact: a line from a point to itself is dropped, while a very
                // short non-zero line is kept.
                if (l.Length != 0)
                {
                    cleanList.Add(l);
                }
            }

            lines = cleanList;

            // Returning here sets no output and leaves the lath with its previous lines.
            if (lines.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "The list of lines is either empty, consists of nulls only or 0 length elements.Component will terminate");
                return;
            }

            object objMat = null;
            object objSec = null;

            if (!DA.GetData(1, ref objMat))
            {
                objMat = GH_Bar.CreateDefaultMaterial(this, objMat);
                var mat = objMat as GHT_Material;
                _lath.Material = mat;
                _lath.MaterialId = null;
            }
            else
            {
                GH_Bar.TryCastMaterial(_lath, objMat);
            }

            if (!DA.GetData(2, ref objSec))
            {
                objSec = GH_Bar.CreateDefaultXSec(objSec, this);
                GHT_XSection crossSection = objSec as GHT_XSection;
                _lath.CrossSection = crossSection;
                _lath.CrossSectionId = null;
            }
            else
            {
                GH_Bar.TryCastSec(_lath, objSec);
            }

            DA.GetData(3, ref group);
            _lath.Group = group;

            // The old line list is emptied first, and AddLines then installs a copy of the
            // filtered lines.
            _lath.ClearTempLines();
            _lath.AddLines(lines);

            DA.SetData(0, _lath);
        }
    }
}
