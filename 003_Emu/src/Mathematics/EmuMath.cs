using Emu.Data;
using Emu.Geometry.Structs;
using System;

namespace Emu.Mathematics
{
    /// <summary>
    /// This class provides general math functions used during structural analysis.
    /// </summary>
    public static class EmuMath
    {
        /// <summary>
        /// If there is a problem with current simulation this value will be returned as an indicator of number not set.
        /// </summary>
        public static double UnsetValue => -1.23432101234321e+308;

        /// <summary>
        /// Changes the base vectors of emu vector.
        /// </summary>
        public static EmuVector ChangeBaseVectors(EmuPlane from, EmuVector v)
        {
            // Each axis of the plane becomes a column, so T maps coordinates expressed in the
            // plane's axes into the frame the axes are given in.
            var T = new[,]
            {
                {from.XAxis.X, from.YAxis.X, from.ZAxis.X},
                {from.XAxis.Y, from.YAxis.Y, from.ZAxis.Y},
                {from.XAxis.Z, from.YAxis.Z, from.ZAxis.Z},
            };

            // The factory currently builds MathNet matrices, so Multiply below goes through
            // MathNet.
            var transMat = MatrixFactory.CreateDefaultMatrix(T);
            var vecMat = MatrixFactory.CreateDefaultMatrix(new[,]
            {
                { v.X },
                { v.Y},
                { v.Z},
            });
            // A 3x3 times a 3x1 column gives a 3x1 column; only column 0 is read back.
            var newVecMat = transMat.Multiply(vecMat);

            return new EmuVector(newVecMat[0, 0], newVecMat[1, 0], newVecMat[2, 0]);
        }

        /// <summary>
        /// Solves the Ax=b problem and returns x.
        /// A and b are modified in place; x is written into b.
        /// </summary>
        public static double[] AxBMatrixSolver(double[][] A, double[] b)
        {
            // The system size comes from b, so A must have at least n rows of at least n entries
            // each.
            int n = b.Length;
            double K;

            // Forward pass stops at n-2 because the last row has nothing below it to eliminate.
            for (int i = 0; i < n - 1; i++)
            {
                // When a zero pivot cannot be swapped away, the column is skipped and left as it
                // is, and the later division by A[i][i] gives infinity or NaN rather than
                // throwing.
                if (!CheckIfPivotZero(A, b, i))
                {
                    // Eliminate ith, column entries
                    for (int q = i + 1; q < n; q++)
                    {
                        // Multiplier that zeroes A[q][i]; for example, with A[i][i]=2 and
                        // A[q][i]=6, K=3 and row q loses three times row i.
                        K = A[q][i] / A[i][i];
                        for (int j = 0; j < n; j++)
                        {
                            A[q][j] = A[q][j] - K * A[i][j];
                        }

                        // The right-hand side gets the same row operation so that the system stays
                        // equivalent.
                        b[q] = b[q] - K * b[i];
                    }
                }
            }

            // Backward pass clears the entries above each pivot, leaving only the diagonal.
            for (int i = n - 1; i > 0; i--)
            {
                for (int q = i - 1; q >= 0; q--)
                {
                    // No pivot check is done here, so a zero on the diagonal gives infinity or
                    // NaN.
                    K = A[q][i] / A[i][i];
                    // Entries left of column q in row q are already zero after the forward pass,
                    // so the loop starts at q.
                    for (int j = q; j < n; j++)
                    {
                        A[q][j] = A[q][j] - K * A[i][j];
                    }

                    b[q] = b[q] - K * b[i];
                }
            }

            // By now we have diagonalized Ax=b
            for (int i = 0; i < n; i++)
            {
                // With a diagonal system, each unknown is its right-hand side divided by its own
                // pivot.
                b[i] = b[i] / A[i][i];
            }

            // b now holds x.
            return b;
        }

        /// <summary>
        /// Checks whether the selected row's element is zero. If item in row is zero then row will be swapped.
        /// </summary>
        /// <returns>Returns true if the pivot is zero and no row to swap with is found; otherwise false.</returns>
        public static bool CheckIfPivotZero(double[][] A, double[] b, int row)
        {
            // If zero is found on the pivot
            if (A[row][row] == 0)
            {
                // "Look down" and find the row that starts with non-zero item
                for (int i = row + 1; i < b.Length; i++)
                {
                    // Only the first row below with a non-zero entry in this column is taken; it
                    // is not the row with the largest magnitude.
                    if (A[i][row] != 0)
                    {
                        // Swap rows
                        var tempRow = A[row];
                        // Whole row arrays are swapped by reference, so the caller's jagged array
                        // is reordered.
                        A[row] = A[i];
                        A[i] = tempRow;

                        // b is swapped together with the rows so that every equation keeps its own
                        // right-hand side.
                        var tempB = b[row];
                        b[row] = b[i];
                        b[i] = tempB;

                        // Pivot is replaced
                        return false;
                    }
                }
                // If no row with a non-zero element in this column was found then return true
                return true;
            }

            // If the pivot is not zero then return false
            return false;
        }

