/*
 * Turns one position plus optional force and moment vectors into a GHT_PointLoad. A new load
 * object is made at the start of every solve. Force and moment are set on it only when their
 * inputs give a value, so an empty input leaves that vector at zero. The position becomes a
 * GHT_Node through AddRhinoPoint, and the model's later ToEmuLoad call hands point, force and
 * moment to ForceFactory.ApplyPointLoad.
 */
namespace Emu.Grasshopper
{
    using System;
    using System.Drawing;
    using Emu.Geometry.Structs;
    using Emu.Grasshopper.Properties;
    using global::Grasshopper.Kernel;
    using Rhino.Geometry;

    /// <summary>
    /// Grasshopper component for a point force.
    /// This component is designed to intergate a <see cref="GHT_PointLoad"/> in the Gh model.
    /// 
    /// Generates a point load without needing a line.
    /// </summary>
    public class GH_PointLoad : GH_EmuComponent
    {
        public GH_PointLoad()
            : base("Point Load", "PointLoad", "Define a point load with a force vector [N] and a anchor point. ", Resources.PluginName, Resources.CategoryLoad)
        {
        }

        protected override Bitmap Icon => Resources.GH_PointLoad;

        public override Guid ComponentGuid => new Guid("520ffd45-4482-4bfe-ad85-1b844f538793");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Required.
            pManager.AddPointParameter("Position", "Pos", "Positions of pointload", GH_ParamAccess.item);
            pManager.AddVectorParameter("Force", "Force", "Vector of point load [N]", GH_ParamAccess.item);
            pManager.AddVectorParameter("Moment", "Moment", "Vector of moment load [Nm]", GH_ParamAccess.item);

            // Optional.
            pManager.AddIntegerParameter("Index", "Index", "Index of load", GH_ParamAccess.item,0);
            // Indices follow registration order: 1 is Force and 2 is Moment; Position stays
            // required and Index has a default of 0.
            pManager[1].Optional = true; // Set the force to optional.
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("PointLoad", "Load", "Generated point loads");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GHT_PointLoad pLoad = new GHT_PointLoad();

            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            // Input parameters.
            Point3d value = Point3d.Unset;
            Vector3d forceVector = new Vector3d();
            Vector3d moment = new Vector3d();
            int index = -1;



            // Without a position the solve ends with no output.
            if (!DA.GetData(0, ref value))
            {
                return;
            }

            // For example, with only Force (0,0,-1000) given, Force becomes (0,0,-1000) N and
            // Moment stays (0,0,0).
            if (DA.GetData(1, ref forceVector))
            {
                pLoad.Force = forceVector;
            }
            if (DA.GetData(2, ref moment))
            {
                pLoad.Moment = moment;
            }
            if (!DA.GetData(3, ref index))
            {
                return;
            }


            // The node is attached last, after every input has been read successfully.
            pLoad.AddRhinoPoint(value);
            DA.SetData(0, pLoad);
        }
    }
}
