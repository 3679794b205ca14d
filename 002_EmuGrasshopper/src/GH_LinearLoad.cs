/*
 * Collects lines, a force per unit length and a local/global flag, and wraps them in a
 * GHT_LinearLoad for the model to apply. SolveInstance stops without output if the license check
 * fails or any of the four inputs cannot be read. Otherwise it builds a fresh GHT_LinearLoad,
 * fills in its lines, force and Local flag, and outputs it. The model later calls that load's
 * ToEmuLoad, which hands each line to ForceFactory.ApplyLinearLoad.
 */
namespace Emu.Grasshopper
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Emu.Grasshopper.Properties;
    using global::Grasshopper.Kernel;
    using Rhino.Geometry;
    using Emu.Structural.Elements;
    using Emu.Geometry.Structs;

    /// <summary>
    /// Grasshopper component for a linear force. This component is usefull for applying point loads on non end elements.
    /// </summary>
    public class GH_LinearLoad : GH_EmuComponent
    {
        /// <summary>
        /// Replaced by a new load on every successful solve, so nothing carries over from one solve
        /// to the next.
        /// </summary>
        private GHT_LinearLoad _linLoad;

        public GH_LinearLoad()
            : base("Linear Load", "LinearLoad", "Define a load per length unit [N/m]. Note that the line has to coincide with an existing linear element in the model. ", Resources.PluginName, Resources.CategoryLoad)
        {
        }

        protected override Bitmap Icon => Resources.GH_LineLoad;

        public override Guid ComponentGuid => new Guid("02930419-4953-4158-bbf7-1266144ac378");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Only the Local input is added to this list; Line stays required, while Force and
            // Index supply defaults instead.
            List<int> indexes = new List<int>(); // Optinal indexes.

            // Required
            pManager.AddLineParameter("Line", "Line", "Line to apply load on", GH_ParamAccess.list);
            // The default is 1200 N per metre along -Z.
            pManager.AddVectorParameter("Force", "Force", "Vector of pointload [N/m]", GH_ParamAccess.item, new Vector3d(0, 0, -1200.0));
            // Indexes
            pManager.AddIntegerParameter("Index", "Index", "Index of load", GH_ParamAccess.item, 0);
            indexes.Add(pManager.AddBooleanParameter("Local", "Local", "If set to true, loads will be applied local relative to the element's coordinate system. Otherwise global.",
                GH_ParamAccess.item, false));

            foreach (var item in indexes)    // Sets the desired indexes to optional.
            {
                pManager[item].Optional = true;
            }

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("PointLoad", "Load", "Generated point loads");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            // Input
            List<Line> lines = new List<Line>();
            Vector3d vector = new Vector3d();
            int index = -1;
            bool local = false;

            // An empty or missing line list ends the solve with nothing on the output.
            if (!DA.GetDataList(0, lines))
            {
                return;
            }
            if (!DA.GetData(1, ref vector))
            {
                return;
            }
            if (!DA.GetData(2, ref index))
            {
                return;
            }
            if(! DA.GetData(3, ref local))
            {
                return;
            }



            _linLoad = new GHT_LinearLoad();
            _linLoad.TempLines = lines;
            _linLoad.Force = vector;
            // Passed to ApplyLinearLoad as its last argument when the model converts this load.
            _linLoad.Local = local;

            DA.SetData(0, _linLoad);
        }
    }
}
