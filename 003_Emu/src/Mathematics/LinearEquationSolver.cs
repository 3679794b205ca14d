namespace Emu.Mathematics
{
    public static class LinearEquationSolver
    {
        ////This function solves a system of m linear equations with m unknown variables, where m is fixed number of any integer
        ////provided that the system has a unique, convergent solution.  It was modified from the function lineq found in
        ////Matlab's download page.  It uses the Gaussian Elimination method, where it first reduces the system of equations to row echelon form
        ////and then uses the back substitution method to obtain the unique solution.  Once transformed into row echelon form, all non zero lead pivots
        ////have a value of one and each other pivot  below it has a value of zero.

        public static bool Solve(double[,] M)
        {
            // n is the number of rows, and the array must be n×(n+1). M is overwritten and its
            // last column holds the solution when the method returns true.
            int n = M.GetUpperBound(0) + 1;//Matrix in Row Echlon Form
            if (M == null || M.Length != n * (n + 1))//Checks to see if matrix size is greater than 1 by 2 and that it is m+1 by m, where m is any integer.
            {
                throw new System.ArgumentException("Argument mat is not an augmented matrix.");
            }
            if (n < 1)//Validates if there is at least one equation and corresponding variable.
            {
                throw new System.ArgumentException("Not a legal system of linear equations.");
            }

            // Before column i is eliminated, a row with an exactly zero diagonal (also one made zero
            // by the elimination) is swapped with the first nonzero row below. A column that is zero
            // at and below the diagonal gives false.
            for (int i = 0; i + 1 < n; ++i)//This gaussian elimination step is to have a non zero lead pivot starting in top left corner of matrix.
            {
                if (M[i, i] == 0)
                {
                    int k = i + 1;
                    while (k < n)
                    {
                        if (M[k, i] != 0) break;
                        ++k;
                    }
                    if (k < n && M[k, i] != 0)
                    {
                        double[] v = new double[n + 1];
                        for (int j = 0; j < n + 1; ++j)//This is making the specific index into a memory location, which can't be changed.
                        {
                            v[j] = M[k, j];
                            M[k, j] = M[i, j];
                            M[i, j] = v[j];
                        }
                    }
                    else return false;//If there is no most left non zero lead pivot in row echelon form, the system is incorrect.
                }

                // Division-free elimination: row_j*a - row_i*b. For [2,1|3],[4,3|7], row 1 becomes
                // [0,2|2].
                for (int j = i + 1; j < n; ++j)
                {
                    double a = M[i, i];
                    double b = M[j, i];
                    for (int k = 0; k < n + 1; ++k)
                    {
                        M[j, k] = M[j, k] * a - M[i, k] * b; //This will normalize a non zero lead pivot to be equal to one or it will terminate the loop indicating the system is improperly given.
                    }
                }
            }

            // Back-substitution. Each row is normalized by its pivot and its value is removed from
            // the rows above. The example ends with x = (1,1).
            for (int i = n - 1; i >= 0; --i)//Backsubstitution method where the most right column containing the solution vector is being determined.
            {
                double s = M[i, i];
                // A zero pivot, including one produced during elimination, means there is no
                // unique solution.
                if (s == 0) return false;//Illegal system of linear equations would be given.
                for (int j = 0; j < n + 1; ++j)
                {
                    M[i, j] /= s;//To normalize Lead pivots in row echlon form to 1
                }
                for (int j = 0; j < i; ++j)//Non-zero elements above the lead pivots in column i are row reduced to 0.
                {
                    M[j, n] -= (M[j, i] * M[i, n]);
                    M[j, i] = 0d;
                }
            }

            return true;//This returns that the system of m linear equations with m unknown variables is solvable.
        }
    }
}
