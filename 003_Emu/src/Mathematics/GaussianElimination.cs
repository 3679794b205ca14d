using Emu.Mathematics.Matrix;
using System;

namespace Emu.Mathematics
{
    /// <summary>
    /// Solves an n×(n+1) augmented matrix in place. On success, the last column holds the solution
    /// and the left block becomes the identity. It returns false when a zero pivot makes the system
    /// unsolvable.
    /// </summary>
    public class GaussianElimination
    {
        public static bool Solve(NumericalMatrix mat)
        {
            int n = mat.RowCount;//Matrix in Row Echlon Form
            if (mat == null || mat.ColumnCount != n + 1)//Checks to see if matrix size is greater than 1 by 2 and that it is m+1 by m, where m is any integer.
            {
                throw new System.ArgumentException("Incorrect Matrix Size for Gauss Solver.");
            }
            if (n < 1)//Validates if there is at least one equation and corresponding variable.
            {
                throw new System.ArgumentException("Not a legal size.");
            }

            // Before column i is eliminated, a row whose diagonal is exactly zero (also one made
            // zero by the elimination of earlier columns) is swapped with the first lower row that
            // is nonzero in that column. There is no partial pivoting by size.
            for (int i = 0; i + 1 < n; ++i)//This gaussian elimination step is to have a non zero lead pivot starting in top left corner of matrix.
            {
                if (mat[i, i] == 0)
                {
                    int k = i + 1;
                    while (k < n)
                    {
                        if (mat[k, i] != 0) break;
                        ++k;
                    }
                    // The whole row, including the right-hand side, is swapped so the equations
                    // stay intact.
                    if (k < n && mat[k, i] != 0)
                    {
                        double[] v = new double[n + 1];
                        for (int j = 0; j < n + 1; ++j)//This is making the specific index into a memory location, which can't be changed.
                        {
                            v[j] = mat[k, j];
                            mat[k, j] = mat[i, j];
                            mat[i, j] = v[j];
                        }
                    }
                    else return false;//If there is no most left non zero lead pivot in row echelon form, the system is incorrect.
                }

                // Elimination with no division: row j becomes row_j*a - row_i*b. For [2,1|3],[4,3|7],
                // row 1 becomes [0,2|2]. Values can grow with n because the rows are scaled rather
                // than normalized.
                for (int j = i + 1; j < n; ++j)
                {
                    double a = mat[i, i];
                    double b = mat[j, i];
                    for (int k = 0; k < n + 1; ++k)
                    {
                        mat[j, k] = mat[j, k] * a - mat[i, k] * b; //This will normalize a non zero lead pivot to be equal to one or it will terminate the loop indicating the system is improperly given.
                    }
                }
            }

            // Back-substitution. Each row is divided by its pivot, then its value is removed from
            // the right-hand sides of the rows above. Continuing the example: row 1 becomes
            // [0,1|1], row 0 becomes [2,0|2] and then [1,0|1], so x = (1,1).
            for (int i = n - 1; i >= 0; --i)//Backsubstitution method where the most right column containing the solution vector is being determined.
            {
                double s = mat[i, i];
                // A zero pivot here, including one created during elimination, means the system
                // has no unique solution.
                if (s == 0) return false;//Illegal system of linear equations would be given.
                for (int j = 0; j < n + 1; ++j)
                {
                    mat[i, j] /= s;//To normalize Lead pivots in row echlon form to 1
                }
                for (int j = 0; j < i; ++j)//Non-zero elements above the lead pivots in column i are row reduced to 0.
                {
                    mat[j, n] -= (mat[j, i] * mat[i, n]);
                    mat[j, i] = 0d;
                }
            }

            return true;//This returns that the system of m linear equations with m unknown variables is solvable.
        }

        /// <summary>
        /// Same algorithm as the NumericalMatrix overload, applied through the IFeMatrix indexer.
        /// </summary>
        public static bool Solve(IFeMatrix mat)
        {
            int n = mat.RowCount;//Matrix in Row Echlon Form
            if (mat == null || mat.ColumnCount != n + 1)//Checks to see if matrix size is greater than 1 by 2 and that it is m+1 by m, where m is any integer.
            {
                throw new System.ArgumentException("Incorrect Matrix Size for Gauss Solver.");
            }
            if (n < 1)//Validates if there is at least one equation and corresponding variable.
            {
                throw new System.ArgumentException("Not a legal size.");
            }

            // Before column i is eliminated, a row with an exactly zero diagonal (also one made zero
            // by the elimination) is swapped; there is no partial pivoting by size.
            for (int i = 0; i + 1 < n; ++i)//This gaussian elimination step is to have a non zero lead pivot starting in top left corner of matrix.
            {
                if (mat[i, i] == 0)
                {
                    int k = i + 1;
                    while (k < n)
                    {
                        if (mat[k, i] != 0) break;
                        ++k;
                    }
                    if (k < n && mat[k, i] != 0)
                    {
                        double[] v = new double[n + 1];
                        for (int j = 0; j < n + 1; ++j)//This is making the specific index into a memory location, which can't be changed.
                        {
                            v[j] = mat[k, j];
                            mat[k, j] = mat[i, j];
                            mat[i, j] = v[j];
                        }
                    }
                    else return false;//If there is no most left non zero lead pivot in row echelon form, the system is incorrect.
                }

                // Division-free elimination: row_j*a - row_i*b. Magnitudes can grow with n.
                for (int j = i + 1; j < n; ++j)
                {
                    double a = mat[i, i];
                    double b = mat[j, i];
                    for (int k = 0; k < n + 1; ++k)
                    {
                        mat[j, k] = mat[j, k] * a - mat[i, k] * b; //This will normalize a non zero lead pivot to be equal to one or it will terminate the loop indicating the system is improperly given.
                    }
                }
            }

            // Back-substitution leaves the solution in column n.
            for (int i = n - 1; i >= 0; --i)//Backsubstitution method where the most right column containing the solution vector is being determined.
            {
                double s = mat[i, i];
                // A zero pivot means there is no unique solution.
                if (s == 0) return false;//Illegal system of linear equations would be given.
                for (int j = 0; j < n + 1; ++j)
                {
                    mat[i, j] /= s;//To normalize Lead pivots in row echlon form to 1
                }
                for (int j = 0; j < i; ++j)//Non-zero elements above the lead pivots in column i are row reduced to 0.
                {
                    mat[j, n] -= (mat[j, i] * mat[i, n]);
                    mat[j, i] = 0d;
                }
            }

            return true;//This returns that the system of m linear equations with m unknown variables is solvable.
        }
    }
}
