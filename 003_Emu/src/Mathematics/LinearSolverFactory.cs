/*
 * Turns a LinearSolverType into a new solver object, building a fresh instance on each call.
 * CreateDefaultLinearSolver uses the MathNet type, and a value with no case throws
 * NotImplementedException with the message from Strings.
 */
using System;

namespace Emu.Mathematics
{
    public static class LinearSolverFactory
    {
        private static readonly LinearSolverType defaultSolverType = LinearSolverType.MathNetSolver;

        public static LinearSolver CreateDefaultLinearSolver()
        {
            return CreateLinearSolver(defaultSolverType);
        }

        public static LinearSolver CreateLinearSolver(LinearSolverType type)
        {
            switch (type)
            {
                case LinearSolverType.GaussianElimination:
                    // This solver prints the augmented matrix through Trace and throws
                    // InvalidOperationException when the system has no unique solution.
                    return new GaussianEliminationSolver();

                case LinearSolverType.EmuGaussSolver:
                    return new EmuGaussSolver();

                case LinearSolverType.MathNetSolver:
                    return new MathNetLinearSolver();

                default:
                    throw new System.NotImplementedException(Strings.EXCEPTION_LinearSolverNotImplemented);
            }
        }
    }
}
