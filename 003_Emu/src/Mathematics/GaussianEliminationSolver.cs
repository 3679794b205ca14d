using Emu.Mathematics.Matrix;
using System;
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
        /// Not used by Solve, which calls the static GaussianElimination.Solve directly.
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

            // The result is only read back from augmentedMatrix, so the solution is written into
            // it in place through the IFeMatrix indexer, whichever matrix type the builder made.
            // A system without a unique solution throws rather than returning a half-reduced column.
            if (!GaussianElimination.Solve(augmentedMatrix))
                throw new InvalidOperationException("The system of equations has no unique solution.");
            
            Trace.Write(System.Environment.NewLine);
            Trace.Write(System.Environment.NewLine);
            Trace.Write(System.Environment.NewLine);
            augmentedMatrix.Print();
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
