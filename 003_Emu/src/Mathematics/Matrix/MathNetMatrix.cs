/*
 * Wraps a MathNet.Numerics double matrix behind IFeMatrix and adds a helper that joins a grid of
 * such matrices into one block matrix. Operations that take another matrix accept only
 * MathNetMatrix operands, checked by ThrowIfMatrixIsNotMathNetMatrix. Subtract, Add, scalar
 * Multiply, SetColumn, SetSubMatrix and the indexer change this wrapper's contents. Multiply by a
 * matrix, AddCreate, SubtractCreate and Transpose instead return a new wrapper and leave this one
 * as it was.
 */
using System;
using System.Diagnostics;

namespace Emu.Mathematics.Matrix
{
    public static class MatrixUtilities
    {
        /// <summary>
        /// Works in two passes. The first walks the grid row by row, records each block's row and
        /// column offset, adds up widths along a block-row and adds each block-row's height to the
        /// running row offset. The second copies every block into a new matrix of the total size at
        /// its recorded offset. A block-row's height comes from its last block, and the total width
        /// from the last block-row, so blocks are expected to line up. Example: the 1x2 grid {K
        /// (3x3), a (3x1)} from GaussianEliminationSolver gives a 3x4 matrix with a in column 3.
        /// </summary>
        public static IFeMatrix CreateNestedMatrix(IFeMatrix[,] matrixCollection)
        {
            var tempCollection = new System.Collections.Generic.Dictionary<Tuple<int,int>, NumericalMatrix.NestedMatrixItem>();
            int rowIteraor = 0;
            int colIterator = 0;

            for (int i = 0; i < matrixCollection.GetLength(0); i++)
            {
                colIterator = 0;
                int rowCount = 0;
                for (int j = 0; j < matrixCollection.GetLength(1); j++)
                {
                    var currentMatrix = MathNetMatrix.ThrowIfMatrixIsNotMathNetMatrix(matrixCollection[i, j]);

                    var temp = new NumericalMatrix.NestedMatrixItem(rowIteraor, currentMatrix.RowCount, colIterator, currentMatrix.ColumnCount);
                    var key = new Tuple<int, int>(i, j);
                    tempCollection.Add(key, temp);
                    colIterator += currentMatrix.ColumnCount;
                    rowCount = currentMatrix.RowCount;
                }
                rowIteraor += rowCount;
            }

            var retValue = new MathNetMatrix(rowIteraor, colIterator);
            for (int i = 0; i < matrixCollection.GetLength(0); i++)
            {
                for (int j = 0; j < matrixCollection.GetLength(1); j++)
                {
                    var currentMatrix = MathNetMatrix.ThrowIfMatrixIsNotMathNetMatrix(matrixCollection[i, j]);

                    
                    var key = new Tuple<int, int>(i, j);
                    var temp = tempCollection[key];
                    retValue.SetSubMatrix( temp.RowId, temp.ColId, currentMatrix);
                }
            }

            return retValue;
        }
    }

    public class MathNetMatrix : IFeMatrix, ICloneable
    {
        private MathNet.Numerics.LinearAlgebra.Matrix<double> mathNetMatrix;
        /// <summary>
        /// Picks dense or sparse MathNet storage in the sizing and array constructors;
        /// SetIsMatrixValue sets it to true.
        /// </summary>
        private bool isMatrixDense;



        public MathNetMatrix(MathNet.Numerics.LinearAlgebra.Matrix<double> otherMatrix)
        {
            // The argument is cloned, so later in-place changes made through this wrapper do not
            // reach the caller's matrix, and the reverse is also true.
            mathNetMatrix = otherMatrix.Clone();
        }

        public MathNetMatrix(int rowLenth, int colLength)
        {
            SetIsMatrixValue();
            if (isMatrixDense)
            {
                mathNetMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(rowLenth, colLength);
            }
            else
            {
                mathNetMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Sparse(rowLenth, colLength);
            }
        }

        public MathNetMatrix(double[,] data)
        {
            
            SetIsMatrixValue();
            if (isMatrixDense)
            {
                mathNetMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfArray(data);
            }
            else
            {
                mathNetMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.SparseOfArray(data);
            }
            
        }
        private void SetIsMatrixValue()
        {
            this.isMatrixDense = true;
        }


