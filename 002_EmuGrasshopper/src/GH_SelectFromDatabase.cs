/*
 * Registers a material database component that only warns: SolveInstance adds a warning message
 * and returns, so its Material output is never set.
 */
namespace Emu.Grasshopper
{
    using System;
    using Emu.Grasshopper.Properties;
    using global::Grasshopper.Kernel;





    /// <summary>
    /// Grasshopper component for selecting a material from a database.
    /// 
    /// This component is not available and only reports a warning.
    /// </summary>
    public class GH_SelectFromDatabase :GH_EmuComponent
    {
        public GH_SelectFromDatabase()
          : base("Material Database", "Mat DB",
              "Material Database.",
              Resources.PluginName, Resources.CategortyMaterial)
        {
        }


        protected override System.Drawing.Bitmap Icon => Resources.GH_MatrialDatabase;

        public override Guid ComponentGuid
        {
            get { return new Guid("624067ae-7040-43d3-9df3-09f40bc0f788"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Material index", "I", "Assign the selected material an index", GH_ParamAccess.item, 0);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Declared for item access, but since nothing is ever assigned to it, downstream
            // components receive no material.
            pManager.Register_GenericParam("Material", "M", "Generated material", GH_ParamAccess.item);
        }

        /// <summary>
        /// No license check, input read or output happens here; every solve just posts the same
        /// warning on the component.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "This component is not available in this version of Emu. Sorry for the inconvenience");
        }
    }
}
