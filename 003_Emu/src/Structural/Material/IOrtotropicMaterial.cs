namespace Emu.Structural.Material
{
    /// <summary>
    /// A material with different properties along its axes; as an IMaterial it also serves the
    /// isotropic members.
    /// </summary>
    public interface IOrtotropicMaterial : IMaterial
    {
    }
}
