/*
 * Two integration choices; SymplecticEuler is first and so is the default value.
 */
namespace Emu.Structural.Relax.Integration
{
    public enum IntegrationTechnique
    {
        SymplecticEuler,
        RungeKutta,
    }
}
