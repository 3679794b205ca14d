/*
 * Single-method solver contract whose Solve call returns results as IFeResults.
 */
using Emu.Structural.Data;

namespace Emu.Structural.Solvers
{
    public interface ISolver
    {
        IFeResults Solve();
    }
}
