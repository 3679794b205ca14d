/*
 * A hidden sandbox component with one generic input and one generic output whose solve step does
 * nothing; its only behaviour is the custom canvas attributes it installs.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace Emu.Grasshopper
{
    public class GH_ComponentWithButton : GH_EmuComponent
    {
        public GH_ComponentWithButton()
            : base("Button Component", "BComp", "Buttom Component", "Emu", "Sandbox")
        { }

        #region IO
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Input", "Input", "Input", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("info","info", "info", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }


        /// <summary>
        /// Grasshopper uses the object in m_attributes for layout and drawing, so this swaps in
        /// Attributes_Custom for the default look.
        /// </summary>
        public override void CreateAttributes()
        {
            m_attributes = new Attributes_Custom(this);
        }
        #endregion

        protected override Bitmap Icon
        {
            get
            {
                return Emu.Grasshopper.Properties.Resources.emuicon;
            }
        }

        /// <summary>
        /// The fixed GUID identifies this component type in saved Grasshopper files; changing it
        /// stops existing definitions from finding this component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("7D326A8D-CC29-4BAB-8B54-F5AA0465E784");
            }
        }
    }
}
