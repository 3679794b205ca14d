/*
 * Indexed material contract with a string TextIndex and four read-only double properties.
 */
using Emu.Geometry.Base;

namespace Emu.Structural.Material
{
    public interface IMaterial : IIndexable
    {
        string TextIndex { get; }
        double Rho { get; }
        double E { get; }
        double Nu { get; }
        double G { get; }
    }
}
