using Emu.Mathematics.Matrix;

namespace Emu.Mathematics
{
    /// <summary>
    /// The linear solver class to be inherited by any linear solver implementation.
    /// </summary>
    public abstract class LinearSolver
    {
        /// <summary>
        /// K is the coefficient matrix and a is the right-hand side; the result is the solution
        /// vector.
        /// </summary>
        public abstract IFeMatrix Solve(IFeMatrix K, IFeMatrix a);
    }
}
