/*
 * Solves K times x equals a by copying K into a square jagged array, cloning a, and passing the
 * clone's flat data to EmuMath.AxBMatrixSolver. The returned values come back as a column matrix
 * built by MatrixFactory. Both arguments are read as CoreMatrix, and K's row count sets both
 * dimensions of the jagged array, so K must be square.
 */
using Emu.Mathematics.Matrix;
using System;

namespace Emu.Mathematics
{
    public class EmuGaussSolver : LinearSolver
    {
        public override IFeMatrix Solve(IFeMatrix K, IFeMatrix a)
        {
            CoreMatrix coreK = K as CoreMatrix;
            CoreMatrix coreA = a as CoreMatrix;
            Double[][] data = new double[coreK.RowCount][];
            for (int i = 0; i < coreK.RowCount; i++)
            {
                data[i] = new double[coreK.RowCount];
            }

            var _kMatDat = coreK.InnerMatrix.TwoDData;

            for (int r = 0; r < _kMatDat.GetLength(0); r++)
            {
                for (int c = 0; c < _kMatDat.GetLength(1); c++)
                {
                    data[r][c] = _kMatDat[r, c];
                }
            }

            var cloneA = coreA.Clone() as CoreMatrix;

            double[] soln = EmuMath.AxBMatrixSolver(data, cloneA.InnerMatrix.OneDData);
            return MatrixFactory.CreateDefaultMatrix(soln.Length, 1, soln);
        }
    }
}
