using TimberMaterial = Emu.Structural.Material.TimberMaterial;
using IMaterial = Emu.Structural.Material.IMaterial;
using GenericElasticMaterial = Emu.Structural.Material.GenericElasticMaterial;
using Emu.Structural.Repositories;
using Emu.Structural.Factory;

namespace Emu.Structural.Factory { 
    /// <summary>
    /// Every material created here is added to the shared repository before it is returned.
    /// </summary>
    public class MaterialFactory
    {
        private MaterialRepository repository;

        public MaterialFactory(MaterialRepository repo)
        {
            this.repository = repo;
        }

        public TimberMaterial CreateTimberMaterial()
        {
            TimberMaterial material = new TimberMaterial();
            this.repository.Add(material);
            return material;
        }

        /// <summary>
        /// Create the gereric material based on 3D constitutives relationship.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dens"></param>
        /// <param name="eMod"></param>
        /// <param name="poisson"></param>
        /// <param name="shearMod"></param>
        /// <returns></returns>
        public GenericElasticMaterial CreateIsotropicMaterial(int index, double dens, double eMod, double poisson, double shearMod)
        {
            GenericElasticMaterial material = new GenericElasticMaterial(index, dens, eMod, poisson, shearMod);
            this.repository.Add(material);
            return material;

        }

        /// <summary>
        /// Adds an existing generic material to the repository.
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        public GenericElasticMaterial CreateIsotropicMaterial(GenericElasticMaterial material)
        {
            this.repository.Add(material);
            return material;
        }

        /// <summary>
        /// Create the gereric material based on 3D constitutives relationship.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dens"></param>
        /// <param name="eMod"></param>
        /// <param name="poisson"></param>
        /// <param name="shearMod"></param>
        /// <param name="textId"></param>
        /// <returns></returns>
        public GenericElasticMaterial CreateIsotropicMaterial(int index, double dens, double eMod, double poisson, double shearMod, string textId)
        {
            GenericElasticMaterial material = new GenericElasticMaterial(index, dens, eMod, poisson, shearMod, textId);
            this.repository.Add(material);
            return material;

        }

        private void CreateMaterialPropertyLibrary()
        {
            foreach (IMaterial item in this.repository)
            {


            }
        }

        /// <summary>
        /// This creates nothing new; it returns whatever default the repository already holds.
        /// </summary>
        public IMaterial CreateDefaultMaterial()
        {
            return repository.DefaultMaterial;
        }
    }
}