        public int RowCount => mathNetMatrix.RowCount;


        public int ColumnCount => mathNetMatrix.ColumnCount;


        /// <summary>
        /// The end indices are exclusive and are turned into counts for MathNet. Example:
        /// SubMatrix(1, 3, 0, 2) gives rows 1 and 2 and columns 0 and 1, a 2x2 copy.
        /// </summary>
        public IFeMatrix SubMatrix(int rowStart, int rowEnd, int columnStart, int columnEnd)
        {
            return new MathNetMatrix(mathNetMatrix.SubMatrix(rowStart, rowEnd - rowStart, columnStart, columnEnd-columnStart));
        }

        /// <summary>
        /// The difference (this minus mat) replaces the wrapped matrix, so callers see the change
        /// through this same object; mat is not modified.
        /// </summary>
        public void Subtract(IFeMatrix mat)
        {
            var math = ThrowIfMatrixIsNotMathNetMatrix(mat);
            var result = mathNetMatrix.Subtract(math.mathNetMatrix);
            this.mathNetMatrix = result;
        }

        public IFeMatrix Multiply(IFeMatrix other)
        {
            var math = ThrowIfMatrixIsNotMathNetMatrix(other);
            return new MathNetMatrix(mathNetMatrix.Multiply(math.mathNetMatrix));
        }

        /// <summary>
        /// Returns a new 1 x ColumnCount matrix that copies the row, so writes to it do not change
        /// this matrix.
        /// </summary>
        public IFeMatrix GetRow(int rowIdx)
        {
            return new MathNetMatrix(mathNetMatrix.Row(rowIdx).ToRowMatrix());
        }
        /// <summary>
        /// Returns a new RowCount x 1 copy of the column; GaussianEliminationSolver uses it to read
        /// the last column of the reduced augmented matrix as the solution.
        /// </summary>
        public IFeMatrix GetColumn(int colIdx)
        {
            return new MathNetMatrix(mathNetMatrix.Column(colIdx).ToColumnMatrix());
        }


        public void SetColumn(int colIdx, double[] data)
        {
            mathNetMatrix.SetColumn(colIdx, data);
        }

        public IFeMatrix Transpose()
        {
            return new MathNetMatrix(this.mathNetMatrix.Clone().Transpose());
        }


        public bool IsSymmetric()
        {
            return this.mathNetMatrix.IsSymmetric();
        }

