/*
 * Builds IFeMatrix objects for the backend chosen by one static setting, and defines
 * NumericalMatrix, a dense double matrix with arithmetic, cloning, block assembly and a symmetry
 * test. Every factory switch branches on that setting, which is MathNet, so
 * CreateDefaultMatrix(double[,]) and CreateDefaultMatrix(int, int) return MathNetMatrix wrappers,
 * and Core matrices come from the explicit CreateCoreMatrix methods. EmuMath.ChangeBaseVectors
 * builds its 3x3 axis matrix and 3x1 vector through CreateDefaultMatrix(double[,]).
 * NumericalMatrix pairs operations that change the matrix in place with Create variants that run
 * the same operation on a clone.
 */
using System.Diagnostics;
using Emu.Mathematics.Matrix;

namespace Emu.Mathematics
{
    public static class MatrixFactory
    {
        /// <summary>
        /// Each switch below reads this value, so it decides which concrete IFeMatrix type callers
        /// receive; a value with no case throws NotImplementedException.
        /// </summary>
        private static readonly MatrixLibraries defaultMatrixLibrary = MatrixLibraries.MathNet;

        public static IFeMatrix CreateDefaultMatrix(int rowCount, int colCount, double[] data)
        {
            switch (defaultMatrixLibrary)
            {
                case MatrixLibraries.Core:
                    return new CoreMatrix(rowCount, colCount, data);
                case MatrixLibraries.MathNet:
                    throw new System.NotImplementedException();
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// With the MathNet default this wraps data in a MathNetMatrix whose first array index is
        /// the row. Example: a double[3,1] becomes a 3x1 column matrix, as used for vectors in
        /// EmuMath.ChangeBaseVectors.
        /// </summary>
        public static IFeMatrix CreateDefaultMatrix(double[,] data)
        {
            switch (defaultMatrixLibrary)
            {
                case MatrixLibraries.Core:
                    return CreateCoreMatrix(data);
                case MatrixLibraries.MathNet:
                    return CreateMathNetMatrix(data);
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Builds an i x j MathNetMatrix, which MathNet fills with zeros, then adds 1 to every
        /// entry through Add(double), which returns a new matrix.
        /// </summary>
        public static IFeMatrix CreateOnes(int i, int j)
        {
            switch (defaultMatrixLibrary)
            {
                case MatrixLibraries.Core:
                    throw new System.NotImplementedException();
                case MatrixLibraries.MathNet:
                    return CreateMathNetMatrix(i, j).Add(1);
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Returns an i x j matrix of the backend chosen by defaultMatrixLibrary.
        /// </summary>
        public static IFeMatrix CreateDefaultMatrix(int i, int j)
        {
            switch (defaultMatrixLibrary)
            {
                case MatrixLibraries.Core:
                    return CreateCoreMatrix(i, j);
                case MatrixLibraries.MathNet:
                    return CreateMathNetMatrix(i, j);
                default:
                    throw new System.NotImplementedException();
            }
        }

        public static IFeMatrix CreateCoreMatrix(int i, int j)
        {
            return new CoreMatrix(i, j);
        }

        public static IFeMatrix CreateCoreMatrix(double[,] data)
        {
            return new CoreMatrix(data);
        }
        
        public static IFeMatrix CreateMathNetMatrix(double[,] data)
        {
            return new MathNetMatrix( data);
        }

        public static IFeMatrix CreateMathNetMatrix(int i, int j)
        {
            return new MathNetMatrix( i, j);
        }
    }


    /// <summary>
    /// A numerical matrix representing a matrix of double numbers.
    /// </summary>
    public class NumericalMatrix : DenseMatrix<double>
    {
        /// <summary>
        /// Create an identity matrix of the given order.
        /// </summary>
        /// <param name="order">
        /// The order of the matrix.
        /// </param>
        /// <returns>
        /// Returns an identity matrix.
        /// </returns>
        public static NumericalMatrix CreateIdentity(int order)
        {
            // Sets only the diagonal. Example: order 3 sets [0,0], [1,1] and [2,2] to 1.
            NumericalMatrix mat = new NumericalMatrix(order, order);
            for (int i = 0; i < order; i++)
            {
                mat[i, i] = 1;
            }

            return mat;
        }

        /// <summary>
        /// Create a square matrix of the given size and initialize its elements to zero.
        /// </summary>
        /// <param name="size">
        /// Size to create the matrix.
        /// </param>
        /// <returns>
        /// Returns a matrix of the specified size with all elements as zero.
        /// </returns>
        public static NumericalMatrix CreateZeros(int size)
        {
            // The C# runtime fills new double[size, size] with zeros, so every entry starts at 0.
            return new NumericalMatrix(new double[size, size]);
        }
        /// <summary>
        /// Create a matrix of the given size and initialize its elements to zero.
        /// </summary>
        /// <param name="rowSize">
        /// Size (number of rows) of the matrix to create.
        /// </param>
        /// <param name="colSize">
        /// Size (number of columns) of the matrix to create.
        /// </param>
        /// <returns>
        /// Returns a matrix of the specified size with all elements as zero.
        /// </returns>
        public static NumericalMatrix CreateZeros(int rowSize, int colSize)
        {
            return new NumericalMatrix(new double[rowSize, colSize]);
        }

        public NumericalMatrix(int rowCount, int colCount) : base(rowCount, colCount)
        {
        }

        public NumericalMatrix(double[,] data) : base(data)
        {
        }

        public NumericalMatrix(int rowCount, int colCount, double[] data) : base(rowCount, colCount, data)
        {
        }

        public NumericalMatrix(NumericalMatrix matrix) : base(matrix)
        {
        }

        public NumericalMatrix(int rowCount, int colCount, double val) : base(rowCount, colCount, val)
        {
        }

        /// <summary>
        /// Scales the flat storage array directly, one element at a time, so every entry is
        /// multiplied whatever the row and column layout.
        /// </summary>
        public void Multiply(double val)
        {
            int length = this.matrix.Length;
            for (int i = 0; i < length; i++)
            {
                this.matrix[i] *= val;
            }
        }

        /// <summary>
        /// Checks first that both dimensions match and throws ArgumentException before any entry
        /// changes. Then it adds the argument entry by entry into this matrix.
        /// </summary>
        public void Add(NumericalMatrix mat)
        {
            if (this.rowCount != mat.RowCount || this.colCount != mat.ColumnCount)
            {
                throw new System.ArgumentException(ErrorMessages.SizesOfMatricesAreNotEqual);
            }

            for (int i = 0; i < this.rowCount; i++)
            {
                for (int j = 0; j < this.colCount; j++)
                {
                    this[i, j] += mat[i, j];
                }
            }
        }

        /// <summary>
        /// Uses the same size check as Add and then subtracts entry by entry in place.
        /// </summary>
        public void Subtract(NumericalMatrix mat)
        {
            if (this.rowCount != mat.RowCount || this.colCount != mat.ColumnCount)
            {
                throw new System.ArgumentException(ErrorMessages.SizesOfMatricesAreNotEqual);
            }

            for (int i = 0; i < this.rowCount; i++)
            {
                for (int j = 0; j < this.colCount; j++)
                {
                    this[i, j] -= mat[i, j];
                }
            }
        }

        /// <summary>
        /// Clones first and scales the clone, so this matrix is left unchanged.
        /// </summary>
        public NumericalMatrix CreateMultiply(double val)
        {
            NumericalMatrix mat = (NumericalMatrix)this.Clone();
            mat.Multiply(val);
            return mat;
        }

        /// <summary>
        /// Needs this.colCount to equal mat.RowCount. The result is rowCount x mat.ColumnCount, and
        /// entry [i,j] adds up this[i,k] * mat[k,j] over k. Example: a 2x3 times a 3x4 gives a 2x4,
        /// each entry summing three products.
        /// </summary>
        public NumericalMatrix CreateMultiply(NumericalMatrix mat)
        {
            if (this.colCount != mat.RowCount)
            {
                throw new System.ArgumentException(ErrorMessages.SizesOfMatricesAreNotEqual);
            }

            NumericalMatrix r = new NumericalMatrix(this.rowCount, mat.ColumnCount);

            for (int i = 0; i < this.rowCount; i++)
            {
                for (int j = 0; j < mat.ColumnCount; j++)
                {
                    for (int k = 0; k < this.colCount; k++)
                    {
                        r[i, j] += this[i, k] * mat[k, j];
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// Adds into a clone, so neither operand changes.
        /// </summary>
        public NumericalMatrix CreateAdd(NumericalMatrix mat)
        {
            NumericalMatrix r = (NumericalMatrix)this.Clone();
            r.Add(mat);

            return r;
        }

        public NumericalMatrix CreateSubtract(NumericalMatrix mat)
        {
            NumericalMatrix r = (NumericalMatrix)this.Clone();
            r.Subtract(mat);

            return r;
        }

        /// <summary>
        /// Copies every entry through the indexer into a newly constructed matrix of the same size,
        /// so later in-place operations on either one do not affect the other's entries.
        /// </summary>
        public override object Clone()
        {
            NumericalMatrix mat = new NumericalMatrix(this.rowCount, this.colCount);
            for (int i = 0; i < this.rowCount; i++)
            {
                for (int j = 0; j < this.colCount; j++)
                {
                    mat[i, j] = this[i, j];
                }
            }

            return mat;
        }

        /// <summary>
        /// Uses the same two-pass offset layout as MatrixUtilities.CreateNestedMatrix, but on
        /// NumericalMatrix blocks, and passes each block's size along with its offset. Example: the
        /// grid {{A 2x2, B 2x1}, {C 1x2, D 1x1}} gives offsets A (0,0), B (0,2), C (2,0) and D
        /// (2,2), and a 3x3 result.
        /// </summary>
        public static NumericalMatrix CreateNestedMatrix(NumericalMatrix[,] matrixCollection)
        {
            var tempCollection = new System.Collections.Generic.Dictionary<System.Tuple<int, int>, NestedMatrixItem>();
            int rowIteraor = 0;
            int colIterator = 0;

            for (int i = 0; i < matrixCollection.GetLength(0); i++)
            {
                colIterator = 0;
                int rowCount = 0;
                for (int j = 0; j < matrixCollection.GetLength(1); j++)
                {
                    var currentMatrix = matrixCollection[i, j];
                    var temp = new NestedMatrixItem(rowIteraor, currentMatrix.RowCount, colIterator, currentMatrix.ColumnCount);
                    tempCollection.Add(new System.Tuple<int, int>(i, j), temp);
                    colIterator += currentMatrix.colCount;
                    rowCount = currentMatrix.rowCount;
                }
                rowIteraor += rowCount;
            }

            var retValue = new NumericalMatrix(rowIteraor, colIterator);
            for (int i = 0; i < matrixCollection.GetLength(0); i++)
            {
                for (int j = 0; j < matrixCollection.GetLength(1); j++)
                {
                    var curentMatrix = matrixCollection[i, j];
                    var temp = tempCollection[new System.Tuple<int, int>(i, j)];
                    retValue.SetSubMatrix(temp.RowId, temp.RowCount, temp.ColId, temp.ColCount, curentMatrix);
                }
            }

            return retValue;
        }
        /// <summary>
        /// Records where one block starts in the assembled matrix (RowId, ColId) and how large it
        /// is (RowCount, ColCount). The :this() call zero-initialises the struct so that the
        /// auto-property setters can be used in the constructor.
        /// </summary>
        public struct NestedMatrixItem
        {
            public NestedMatrixItem(int rowId, int rowCount, int colId, int colCount):this()
            {
                this.RowId = rowId;
                this.RowCount = rowCount;
                this.ColId = colId;
                this.ColCount = colCount;
            }

            public int RowCount { get; private set; }
            public int ColCount { get; private set; }
            public int RowId { get; private set; }
            public int ColId { get; private set; }

        }

        /// <summary>
        /// Uses the same output format as MathNetMatrix.Print, taken from the base TwoDData array.
        /// </summary>
        public void Print()
        {
            var d = this.TwoDData;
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

        #region NEW PART
        /// <summary>
        /// Returns false for a non-square matrix. Otherwise it compares each off-diagonal pair with
        /// exact equality, so entries that differ only by rounding, such as 0.1 + 0.2 and 0.3, give
        /// false. Each pair is checked twice, once from each side.
        /// </summary>
        public bool IsSymmetric()
        {
            if (this.rowCount != this.colCount)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.RowCount; i++)
                {
                    for (int j = 0; j < this.ColumnCount; j++)
                    {
                        if (i != j)
                        {
                            var left = this[i, j];
                            var right = this[j, i];
                            if (left != right)
                            {
                                return false;
                            }

                        }
                    }
                    
                }
            }
            return true;
        }
        #endregion

    }
}
