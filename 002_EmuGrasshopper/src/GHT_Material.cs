/*
 * Base for the Grasshopper material wrappers: shared index, text index, density and elastic
 * values, plus conversion to a model material and clearing of any cached one.
 */
namespace Emu.Grasshopper {
    using Emu.Structural.Material;

    public abstract class GHT_Material : SimpleGooImplementation {
        public int Index { get; set; }
        public string TextIndex { get; set; }
        public double Rho { get; set; }
        public double E { get; set; }

        public double Nu { get; set; }

        public double G { get; set; }

        public abstract IMaterial ToEmuMaterial(GHT_Model model);
        public abstract void Clear();
    }
}
