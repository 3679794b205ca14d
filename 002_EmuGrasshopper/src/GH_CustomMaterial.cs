/*
 * Builds an isotropic material from user inputs and outputs it as one goo. On each solve the
 * component first passes the license check. It then fetches the material object for the current
 * iteration through IterationGoo and reads the four inputs into it. Finally it derives Poisson's
 * ratio from the two moduli and sets the material as the only output.
 */
namespace Emu.Grasshopper
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Emu.Grasshopper.Properties;
    using global::Grasshopper.Kernel;
    using Emu.Structural;

    /// <summary>
    /// The grasshopper representation of a user defined material.
    /// </summary>
    public class GH_CustomMaterial : GH_EmuComponent
    {
        /// <summary>
        /// One instance per iteration for the component's lifetime, so every solve changes and
        /// outputs the same objects.
        /// </summary>
        private GHT_IsotropicMaterial _material = new GHT_IsotropicMaterial();

        public GH_CustomMaterial()
            : base("Custom Material", "CustomMaterial", "Create a custom isotropic homogenious material", Resources.PluginName, Resources.CategortyMaterial)
        {
        }

        protected override Bitmap Icon => Resources.GH_GenericMaterial;

        public override Guid ComponentGuid => new Guid("4855dbe7-5d3b-4c50-a51c-e98fb3d770a7");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Collects the index returned by each Add call so that one loop can mark them
            // optional; all four inputs are added to it.
            List<int> indexes = new List<int>();

            // Unlike the numeric inputs, Index has no default, so when it is empty the local below
            // stays string.Empty.
            indexes.Add(pManager.AddTextParameter("Index", "Index", "Index of the material. Could be a text string or a number.", GH_ParamAccess.item));

            // Data
            indexes.Add(pManager.AddNumberParameter("Density", "Dens", "Density of material [kg/m3]", GH_ParamAccess.item, 7850));
            indexes.Add(pManager.AddNumberParameter("Youngs modulus", "EMod", "Youngs modulus [Pa]", GH_ParamAccess.item, 2.1E+11));
            indexes.Add(pManager.AddNumberParameter("Shear Modulus", "G", "Shear modulus [Pa]", GH_ParamAccess.item, 7.8E+10));

            foreach (var item in indexes)    // Sets the desired indexes to optional.
            {
                pManager[item].Optional = true;
            }


        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Material", "Material", "Generated material");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            // The values below are written onto the instance returned here, which need not be the
            // one from the field initializer.
            this._material = IterationGoo(DA, this._material);
            // Input parameters.
            string index = string.Empty;
            double density = -1;
            double youngsModulus = -1;
            double G = -1;


            DA.GetData(0, ref index);
            DA.GetData(1, ref density);
            DA.GetData(2, ref youngsModulus);
            DA.GetData(3, ref G);


            this._material.TextIndex = index;
            this._material.Rho = density;
            this._material.E = youngsModulus;
            // Nu is not an input; it is computed from the Young's modulus and shear modulus read
            // above, so changing either modulus also changes Nu.
            this._material.Nu = StructualUtilities.CalculatePoissonsRatio(youngsModulus, G);
            this._material.G = G;
            DA.SetData(0, this._material);
        }
    }
}