        /// <summary>
        /// Writes each row to Trace with every entry followed by a space, then ends the row with a
        /// newline.
        /// </summary>
        public void Print()
        {
            var d = this.TwoDimArray();
            int rowCount = d.GetLength(0);
            int colCount = d.GetLength(1);

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < colCount; j++)
                {
                    Trace.Write(string.Format("{0} ", d[i, j]));
                }
                Trace.Write(System.Environment.NewLine);
            }
        }

        #region Old
        public void Multiply(double scalar)
        {
            var result = mathNetMatrix.Multiply(scalar);
            mathNetMatrix = result;
        }

        public void Add(IFeMatrix other)
        {
            var math = ThrowIfMatrixIsNotMathNetMatrix(other);
            var result = mathNetMatrix.Add(math.mathNetMatrix);
            this.mathNetMatrix = result;
        }

        #endregion

        public double At(int row, int column)
        {
            return mathNetMatrix.At(row, column);
        }

        public double[,] TwoDimArray()
        {
            return this.mathNetMatrix.ToArray();
            
        }

        /// <summary>
        /// Reads and writes go straight to the wrapped MathNet matrix, so a set changes this object
        /// in place.
        /// </summary>
        public double this[int i, int j] {
            get
            {
                return mathNetMatrix[i, j];
            }
            set
            {
                this.mathNetMatrix[i, j] = value;
            }
        }

        /// <summary>
        /// Goes through the cloning constructor, so the result has its own copy of the entries.
        /// </summary>
        public object Clone()
        {
            return new MathNetMatrix(this.mathNetMatrix);
        }

        /// <summary>
        /// The 'as' cast yields null both for a different IFeMatrix type and for a null argument,
        /// so both cases throw InvalidOperationException.
        /// </summary>
        public static MathNetMatrix ThrowIfMatrixIsNotMathNetMatrix(IFeMatrix other)
        {
            var math = other as MathNetMatrix;
            if (math == null)
            {
                throw new System.InvalidOperationException(Strings.EXCEPTION_OnlyMathNet);
            }

            return math;
        }

        /// <summary>
        /// The C# compiler picks this overload over the IFeMatrix one when the argument is typed
        /// MathNetMatrix, as in CreateNestedMatrix, so the type check is skipped. The block's
        /// top-left corner goes to (rowIdx, colIdx).
        /// </summary>
        public void SetSubMatrix(int rowIdx, int colIdx, MathNetMatrix wrapData)
        {
            MathNet.Numerics.LinearAlgebra.Matrix<double> data = wrapData.mathNetMatrix;
            this.mathNetMatrix.SetSubMatrix(rowIdx, colIdx, data);
        }

        /// <summary>
        /// Only column 0 of the argument is copied into a dense vector b. MathNet then solves this
        /// * x = b, and x comes back as an N x 1 matrix. Example: a 3x3 matrix with a 3x2 argument
        /// uses just the argument's first column and returns a 3x1 result.
        /// </summary>
        public IFeMatrix Solve(IFeMatrix row)
        {
            double[] array = new double[row.RowCount];
            for (int i = 0; i < row.RowCount; i++)
            {
                array[i] = row[i, 0];
            }

            var b = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(array);

            return new MathNetMatrix(this.mathNetMatrix.Solve(b).ToColumnMatrix());
        }

        public double Determinant()
        {
            return this.mathNetMatrix.Determinant();
        }

        public override string ToString()
        {
            if (this.mathNetMatrix != null)
            {
                return this.mathNetMatrix.ToString(null, null);
            }

            return base.ToString();
        }

        public IFeMatrix Inverse()
        {
            return new MathNetMatrix(this.mathNetMatrix.Inverse());
        }

        public void SetSubMatrix(int rowIndex, int colIndex, IFeMatrix matrix)
        {
            var math = ThrowIfMatrixIsNotMathNetMatrix(matrix);
            this.mathNetMatrix.SetSubMatrix(rowIndex, colIndex, math.mathNetMatrix);
        }

        public IFeMatrix RemoveRow(int rowIndex)
        {
            return new MathNetMatrix(this.mathNetMatrix.RemoveRow(rowIndex));
        }

        public IFeMatrix RemoveColumn(int colIndex)
        {
            return new MathNetMatrix(this.mathNetMatrix.RemoveColumn(colIndex));
        }

        /// <summary>
        /// Flattens the argument in column-major order, so an N x 1 matrix gives its N entries from
        /// top to bottom, and they become column colIdx.
        /// </summary>
        public void SetColumn(int colIdx, IFeMatrix column)
        {
            var col_math = ThrowIfMatrixIsNotMathNetMatrix(column);
            double[] array = col_math.mathNetMatrix.ToColumnMajorArray();

            this.mathNetMatrix.SetColumn(colIdx, array);
        }

        /// <summary>
        /// Adds scalar to every entry of a copy and returns it. MatrixFactory.CreateOnes uses this
        /// on a freshly built zero matrix to get a matrix of ones.
        /// </summary>
        public IFeMatrix Add(double scalar)
        {
            return new MathNetMatrix(this.mathNetMatrix.Clone().Add(scalar));
        }

        /// <summary>
        /// Works on a clone, so this matrix stays unchanged and the difference comes back as a new
        /// wrapper; AddCreate below does the same for a sum.
        /// </summary>
        public IFeMatrix SubtractCreate(IFeMatrix mat)
        {
            var math = ThrowIfMatrixIsNotMathNetMatrix(mat);
            var result = (this.Clone() as MathNetMatrix).mathNetMatrix.Subtract(math.mathNetMatrix);
            return new MathNetMatrix(result);
        }

        public IFeMatrix AddCreate(IFeMatrix mat)
        {
            var math = ThrowIfMatrixIsNotMathNetMatrix(mat);
            var result = (this.Clone() as MathNetMatrix).mathNetMatrix.Add(math.mathNetMatrix);
            return new MathNetMatrix(result);
        }
    }
}
