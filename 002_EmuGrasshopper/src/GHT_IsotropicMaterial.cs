/*
 * Wraps isotropic elastic properties (index, density, moduli and Poisson's ratio) for Grasshopper
 * and turns them into a structural material on demand. The first call to ToEmuMaterial creates the
 * inner GenericElasticMaterial through the model's material factory. Later calls copy the current
 * values onto that same instance. Clear drops the instance, so the next call creates a new one.
 */
namespace Emu.Grasshopper {
    using Emu.Structural.Material;

    public class GHT_IsotropicMaterial : GHT_Material {
        private GenericElasticMaterial _innerMaterial;

        public GHT_IsotropicMaterial() {
        }

        public GHT_IsotropicMaterial(GenericElasticMaterial material) {
            _innerMaterial = material;
            Index = material.Index;
            Rho = material.Rho;
            E = material.E;
            G = material.G;
            Nu = material.Nu;
        }

        /// <summary>
        /// Index -1 is used when no index is given.
        /// </summary>
        public GHT_IsotropicMaterial(double rho, double e, double nu, double g) : this(-1, rho, e, nu, g) {
        }

        public GHT_IsotropicMaterial(int index, double rho, double e, double nu, double g) {
            Index = index;
            Rho = rho;
            E = e;
            G = g;
            Nu = nu;
        }

        public override IMaterial ToEmuMaterial(GHT_Model model) {
            if (_innerMaterial == null) {
                _innerMaterial = model.Model.MaterialFactory.CreateIsotropicMaterial(Index, Rho, E, Nu, G, TextIndex);
            } else {
                // An existing inner material is updated in place, so anything already holding it
                // sees the new values.
                _innerMaterial.Index = Index;
                _innerMaterial.TextIndex = TextIndex;
                _innerMaterial.Rho = Rho;
                _innerMaterial.E = E;
                _innerMaterial.G = G;
                _innerMaterial.Nu = Nu;
            }

            return _innerMaterial;
        }

        public override void Clear() {
            _innerMaterial = null;
        }

        public override string ToString() {
            if (_innerMaterial != null) {
                return _innerMaterial.ToString();
            }

            return GenericElasticMaterial.Description(E, Rho);
        }
    }
}
