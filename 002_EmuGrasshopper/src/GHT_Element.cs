/*
 * Base type for the element values passed between components. It fixes the three steps each
 * element supports: building itself into a model, forgetting what it built, and counting it. It
 * also holds the material and cross section, given either as an object or as a text id. The
 * protected finders turn those into model objects in a set order: the object first, then a lookup
 * by id, then the model's default. A failed lookup by id throws.
 */
using Emu.Structural.Elements;
using Emu.Structural.Exceptions;
using Grasshopper.Kernel.Types;
using System;

namespace Emu.Grasshopper
{
    public abstract class GHT_Element : SimpleGooImplementation
    {
        public abstract void ToEmuElement(GHT_Model model);
        public abstract void Clear();
        public abstract int CountElements();

        /// <summary>
        /// The object and id pairs are kept mutually exclusive by the GH_Bar helpers: setting one
        /// nulls the other.
        /// </summary>
        public GHT_XSection CrossSection { get; set; }
        public string CrossSectionId { get; set; }
        public GHT_Material Material { get; set; }
        public string MaterialId { get; set; }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public int Group { get; set; }

        public override string ToString()
        {
            return "Element " + index.ToString();
        }

        #region protected functions
        /// <summary>
        /// An object wins over an id. An id is searched in the model's section repository, and with
        /// neither the model's cached default is used.
        /// </summary>
        protected Structural.CrossSection.XSection FindXSecInModel(GHT_Model model)
        {
            global::Emu.Structural.CrossSection.XSection xsec;
            if (CrossSection == null)
            {
                // Both an empty and a null id count as "not given" and fall back to the default.
                if (CrossSectionId == string.Empty || CrossSectionId == null)
                {
                    xsec = model.GetDefaultCrossSection().ToEmuXSection(model);
                }
                else
                {
                    xsec = model.Model.XSectons.GetSectionWithTextIndex(CrossSectionId);
                    if (xsec == null)
                    {
                        // An unknown id is an error rather than a silent fallback to the default.
                        throw new SectionNotFoundException(CrossSectionId);
                    }
                }
            }
            else
            {
                xsec = CrossSection.ToEmuXSection(model);
            }
            return xsec;
        }


        /// <summary>
        /// Same order as FindXSecInModel, applied to materials, with MaterialNotFoundException for
        /// an unknown id.
        /// </summary>
        protected Structural.Material.IMaterial FindMaterialInModel(GHT_Model model)
        {
            Structural.Material.IMaterial emuMat;
            if (Material == null)
            {
                if (MaterialId == string.Empty || MaterialId == null)
                {
                    emuMat = model.GetDefaultMaterial().ToEmuMaterial(model);

                }
                else
                {
                    emuMat = model.Model.Materials.GetMaterialWithTextIndex(MaterialId);
                    if (emuMat == null)
                    {
                        throw new MaterialNotFoundException(MaterialId);
                    }
                }
            }
            else
            {
                emuMat = Material.ToEmuMaterial(model);
            }
            return emuMat;
        }
        #endregion

        /// <summary>
        /// Shows the section and material as the object's text when present, otherwise as the id.
        /// For example, "Bar", section "CHS", material "Steel" and 3 give "Bar (S:CHS / M:Steel): #
        /// 3".
        /// </summary>
        public static string FormStringRepresentation(GHT_Element elem, string elemName, int numElem)
        {
            String material = null;
            String section = null;
            if (elem.CrossSection == null)
            {
                section = elem.CrossSectionId;
            }
            else
            {
                section = elem.CrossSection.ToString();
            }

            if (elem.Material == null)
            {
                material = elem.MaterialId;
            }
            else
            {
                material = elem.Material.ToString();
            }

            return string.Format(string.Format(elemName + " (S:{0} / M:{1})", section, material) + ": # {0}", numElem);
        }

        /// <summary>
        /// -1 until an index is assigned through Index.
        /// </summary>
        int index = -1;
    }
}
