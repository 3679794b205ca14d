using System;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
    public class GH_AreaLoad : GH_EmuComponent
    {
        public GH_AreaLoad()
          : base("Area Load", "AreaLoad",
              "Define an area load by a force vector [N/m2] and a mesh. Note that the all vertices of the mesh have to coincide with nodes in the model. ",
            Properties.Resources.PluginName, Properties.Resources.CategoryLoad)
        {
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Grasshopper.Properties.Resources.GH_AreaLoad;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C8B72146-88B8-4349-894A-676398936FBF");

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "Mesh", "The mesh where the area load is applied.", GH_ParamAccess.item);
            pManager.AddVectorParameter("Force [N/m2]", "Force", "Vector of pointload [N/m2]" +
                                                   "All vertices of the mesh have to coincide with nodes in the model.", GH_ParamAccess.item, new Vector3d(0,0,-2000));
            pManager.AddIntegerParameter("Index", "Index", "Index of load", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Area Load", "Load",
                "Generated area load");
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a valid license the component stops here and sets no output.
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }

            Mesh mesh = null;
            Vector3d vector = Vector3d.Unset;
            int id= -1;

            if (!DA.GetData(0, ref mesh)) return;
            if (!DA.GetData(1, ref vector)) return;
            // The index is required to read the inputs, but it is not passed into the area load.
            if (!DA.GetData(2, ref id)) return;
            // The mesh vertices are not checked against the model nodes here, even though the
            // description requires them to match.
            GHT_AreaLoad areaLoad = new GHT_AreaLoad(mesh, vector);

            DA.SetData(0, areaLoad);
        }

    }
}
