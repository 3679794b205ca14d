/*
 * Pairs a list of element group numbers with a list of force density values and outputs them as
 * one properties object for the force density solver. Pairing is by position, and when the value
 * list is shorter, its last value fills in for the remaining groups.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Emu.Grasshopper
{
    public class GH_ForceDensityProperties : GH_EmuComponent
    {
        public GH_ForceDensityProperties()
            : base("Force Density Properties", "FDM Prop",
            "Properties for FDM Solver. Apply force density values to elements by providing values per group. " +
            "The 'Group' input list is matched with the 'Force Density value' input list. " +
            "Which group an element belongs to is defined by the 'Group' input on the 'Bar' component. " +
            "NOTE: this component is very much under development, so use with caution. Co-author of the FDM solver is Alex Sample.",
            Properties.Resources.PluginName, Properties.Resources.CategorySolvers)
        { }

        protected override Bitmap Icon
        {
            get
            {
                return Emu.Grasshopper.Properties.Resources.GH_FdSolverProperties;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("3243A46F-D0C6-42A6-A3CA-4E481868CD29");
            }
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.tertiary;
            }
        }

        #region IO
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            List<int> ghparams = new List<int>();

            // Defaults to the single group 0 when nothing is connected.
            ghparams.Add(pManager.AddIntegerParameter("Group", "G", 
                "Element groups. Which group an element belongs to is defined by the 'Group' input on the 'Bar' component.", 
                GH_ParamAccess.list, 0)); //List of groups

            // Defaults to a single value of 1.0, so with both defaults group 0 gets force density
            // 1.0.
            ghparams.Add(pManager.AddNumberParameter("Force Density values. This list will be matched with the 'Group' input list.", "FDM", "Force Density", 
                GH_ParamAccess.list, 1.0)); // List of force density valies
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("FDM Properties", "FDM Prop", "FDM Prop");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a valid license the component leaves through LeaveComponent and sets no
            // output.
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }

            List<int> groupList = new List<int>();
            List<double> forceDensityValuesList = new List<double>();
            GHT_ForceDensityProperties prop = new GHT_ForceDensityProperties();

            // Get input data.
            DA.GetDataList(0, groupList);
            DA.GetDataList(1, forceDensityValuesList);

            // The loop walks the groups, not the values, so values beyond the group count are
            // ignored. Example: groups [0, 1, 2] with values [2.0, 5.0] give 0→2.0, 1→5.0 and
            // 2→5.0, because index 2 is clamped to the last value index, 1.
            for (int i = 0; i < groupList.Count; i++)
            {
                int inputsListIndex = i;

                if (i > forceDensityValuesList.Count - 1)
                    inputsListIndex = forceDensityValuesList.Count - 1;
                // A group listed twice keeps the value from its first position, since
                // AddGroupFdmPair skips keys already present.
                prop.AddGroupFdmPair(groupList[i], forceDensityValuesList[inputsListIndex]);
            }

            // Assign outputs to output data
            DA.SetData(0, prop);
        }
        #endregion
    }
}
