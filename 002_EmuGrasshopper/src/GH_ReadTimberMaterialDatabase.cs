/*
 * Reads a timber material table from a CSV file and outputs one GHT_TimberMaterial per data row.
 * SolveInstance checks the license and reads the path, then loads every row through CSVReader. It
 * skips the first row, passes each remaining row to CreateTimberMaterial, and outputs the whole
 * list at once. The component is hidden from the toolbar through its Exposure.
 */
namespace Emu.Grasshopper
{
    using global::Grasshopper.Kernel;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;
    using Emu.Data;
    using Emu.Grasshopper.Properties;
    using System.Drawing;

    public class GH_ReadTimberMaterialDatabase : GH_EmuComponent
    {
        public GH_ReadTimberMaterialDatabase()
          : base("Timber database", "TimberDatabase",
              "Read timber database",
              Resources.PluginName, Resources.CategortyMaterial)
        {
        }


        protected override System.Drawing.Bitmap Icon => Resources.GH_MatrialDatabase;

        public override Guid ComponentGuid
        {
            get { return new Guid("501138c7-54d4-4bdd-b7e0-8d7175b0575d"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("path", "path", "path", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Material", "Material", "Generated material", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }


            string path = "";
            List<GHT_TimberMaterial> timberMaterials = new List<GHT_TimberMaterial>();

            #region Input
            if (!DA.GetData(0, ref path))
            {
                return;
            }
            #endregion
            #region Solve
            // Each entry is one row already split into cells; a file that holds only its first row
            // yields an empty output list.
            List<string[]> list = CSVReader.ReadCSVFile(path);
            // Starting at 1 skips the first row, so it is never parsed as a material.
            for (int i = 1; i < list.Count; i++)
            {
                timberMaterials.Add(CreateTimberMaterial(list[i]));
            }

            #endregion
            #region Output
            // Reached only after every row has parsed, so a single bad row means this list is
            // never set.
            DA.SetDataList(0, timberMaterials);
            #endregion

        }

        /// <summary>
        /// Maps cells by fixed position: cell 0 is the name, cells 1 to 10 are multiplied by 10^6,
        /// and cells 11 and 12 are taken as read. For example, a cell of "24" in column 1 gives Fmk
        /// = 2.4E+7. A shorter row, or a cell that double.Parse cannot read, throws out of
        /// SolveInstance before any output is set.
        /// </summary>
        private GHT_TimberMaterial CreateTimberMaterial(string[] stringArr)
        {
            // Each row needs at least 13 columns; numbers have a decimal point, whatever the culture.
            GHT_TimberMaterial createdMaterial = new GHT_TimberMaterial
            {
                Name = stringArr[0],
                Fmk = double.Parse(stringArr[1], CultureInfo.InvariantCulture) * Math.Pow(10, 6),
                Ft0k = double.Parse(stringArr[2], CultureInfo.InvariantCulture) * Math.Pow(10, 6),
                Ft90k = double.Parse(stringArr[3], CultureInfo.InvariantCulture) * Math.Pow(10, 6),
                Fc0k = double.Parse(stringArr[4], CultureInfo.InvariantCulture) * Math.Pow(10, 6),
                fc90k = double.Parse(stringArr[5], CultureInfo.InvariantCulture) * Math.Pow(10, 6),
                fvk = double.Parse(stringArr[6], CultureInfo.InvariantCulture) * Math.Pow(10, 6),
                E0_05 = double.Parse(stringArr[7], CultureInfo.InvariantCulture) * Math.Pow(10, 6),
                E0mean = double.Parse(stringArr[8], CultureInfo.InvariantCulture) * Math.Pow(10, 6),
                E90mean = double.Parse(stringArr[9], CultureInfo.InvariantCulture) * Math.Pow(10, 6),
                Gmean = double.Parse(stringArr[10], CultureInfo.InvariantCulture) * Math.Pow(10, 6),
                Rho_k = double.Parse(stringArr[11], CultureInfo.InvariantCulture),
                Rho_mean = double.Parse(stringArr[12], CultureInfo.InvariantCulture),
            };
            createdMaterial.ToString();
            return createdMaterial;
        }
    }
}
