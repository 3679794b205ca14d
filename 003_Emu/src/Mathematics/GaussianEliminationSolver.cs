using Emu.Mathematics.Matrix;
using System.Diagnostics;


namespace Emu.Mathematics
{
    /// <summary>
    /// An implementation of LinearSolver using Gaussian Elimination algorithm for solving systems
    /// of linear simultaneous equations.
    /// </summary>
    public class GaussianEliminationSolver : LinearSolver
    {
        /// <summary>
        /// Not used by Solve, which calls LinearEquationSolver directly.
        /// </summary>
        private readonly GaussianElimination solver;

        /// <summary>
        /// Initializes a new instance of the GaussianEliminationSolver class.
        /// </summary>
        public GaussianEliminationSolver()
        {
            this.solver = new GaussianElimination();
        }

        /// <summary>
        /// Solves for the solution vector.
        /// </summary>
        /// <param name="K">
        /// The coefficient matrix.
        /// </param>
        /// <param name="a">
        /// The right hand side vector.
        /// </param>
        /// <returns>
        /// Returns the solution vector.
        /// </returns>
        public override IFeMatrix Solve(IFeMatrix K, IFeMatrix a)
        {
            // Builds the augmented matrix [K | a]; K and a must have equal row counts.
            IFeMatrix augmentedMatrix = MatrixUtilities.CreateNestedMatrix(new[,] { { K, a } });

            Trace.Write(System.Environment.NewLine);
            Trace.Write(System.Environment.NewLine);
            Trace.Write(System.Environment.NewLine);
            augmentedMatrix.Print();

            // The cast gives null for any non-CoreMatrix result, and then nummat.InnerMatrix
            // throws.
            CoreMatrix nummat = augmentedMatrix as CoreMatrix;
            // The result is only read back from augmentedMatrix, so the solution must be written
            // into the same storage that augmentedMatrix uses.
            LinearEquationSolver.Solve(nummat.InnerMatrix.TwoDData);
            
            Trace.Write(System.Environment.NewLine);
            Trace.Write(System.Environment.NewLine);
            Trace.Write(System.Environment.NewLine);
            nummat.Print();
            Trace.Write(System.Environment.NewLine);
            Trace.Write(System.Environment.NewLine);
            Trace.Write(System.Environment.NewLine);

            // get column of result array
            var f =  augmentedMatrix.GetColumn(augmentedMatrix.ColumnCount - 1);
            f.Print();
            return f;
        }
    }
}
