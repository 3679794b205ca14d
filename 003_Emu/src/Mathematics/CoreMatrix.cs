/*
 * Adapts a NumericalMatrix to the IFeMatrix interface by holding one and forwarding each working
 * call to it. Methods that take a single IFeMatrix first pass it through Cast, so they accept only
 * CoreMatrix operands and raise InvalidOperationException for anything else. Multiply(IFeMatrix),
 * Transpose, GetRow, GetColumn and CreateNestedMatrix return new CoreMatrix objects.
 * Multiply(double), Add, Subtract, SetColumn and the indexer setter change the wrapped matrix in
 * place, so anyone holding InnerMatrix sees those changes.
 */
using System;

namespace Emu.Mathematics
{
    public class CoreMatrix : IFeMatrix, ICloneable
    {
        /// <summary>
        /// This is the single backing store, and InnerMatrix hands out this same object, so edits
        /// made through it change this CoreMatrix.
        /// </summary>
        private readonly NumericalMatrix matrix;

        public NumericalMatrix InnerMatrix
        {
            get => matrix;
        }

        public CoreMatrix(NumericalMatrix matrix)
        {
            this.matrix = new NumericalMatrix(matrix);
        }

        public CoreMatrix(double[,] data)
        {
            matrix = new NumericalMatrix(data);
        }

        public CoreMatrix(int rowCount, int colCount, double[] data)
        {
            matrix = new NumericalMatrix(rowCount, colCount, data);
        }

        public CoreMatrix(int rowCount, int colCount)
        {
            matrix = new NumericalMatrix(rowCount, colCount);
        }

        public int RowCount => matrix.RowCount;
        public int ColumnCount => matrix.ColumnCount;

        public IFeMatrix SubMatrix(int rowStart, int rowEnd, int columnStart, int columnEnd)
        {
            throw new NotImplementedException();
        }

        public IFeMatrix Multiply(IFeMatrix other)
        {
            CoreMatrix mat = Cast(other);
            // The product comes from CreateMultiply on the inner matrices, with this matrix on the
            // left, and is wrapped in a new CoreMatrix.
            return new CoreMatrix(matrix.CreateMultiply(mat.InnerMatrix));
        }

        /// <summary>
        /// Narrows an IFeMatrix to CoreMatrix with a type pattern. A null argument also fails the
        /// pattern, so it raises InvalidOperationException rather than a null reference error.
        /// </summary>
        private CoreMatrix Cast(IFeMatrix a)
        {
            if (!(a is CoreMatrix mat)) throw new InvalidOperationException("Invalid Cast of CoreMatrix");
            return mat;
        }

        public IFeMatrix Transpose()
        {
            // Rebuilds the transpose through its two-dimensional array form into a fresh
            // NumericalMatrix before wrapping it.
            return new CoreMatrix(new NumericalMatrix(matrix.Transpose().TwoDData));
        }

        /// <summary>
        /// Scales in place; unlike Multiply(IFeMatrix), nothing new is returned.
        /// </summary>
        public void Multiply(double scalar)
        {
            matrix.Multiply(scalar);
        }

        public void Add(IFeMatrix other)
        {
            CoreMatrix mat = Cast(other);
            matrix.Add(mat.InnerMatrix);
        }

        public double At(int row, int column)
        {
            return matrix[row, column];
        }

        public double this[int i, int j]
        {
            get => matrix[i, j];
            set => matrix[i, j] = value;
        }

        /// <summary>
        /// Builds a block matrix from a grid of CoreMatrix blocks, and the data of this instance is
        /// not used. Each block's inner matrix is gathered into a grid of the same shape, so a 2 by
        /// 2 grid gives a 2 by 2 array of NumericalMatrix, which NumericalMatrix.CreateNestedMatrix
        /// then combines.
        /// </summary>
        public IFeMatrix CreateNestedMatrix(IFeMatrix[,] matrixCollection)
        {
            var rowCount = matrixCollection.GetLength(0);
            var colCount = matrixCollection.GetLength(1);
            NumericalMatrix[,] cMatrixCollection = new NumericalMatrix[rowCount, colCount];
            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < colCount; c++)
                {
                    var coreMat = matrixCollection[r, c] as CoreMatrix;
                    cMatrixCollection[r, c] = coreMat?.matrix;
                    // A block that is null or of another IFeMatrix type leaves a null here, so the
                    // whole call fails with ArgumentException before any combining starts.
                    if (cMatrixCollection[r, c] == null) throw new ArgumentException("Expecting CoreMatrix types");
                }
            }
            return new CoreMatrix(NumericalMatrix.CreateNestedMatrix(cMatrixCollection));
        }

        public object Clone()
        {
            return new CoreMatrix(matrix.Clone() as NumericalMatrix);
        }

        public override string ToString()
        {
            // Reports only the dimensions, not the values; a 3 by 4 matrix gives "Core Matrix, row
            // = 3 cols = 4 elements".
            return "Core Matrix, row = " + RowCount.ToString() + " cols = " + ColumnCount.ToString() + " elements";
        }

        public bool IsSymmetric()
        {
            return matrix.IsSymmetric();
        }

        /// <summary>
        /// Wraps the row values as a 1 by n matrix, where n is the column count; GetColumn below
        /// does the same as an n by 1 matrix.
        /// </summary>
        public IFeMatrix GetRow(int rowIdx)
        {
            var a = matrix.GetRow(rowIdx);
            return new CoreMatrix(new NumericalMatrix(1, a.Length, a));
        }

        public IFeMatrix GetColumn(int colIdx)
        {
            var a = matrix.GetColumn(colIdx);
            return new CoreMatrix(new NumericalMatrix(a.Length, 1, a));
        }

        public void Print()
        {
            matrix.Print();
        }

        public void Subtract(IFeMatrix mat)
        {
            CoreMatrix core = Cast(mat);
            matrix.Subtract(core.InnerMatrix);
        }

        public void SetColumn(int colIdx, double[] data)
        {
            // Writes raw values straight into the wrapped matrix, unlike the overload that takes
            // an IFeMatrix.
            InnerMatrix.SetColumn(colIdx, data);
        }

        public double[,] TwoDimArray()
        {
            return matrix.TwoDData;
        }

        #region Not Implemented For legacy support

        public double Determinant()
        {
            throw new NotImplementedException();
        }

        public IFeMatrix Inverse()
        {
            throw new NotImplementedException();
        }

        public void SetSubMatrix(int rowIndex, int colIndex, IFeMatrix matrix)
        {
            throw new NotImplementedException();
        }

        public IFeMatrix RemoveRow(int rowIndex)
        {
            throw new NotImplementedException();
        }

        public IFeMatrix RemoveColumn(int colIndex)
        {
            throw new NotImplementedException();
        }

        public void SetColumn(int colIdx, IFeMatrix column)
        {
            throw new NotImplementedException();
        }

        public IFeMatrix Add(double scalar)
        {
            throw new NotImplementedException();
        }

        public IFeMatrix SubtractCreate(IFeMatrix mat)
        {
            throw new NotImplementedException();
        }

        public IFeMatrix AddCreate(IFeMatrix mat)
        {
            throw new NotImplementedException();
        }

        #endregion Not Implemented For legacy support
    }
}
