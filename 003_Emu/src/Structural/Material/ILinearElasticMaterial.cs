namespace Emu.Structural.Material
{
    /// <summary>
    /// An isotropic linear elastic material, described by the members of IMaterial.
    /// </summary>
    public interface ILinearElasticMaterial : IMaterial
    {
    }
}
