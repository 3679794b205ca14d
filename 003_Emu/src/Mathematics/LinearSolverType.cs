/*
 * Three solver choices; GaussianElimination is the default value when none is set.
 */
namespace Emu.Mathematics
{
    public enum LinearSolverType
    {
        GaussianElimination,
        EmuGaussSolver,
        MathNetSolver
    }
}
