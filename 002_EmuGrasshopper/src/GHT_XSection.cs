/*
 * Abstract base for Grasshopper cross-section wrappers: each carries a text id, converts itself to
 * an engine XSection against a model, can drop its cached engine section and prints its
 * description.
 */
using Grasshopper.Kernel.Types;
using Emu.Structural.CrossSection;
using Emu.Structural.Solvers;
using Grasshopper.Kernel.Data;

namespace Emu.Grasshopper
{
	public abstract class GHT_XSection : SimpleGooImplementation
	{
		public string TextIndex { get; set; }

		public abstract XSection ToEmuXSection(GHT_Model model);

		public abstract void Clear();

		public override string ToString()
		{
			return XSecDescription;
		}

		public abstract string XSecDescription { get; }
	}
}
