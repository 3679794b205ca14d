/*
 * Grasshopper component that turns a list of lines, plus optional material, cross section and
 * group inputs, into a GHT_Cable and outputs it. SolveInstance picks the per-iteration wrapper,
 * fills it from the inputs and replaces its lines. When material or section is absent, a default
 * is made and a remark is added; otherwise the input is stored either as an object or as an
 * identifier text. The static cast helpers take any GHT_Element. RebuildGuard, also here, tells a
 * caller whether element, section, material, load or support counts differ from what it last
 * stored.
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
    /// Component that creates cable elements from lines.
    /// </summary>
    public class GH_Cable : GH_EmuComponent
    {
        /// <summary>
        /// One GHT_Cable instance per iteration is kept and reused across solutions, so each
        /// solve overwrites its material, section, group and lines rather than building a new
        /// wrapper.
        /// </summary>
        private GHT_Cable _cable;

        /// <inheritdoc />
        public GH_Cable()
            : base("Cable", "Cable",
                "Create a 6 DOF cable element. Cables are capable of transferring tension, but not compression. ", Resources.PluginName,
                     Resources.CategoryElement)
        {
            // This instance becomes the first iteration's wrapper through IterationGoo.
            _cable = new GHT_Cable();
        }

        /// <inheritdoc />
        protected override Bitmap Icon => Resources.GH_Cable;

        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("458764CF-8CB9-4C7C-989C-977825E7C057");

        /// <inheritdoc />
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <inheritdoc />
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "Line", "Line to create cables of.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Material", "Mat", "Material or index.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Cross section", "Sec", "Cross section or index.", GH_ParamAccess.item);
            // Group falls back to 0 when nothing is connected.
            pManager.AddIntegerParameter("Group", "Gro", "Group", GH_ParamAccess.item,0);
#pragma warning disable CS0618
            // Indices 1 to 3 refer to the parameters in the order registered above, so reordering
            // the registrations means updating these indices too.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
#pragma warning restore CS0618
        }

        /// <inheritdoc />
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Cable", "Cable", "Generated Cables.");
        }

        private void GetMaterial()
        {
        }


        /// <inheritdoc />
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the check fails, an error message is added and the solve returns before any
            // input is read, leaving the output empty.
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            // Iteration 0 gets the field's own instance and later iterations get their own kept
            // wrappers; the field is reassigned to the current one.
            _cable = IterationGoo(DA, _cable);

            List<Line> lines = new List<Line>();
            object objMat = null;
            object objSec = null;

            // Without lines, nothing is set on the wrapper or on the output for this iteration.
            if (!DA.GetDataList(0, lines)) return;
            if (!DA.GetData(1, ref objMat))
            {
                // With no material input, a default is made and stored as an object, and the id is
                // cleared so no index lookup is attempted.
                objMat = CreateDefaultMaterial(this, objMat);
                var mat = objMat as GHT_Material;
                _cable.Material = mat;
                _cable.MaterialId = null;
            }
            else
            {
                TryCastMaterial(_cable, objMat);
            }
            if (!DA.GetData(2, ref objSec))
            {
                // The default section comes from GH_Bar, not from this class's CreateDefaultXSec.
                objSec = GH_Bar.CreateDefaultXSec(objSec, this);
                GHT_XSection crossSection = objSec as GHT_XSection;
                _cable.CrossSection = crossSection;
                _cable.CrossSectionId = null;
            }
            else
            {
                TryCastSec(_cable, objSec);
            }


            // Replaces the previous lines instead of appending, so the wrapper holds exactly this
            // solve's lines.
            _cable.AddLines(lines);
            int group = 0;
            // The return value is ignored; group stays 0 if no value arrives.
            DA.GetData(3, ref group);
            _cable.Group = group;
            // The same wrapper object is output on every solve, so model building downstream sees
            // its cables updated rather than replaced.
            DA.SetData(0, _cable);
        }

        /// <summary>
        /// Converts section input to xsection if possible
        /// </summary>
        /// <param name="bar"></param>
        /// <param name="objSec"></param>
        /// <returns></returns>
        public static GHT_XSection TryCastSec(GHT_Element bar, object objSec)
        {
            // After this call, exactly one of CrossSection and CrossSectionId is set. A section
            // object is kept as is; any other input is kept as its ToString text, and null is
            // returned in that case.
            GHT_XSection crossSection = objSec as GHT_XSection;
            if (crossSection != null)
            {
                bar.CrossSection = crossSection;
                bar.CrossSectionId = null;
            }
            else
            {
                bar.CrossSectionId = objSec.ToString();
                bar.CrossSection = null;
            }

            return crossSection;
        }

        /// <summary>
        ///     Creates a default cross section when none is assigned in the component
        /// </summary>
        /// <param name="objSec"></param>
        /// <returns></returns>
        public object CreateDefaultXSec(object objSec)
        {
            // The incoming objSec value is overwritten, so the result is always the fixed circular
            // section plus the remark.
            objSec = new GHT_CircularXSection(-1, 0.05, 0.05);
            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                "No data in xsection input. default section: " + objSec + " will be assigned to this element.");
            return objSec;
        }

        /// <summary>
        /// Converts the materia input to material if possible
        /// </summary>
        /// <param name="bar"></param>
        /// <param name="objMat"></param>
        /// <returns></returns>
        public static GHT_Material TryCastMaterial(GHT_Element bar, object objMat)
        {
            // Same rule as TryCastSec: a material object sets Material and clears MaterialId,
            // while any other input sets MaterialId to its text, clears Material and returns null.
            GHT_Material material = objMat as GHT_Material;
            if (material != null)
            {
                bar.Material = material;
                bar.MaterialId = null;
            }
            else
            {
                bar.MaterialId = objMat.ToString();
                bar.Material = null;
            }

            return material;
        }

        /// <summary>
        ///     Creates/holds a default material if none of the variants are asigned in the component
        /// </summary>
        public static object CreateDefaultMaterial(GH_Component comp, object objMat)
        {
            // The objMat argument is ignored; each call makes a new isotropic material with fixed
            // values and adds the remark to the given component.
            objMat = new GHT_IsotropicMaterial(7850, 210E9, 0.3, 78E9);
            comp.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                "No data in material input. default material: " + objMat + " will be assigned to this element.");
            return objMat;
        }
    }



    /// <summary>
    /// Resusable class that stores local copies of 
    /// properties of the model to figure out if
    /// model changed. This is more coumtational efficeint
    /// that always recreating the emu mode,raherthan only when
    /// needed. 
    /// </summary>
    public class RebuildGuard
    {
        /// <summary>
        /// References to the lists from the last call that reported a change in each category. They
        /// are null until the first call, which therefore always reports a change.
        /// </summary>
        private List<GHT_Element> lastElements;
        private List<GHT_XSection> lastXsections;
        private List<GHT_Material> lastMat;
        private List<GHT_Load> lastLoads;
        private List<GHT_Support> lastSupports;

        /// <summary>
        /// All five checks run even after one finds a change, so every changed category's stored
        /// list is replaced in one call. Changes are judged by counts only: editing a material's
        /// values without changing how many materials there are gives false.
        /// </summary>
        public bool ModelChanged(List<GHT_Element> elements, List<GHT_XSection> xSec, List<GHT_Material> mats,
            List<GHT_Load> loads, List<GHT_Support> supps)
        {
            bool isChanged = false;
            if (ElementsChanged(elements, out int elemCount))
            {
                // The list reference is stored, not a copy, so the next comparison reads the
                // current contents of this list and of its elements.
                lastElements = elements;
                isChanged = true;
            }

            if (XSecChanged(xSec))
            {
                lastXsections = xSec;
                isChanged = true;
            }

            if (MaterialsChanged(mats))
            {
                lastMat = mats;
                isChanged = true;
            }

            if (LoadsChanged(loads))
            {
                lastLoads = loads;
                isChanged = true;
            }

            if (SupportsChanged(supps))
            {
                lastSupports = supps;
                isChanged = true;
            }

            return isChanged;
        }

        private bool ElementsChanged(List<GHT_Element> elements, out int elemCount)
        {
            if (lastElements == null)
            {
                // On the first call, elemCount is 0 rather than the real count.
                elemCount = 0;
                return true;
            }

            // Counts model elements, not wrappers. One cable wrapper holding 3 cables and one lath
            // wrapper holding 2 laths give 5; if the new list gives 6, this returns true.
            int newElements = 0;
            foreach (GHT_Element element in elements)
                newElements += element.CountElements();

            int oldElements = 0;
            foreach (GHT_Element element in this.lastElements)
                oldElements += element.CountElements();

            bool changed = newElements != oldElements;

            elemCount = newElements;
            return changed;
        }

        private bool XSecChanged(List<GHT_XSection> xSecs)
        {
            if (lastXsections == null) return true;

            // For example, 2 sections last time and 2 now gives false, even if the sections
            // themselves differ.
            return xSecs.Count != lastXsections.Count;
        }

        private bool MaterialsChanged(List<GHT_Material> mats)
        {
            if (lastMat == null) return true;

            return mats.Count != lastMat.Count;
        }

        private bool LoadsChanged(List<GHT_Load> loads)
        {
            if (lastLoads == null) return true;

            return loads.Count != lastLoads.Count;
        }

        private bool SupportsChanged(List<GHT_Support> supps)
        {
            if (lastSupports == null) return true;

            return supps.Count != lastSupports.Count;
        }

    }
}
