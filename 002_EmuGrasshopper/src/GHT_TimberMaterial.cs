/*
 * Holds characteristic timber strength, stiffness and density values and copies them onto a
 * TimberMaterial. ToEmuMaterial creates that material once through the model's factory and keeps
 * it. On every call it overwrites the material's fields from this object. Clear forgets the
 * material, so the next call creates a fresh one.
 */
namespace Emu.Grasshopper {
    using Emu.Structural.Material;

    public class GHT_TimberMaterial : GHT_Material {
        public string Name { get; set; }
        public double Fmk { get; set; }
        public double Ft0k { get; set; }
        public double Ft90k { get; set; }
        public double Fc0k { get; set; }
        public double fc90k { get; set; }
        public double fvk { get; set; }
        
        public double E0_05 { get; set; }
        
        public double E0mean { get; set; }
        
        public double E90mean { get; set; }
        
        public double Gmean { get; set; }
        
        public double Rho_k { get; set; }
        
        public double Rho_mean { get; set; }
        
        private TimberMaterial _innerMaterial;

        public GHT_TimberMaterial() {
        }

        public override IMaterial ToEmuMaterial(GHT_Model model) {
            if (_innerMaterial == null) {
                // The factory call takes no arguments; every value is set below, both on creation
                // and on reuse.
                _innerMaterial = model.Model.MaterialFactory.CreateTimberMaterial();
            }

            _innerMaterial.Index = this.Index;
            _innerMaterial.Name = Name;
            _innerMaterial.Fmk = this.Fmk;
            _innerMaterial.Ft0k = this.Ft0k;
            _innerMaterial.Ft90k = this.Ft90k;
            _innerMaterial.Fc0k = this.Fc0k;
            _innerMaterial.fc90k = this.fc90k;
            _innerMaterial.fvk = this.fvk;

            _innerMaterial.E0_05 = this.E0_05;
            _innerMaterial.E0mean = this.E0mean;
            _innerMaterial.E90mean = this.E90mean;
            _innerMaterial.Gmean = Gmean;
            _innerMaterial.Rho_k = this.Rho_k;
            _innerMaterial.Rho_mean = this.Rho_mean;

            return _innerMaterial;
        }

        public override void Clear() {
            _innerMaterial = null;
        }

        public override string ToString() {
            // Stress and modulus values are divided by M to print in MPa, e.g. an Fmk of 24000000
            // shows as 24; the two densities are printed unscaled.
            return $"Name: {Name} Index: {Index} fmk: {Fmk / M} MPa, ft0k: {Ft0k / M} MPa, ft90k: {Ft90k / M} MPa, fc0k: {Fc0k / M} MPa, fc90k: {fc90k / M} MPa, fvk: {fvk / M} MPa, E005: {E0_05 / M} MPa, E0mean: {E0mean / M} MPa, E90mean: {E90mean / M} MPa, Gmean: {Gmean / M} MPa, rohk: {Rho_k} rohmean: {Rho_mean}";
        }

        /// <summary>
        /// Conversion factor of 10^6, computed with Math.Pow on each access.
        /// </summary>
        public double M => System.Math.Pow(10, 6);
    }
}
