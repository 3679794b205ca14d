using System;
using Grasshopper.Kernel;

namespace Emu.Grasshopper
{

	public class CircularSection : GH_EmuComponent
	{
		public CircularSection()
			: base("Circular Section", "CircularSection", "Create a Circular Hollow Section (CHS) based on a radius and a thickness.", Properties.Resources.PluginName, Properties.Resources.CategorySection)
		{
		}

		protected override System.Drawing.Bitmap Icon => Properties.Resources.GH_CircularSection;

		public override Guid ComponentGuid => new Guid("bc22bd7d-718e-49f9-985b-ca8f0b32d79d");

		public override GH_Exposure Exposure => GH_Exposure.primary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("Index", "Index", "Index of the cross section", GH_ParamAccess.item);
			pManager.AddNumberParameter("Outer radius [m]", "Rad", "Outer radius of circular section [m]", GH_ParamAccess.item, 0.1);
			pManager.AddNumberParameter("Thickness [m]", "Thick", "Thickness of the circular section [m]", GH_ParamAccess.item, 0.01);

			// All three inputs are optional, so an unconnected radius or thickness falls back to
			// its registered default. The index input has no default and stays an empty string
			// when nothing is connected.
			for (int i = 0; i < 3; i++)
				pManager[i].Optional = true;
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.Register_GenericParam("Section", "Sec", "Generated section");
			pManager.Register_GenericParam("Area", "A", "Area [m2]");
			pManager.Register_GenericParam("Second moment of area", "I", "Second moment of area");
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			if (!EmuAssemblyInfo.LicenseOk) {
				EmuAssemblyInfo.LeaveComponent(this);
				return;
			}

			string index = string.Empty;
			double oRad = -1;
			double thickness = -1;


			DA.GetData(0, ref index);
			DA.GetData(1, ref oRad);
			DA.GetData(2, ref thickness);


			// For example, a radius of 0.1 with a thickness of 0.15 becomes a thickness of 0.1, so
			// the inner radius (OuterRadius - Thickness) is zero.
			if (thickness > oRad)
			{
				AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, string.Format("The thickness cannot be larger than the outer radius. The thickness will be set to {0} m, which means a solid section is created. ", oRad));
				thickness = oRad;
			}

			var ghCircXSection = new GHT_CircularXSection(index, oRad, thickness);
			DA.SetData(0, ghCircXSection);
			DA.SetData(1, ghCircXSection.A);
			DA.SetData(2, ghCircXSection.I);

		}
	}
}
