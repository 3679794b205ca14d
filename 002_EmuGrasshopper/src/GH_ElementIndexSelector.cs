/*
 * Grasshopper component that returns the indices of Beam elements whose material index,
 * cross-section index or group is in the matching input list. The three filters are combined with
 * OR: an element matching any one of them is listed once. Input may be a model or analysis
 * results, resolved by GH_SectionViewer.TryGetModelAndResult. Elements that are not Beam are never
 * listed. With all three lists empty, no index matches, so the output is empty.
 */
using Emu.Grasshopper.Properties;
using Emu.Structural.Elements;
using Grasshopper;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Emu.Grasshopper
{
    public class GH_ElementIndexSelector : GH_EmuComponent
    {
        public GH_ElementIndexSelector()
            : base("Element Index Selector", "ElementIndexSelector", "Retrieve element indices  by filtering based on material, section and group.",
                Resources.PluginName, Resources.CategoryAnalysis)
        { }

        public override Guid ComponentGuid => new Guid("1aada349-36e2-45d6-8c91-eb75035a9a9a");

        protected override Bitmap Icon => Resources.GH_FilterElements;

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Finite element Model", "Model", "The finite element model to operate on", GH_ParamAccess.item);
           
            pManager.AddIntegerParameter("Material", "Mat", "Material indices which will be sought for", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Cross section", "Sect", "Cross section indices which will be sought for", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Group", "Group", "Group indices which will be sought for", GH_ParamAccess.list);


            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Indices", "Indices", "Generated indices", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!EmuAssemblyInfo.LicenseOk)
            {
                EmuAssemblyInfo.LeaveComponent(this);
                return;
            }
            object modelOrResult = null;
            GHT_Model model;
            GHT_AnalysisResults resultOutput;
            var mats = new List<int>();
            var sect = new List<int>();
            var grp = new List<int>();
            if (!DA.GetData(0, ref modelOrResult)) return;
            DA.GetDataList(1, mats);
            DA.GetDataList(2, sect);
            DA.GetDataList(3, grp);
            // Accepts either a GHT_Model or a GHT_AnalysisResults; any other object type reports
            // an error and produces no output.
            if(!GH_SectionViewer.TryGetModelAndResult(modelOrResult,out model, out resultOutput))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, Resources.ModelOrResultsError);
                return;
            }
            var list = new List<int>();
            for (int i = 0; i < model.Model.ElementCount; i++)
            {
                var element = model.Model.Elements[i] as Beam;
                // Elements that are not Beam have no material, section or group to test, and are
                // skipped.
                if (element == null) continue;
                // Each continue stops further tests, so an element with material 1 and section 2
                // is added only once when mats is {1} and sect is {2}.
                if(IndexIsInList(element.Material.Index, mats))
                {
                    list.Add(i);
                    continue;
                }
                if (IndexIsInList(element.CrossSection.Index, sect))
                {
                    list.Add(i);
                    continue;
                }
                if (IndexIsInList(element.Group, grp))
                {
                    list.Add(i);
                    continue;
                }
            }
            DA.SetDataList(0, list);
        }

        /// <summary>
        /// Linear scan of the list; an empty list never matches.
        /// </summary>
        private bool IndexIsInList(int index, List<int> desired)
        {
            foreach(var i in desired)
            {
                if (i == index) return true;
            }
            return false;
        }
    }
}
