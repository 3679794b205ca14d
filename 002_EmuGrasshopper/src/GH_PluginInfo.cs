/*
 * Grasshopper component with no inputs that outputs one text block about the plugin. SolveInstance
 * builds the text from EmuPlugin's description, a fixed description of the tool, the emutext
 * resource and three contact lines, with dashed separator lines between them.
 */
using System;
using System.Drawing;

using Emu.Grasshopper.Properties;

using Grasshopper.Kernel;

namespace Emu.Grasshopper {
    public class GH_PluginInfo : GH_EmuComponent {
        public GH_PluginInfo()
            : base("PluginInfo", "PluginInfo", "Gets information about the plugin ", Resources.PluginName,
                   Resources.CategoryMisc) {
        }

        protected override Bitmap Icon => Resources.GH_Model;
        public override Guid ComponentGuid => new Guid("e79cfc19-83c0-4fe6-a83f-05931e500f34");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) {
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) {
            // A generic parameter carries the single string built in SolveInstance.
            pManager.Register_GenericParam("info", "info", "info", GH_ParamAccess.item);
        }

        /// <summary>
        /// Returns the emutext string resource unchanged.
        /// </summary>
        public string EmuTextImage() {
            return Resources.emutext;
        }

        protected override void SolveInstance(IGH_DataAccess DA) {
            string description =
                "Emu is an interactive structural analysis and form-finding tool based on 6DOF dynamic relaxation. It is aimed to be used in early design stages but yet giving real structural feedback, both in terms of behaviour and data.";
            // Sections are appended in a fixed order, each framed by a dashed separator wrapped in
            // newlines.
            string output = string.Empty;
            output += "-----------\n";
            output += EmuPlugin.EmuDescription();
            output += "\n-----------\n";
            output += description;
            output += "\n-----------\n";
            output += EmuTextImage();
            output += "\n-----------\n";
            // The last three lines are contact details, each ending with a newline.
            output += "Developed by Jane Doe\n";
            output += "jane.doe@mail.example\n";
            output += "www.janedoe.example/emu\n";
            DA.SetData(0, output);
        }
    }
}