        /// <summary>
        /// Get the median value in an array.
        /// </summary>
        /// <param name="sourceNumbers"> The array that will be evaluated to get the median.</param>
        /// <returns> returns the median value of the array.</returns>
        public static double GetMedian(double[] sourceNumbers)
        {
            // Null or empty input yields 0, not UnsetValue, so callers cannot tell it apart from a
            // real median of 0.
            if (sourceNumbers == null || sourceNumbers.Length == 0)
            {
                return 0;
            }

            // Sorting a copy keeps the caller's array in its original order.
            var sortedPNumbers = (double[])sourceNumbers.Clone();
            sourceNumbers.CopyTo(sortedPNumbers, 0);

            Array.Sort(sortedPNumbers);

            //get the median
            var size = sortedPNumbers.Length;
            var mid = size / 2;
            // Odd size takes the middle item; even size averages the two middle items. For
            // example, {4,1,3,2} sorts to {1,2,3,4}, and the median is (3+2)/2 = 2.5.
            return (size % 2 != 0) ? sortedPNumbers[mid] : (sortedPNumbers[mid] + sortedPNumbers[mid - 1]) / 2;
        }

        /// <summary>
        /// Interval is open at range[0] and closed at range[1]; range must hold at least two items.
        /// </summary>
        public static bool IsWithinRange(double testValue, double[] range)
        {
            return testValue <= range[1] && testValue > range[0];
        }
        public static IMatrix<double> CalcTransformationMatrix(EmuVector a)
        {
            // The rotation angle is twice the arctangent of the vector's length, so the length of
            // a is tan(teta/2).
            var teta = 2*Math.Atan(a.Length);

            IMatrix<double> transformation = new EmuMatrix<double>(3, 3);

            var lengthPowTwo = Math.Pow(a.Length,2);
            // For a zero-length vector the axis is undefined and the formula would divide by zero,
            // so the identity matrix is returned instead.
            if (!lengthPowTwo.IsApproximatelyEqualTo(0))
            {
                transformation[0, 0] = Math.Cos(teta)*1 + (1 - Math.Cos(teta))/lengthPowTwo*(a.X*a.X) +
                                       Math.Sin(teta)/a.Length*0;
                transformation[0, 1] = Math.Cos(teta)*0 + (1 - Math.Cos(teta))/lengthPowTwo*(a.X*a.Y) +
                                       Math.Sin(teta)/a.Length*(-a.Z);
                transformation[0, 2] = Math.Cos(teta)*0 + (1 - Math.Cos(teta))/lengthPowTwo*(a.X*a.Z) +
                                       Math.Sin(teta)/a.Length*(a.Y);
                transformation[1, 0] = Math.Cos(teta)*0 + (1 - Math.Cos(teta))/lengthPowTwo*(a.Y*a.X) +
                                       Math.Sin(teta)/a.Length*(a.Z);
                transformation[1, 1] = Math.Cos(teta)*1 + (1 - Math.Cos(teta))/lengthPowTwo*(a.Y*a.Y) +
                                       Math.Sin(teta)/a.Length*0;
                transformation[1, 2] = Math.Cos(teta)*0 + (1 - Math.Cos(teta))/lengthPowTwo*(a.Y*a.Z) +
                                       Math.Sin(teta)/a.Length*(-a.X);
                transformation[2, 0] = Math.Cos(teta)*0 + (1 - Math.Cos(teta))/lengthPowTwo*(a.Z*a.X) +
                                       Math.Sin(teta)/a.Length*(-a.Y);
                transformation[2, 1] = Math.Cos(teta)*0 + (1 - Math.Cos(teta))/lengthPowTwo*(a.Z*a.Y) +
                                       Math.Sin(teta)/a.Length*(a.X);
                transformation[2, 2] = Math.Cos(teta)*1 + (1 - Math.Cos(teta))/lengthPowTwo*(a.Z*a.Z) +
                                       Math.Sin(teta)/a.Length*0;
            }
            else
            {
                transformation[0, 0] = 1;
                transformation[1, 1] = 1;
                transformation[2, 2] = 1;
            }
            return transformation;
        }

        /// <summary>
        /// Degrees to radians; for example, 180 gives PI.
        /// </summary>
        public static double ConvertToRadians(double angle)
        {
            return (Math.PI / 180) * angle;
        }
        public static EmuVector CalcRotationVector(EmuVector v1, EmuVector v2, EmuVector v3, double a1,
            double a2, double a3)
        {
            // The three vectors are unitized in place before scaling.
            v1.Unitize();
            v2.Unitize();
            v3.Unitize();

            // Each axis is scaled by tan(angle/2), which matches the encoding that
            // CalcTransformationMatrix reads back.
            v1 *= Math.Tan(a1 / 2);
            v2 *= Math.Tan(a2 / 2);
            v3 *= Math.Tan(a3 / 2);

            // Combines two such rotation vectors into one; the division fails when the dot product
            // of the scaled vectors equals 1.
            var qH = (v1 + v2 + EmuVector.CrossProduct(v2, v1)) / (1 - EmuVector.DotProduct(v1, v2));
            // The third rotation is combined with the result of the first two in the same way.
            return (v3 + qH + EmuVector.CrossProduct(qH, v3)) / (1 - EmuVector.DotProduct(v3, qH));
        }
    }
}
