/*
 * Grasshopper component that turns a list of lines into one bar value carrying a material, a cross
 * section and a group. For a missing material or section, it makes a fresh default and posts a
 * remark. A given value is stored as an object when it already is one, otherwise as a text id
 * resolved later in the model. The static helpers for this are shared with GH_Beam. Bars only
 * reach the model once the model component calls ToEmuElement on the output.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
    public class GH_Bar : GH_EmuComponent
    {
        GHT_Bar _bar;
        public GH_Bar()
          : base("Bar", "Bar", "Create a 6 DOF bar/truss element. No bending will occur in the elment, only axial force. In other words, the end nodes are only capable of transferring force, no moments.",
                Properties.Resources.PluginName, Properties.Resources.CategoryElement)
        {
            // One GHT_Bar per iteration is reused across solves so the bars it created earlier in
            // the model can be updated in place rather than recreated.
            _bar = new GHT_Bar();
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GH_Bar;

        public override Guid ComponentGuid => new Guid("e87dcf50-3f8d-462c-b3ac-51dfac4ab3e0");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "Lines", "Lines to create Bars elements of.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Material", "Mat", "Material index.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Cross section", "Sec", "Cross section index.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Group", "Gro", "Group", GH_ParamAccess.item, 0);

            // Only the lines are required; material, section and group may be left unconnected.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Bars", "Bars", "Generated bars");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk) { EmuAssemblyInfo.LeaveComponent(this); return; }
            _bar = IterationGoo(DA, _bar);

            var lines = new List<Line>();
            object objMat = null;
            object objSec = null;
            int group = 0;

            // Without lines the component stops before setting any output.
            if (!DA.GetDataList(0, lines)) { return; }

            if (!DA.GetData(1, ref objMat))
            {
                // A new default material object is made on every solve where the input is empty,
                // and the remark names it.
                objMat = CreateDefaultMaterial(this, objMat);
                var mat = objMat as GHT_Material;
                _bar.Material = mat;
                _bar.MaterialId = null;
            }
            else
            {
                TryCastMaterial(_bar, objMat);
            }

            if (!DA.GetData(2, ref objSec))
            {
                objSec = CreateDefaultXSec(objSec, this);
                var sec = objSec as GHT_XSection;
                _bar.CrossSection = sec;
                _bar.CrossSectionId = null;
            }
            else
            {
                TryCastSec(_bar, objSec);
            }


            // The return value is ignored, so group keeps 0 when nothing is read.
            DA.GetData(3, ref group);

            // Lines and group are set last, after material and section, so the output carries all
            // four together.
            _bar.AddLines(lines);
            _bar.Group = group;

            DA.SetData(0, _bar);
        }

        /// <summary>
        /// A value that is not a section becomes an id through ToString. For example, an integer 2
        /// becomes "2", which FindXSecInModel later looks up in the model.
        /// </summary>
        public static GHT_XSection TryCastSec(GHT_Element bar, object objSec)
        {
            var sec = objSec as GHT_XSection;
            if (sec != null)
            {
                bar.CrossSection = sec;
                bar.CrossSectionId = null;
            }
            else
            {
                bar.CrossSectionId = objSec.ToString();
                bar.CrossSection = null;
            }
            return sec;
        }

        /// <summary>
        /// The incoming objSec is ignored and replaced; the section is built new on each call.
        /// </summary>
        public static object CreateDefaultXSec(object objSec, GH_Component comp)
        {
            objSec = new GHT_CircularXSection(-1, 0.050, 0.050);
            comp.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No data in xsection input. default section: " + objSec.ToString() + " will be assigned to this element.");
            return objSec;
        }

        /// <summary>
        /// Same split as TryCastSec: a material object is stored as is, anything else becomes a
        /// text id, and the other field is nulled.
        /// </summary>
        public static GHT_Material TryCastMaterial(GHT_Element bar, object objMat)
        {
            var mat = objMat as GHT_Material;
            if (mat != null)
            {
                bar.Material = mat;
                bar.MaterialId = null;
            }
            else
            {
                bar.MaterialId = objMat.ToString();
                bar.Material = null;
            }
            return mat;
        }

        /// <summary>
        /// The incoming objMat is ignored and replaced with a newly built material, which the
        /// remark then describes.
        /// </summary>
        public static object CreateDefaultMaterial(GH_Component comp, object objMat)
        {
            objMat = new GHT_IsotropicMaterial(7850, 2.1E11, 0.30, 7.8E10);
            comp.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No data in material input. default material: " + objMat.ToString() + " will be assigned to this element.");
            return objMat;
        }
    }
}
