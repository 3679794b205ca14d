/*
 * Stores a generic matrix in a single row-major array, so element (r, c) sits at index r times the
 * column count plus c, and every accessor, copy and comparison is built on that mapping.
 * Constructors either allocate, fill, flatten a two-dimensional array or adopt an existing array.
 * Row and column access, sub-block writes, transposing, element-wise cloning, text output and
 * value equality all work through the indexer or the same index arithmetic. The fields are
 * protected so subclasses can reach the storage directly.
 */
using System;

namespace Emu.Mathematics
{
    public class DenseMatrix<T> : ICloneable
    {
        #region Fields

        /// <summary>
        /// Row-major storage of rowCount times colCount elements. It stays null until a constructor
        /// other than the parameterless one assigns it.
        /// </summary>
        protected T[] matrix;
        protected int rowCount;
        protected int colCount;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves the storage null and both counts zero, so the indexer cannot be used until they
        /// are set.
        /// </summary>
        public DenseMatrix()
        {
            ;
        }

        /// <summary>
        /// Fills every cell with val; for a reference type, each cell holds the same object rather
        /// than a copy.
        /// </summary>
        public DenseMatrix(int rowCount, int colCount, T val)
        {
            matrix = new T[rowCount * colCount];
            this.rowCount = rowCount;
            this.colCount = colCount;
            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < colCount; c++)
                {
                    this[r, c] = val;
                }
            }
        }

        public DenseMatrix(int rowCount, int colCount)
        {
            matrix = new T[rowCount * colCount];
            this.rowCount = rowCount;
            this.colCount = colCount;
        }

        /// <summary>
        /// Flattens the input row by row; for a 3 by 2 input, data[1, 1] lands at index 1 * 2 + 1 =
        /// 3.
        /// </summary>
        public DenseMatrix(T[,] data)
        {
            matrix = new T[data.Length];
            this.rowCount = data.GetLength(0);
            this.colCount = data.GetLength(1);
            for (int r = 0; r < rowCount; r++)
            {
                var i = r * colCount;
                for (int c = 0; c < colCount; c++)
                {
                    matrix[i + c] = data[r, c];
                }
            }
        }

        /// <summary>
        /// Adopts data as the storage without copying it, so later writes through either the
        /// caller's array or this matrix are seen by both. The length must equal rowCount times
        /// colCount (exactly 6 for 2 by 3); otherwise the constructor throws ArgumentException.
        /// </summary>
        public DenseMatrix(int rowCount, int colCount, T[] data)
        {
            if (data.Length == rowCount * colCount)
            {
                this.matrix = data;
                this.rowCount = rowCount;
                this.colCount = colCount;
            }
            else
            {
                throw new ArgumentException("Incompatible size between 1D vector and assigned dimensions");
            }
        }

        /// <summary>
        /// OneDData returns the other matrix's own array, so the two matrices share storage and
        /// writes to one show up in the other.
        /// </summary>
        public DenseMatrix(DenseMatrix<T> data)
        {
            rowCount = data.RowCount;
            colCount = data.ColumnCount;
            this.matrix = data.OneDData;
        }

        #endregion Constructors

        #region Properties

        // row pos * (No. of columns) + column pos
        public T this[int rowIdx, int colIdx]
        {
            // There is no range check here beyond the array's own; with 3 columns, (1, 2) maps to
            // index 3 * 1 + 2 = 5.
            get => matrix[colCount * rowIdx + colIdx];
            set => matrix[colCount * rowIdx + colIdx] = value;
        }
        /// <summary>
        /// Hands out the backing array itself, not a copy.
        /// </summary>
        public T[] OneDData => matrix;

        public T[,] TwoDData
        {
            get
            {
                // Builds a new array on every call, so editing the result never changes this
                // matrix.
                var _result = new T[rowCount, colCount];
                for (int r = 0; r < rowCount; r++)
                {
                    for (int c = 0; c < colCount; c++)
                    {
                        _result[r, c] = this[r, c];
                    }
                }
                return _result;
            }
        }

        public int RowCount
        {
            get => rowCount;
        }

        public int ColumnCount
        {
            get => colCount;
        }

        #endregion Properties

        #region Methods

        #region Public Methods

        /// <summary>
        /// These index checks are used by the row, column and sub-block methods; valid indices run
        /// from zero to one less than the count.
        /// </summary>
        protected bool IsRowIndexInRange(int rowIdx)
        {
            return 0 <= rowIdx && rowIdx < rowCount;
        }

        private bool IsColIndxInRange(int colIdx)
        {
            return 0 <= colIdx && colIdx < colCount;
        }

        private bool IsIndexInRange(int rowIdx, int colIdx)
        {
            return IsRowIndexInRange(rowIdx) && IsColIndxInRange(colIdx);
        }

        public T[] GetRow(int rowIdx)
        {
            if (IsRowIndexInRange(rowIdx))
            {
                var row = new T[colCount];
                // Rows are contiguous in row-major storage, so row rowIdx starts at rowIdx *
                // colCount and is read as one run.
                int rowLoc = rowIdx * colCount;
                for (int i = 0; i < colCount; i++)
                {
                    row[i] = matrix[rowLoc + i];
                }
                return row;
            }
            else
            {
                throw new IndexOutOfRangeException("Specified row does not exist within current size of Matrix");
            }
        }

        public void SetRow(int rowIdx, T[] data)
        {
            if (IsRowIndexInRange(rowIdx))
            {
                int length = data.Length;
                // The data must match the row length exactly; shorter or longer input is rejected
                // rather than truncated or padded.
                if (colCount == length)
                {
                    int rowLoc = rowIdx * colCount;
                    for (int i = 0; i < length; i++)
                    {
                        matrix[rowLoc + i] = data[i];
                    }
                }
                else
                {
                    throw new ArgumentException("Input data does not have the same length as the row in the matrix");
                }
            }
            else
            {
                throw new IndexOutOfRangeException("Specified row does not exist within current size of Matrix");
            }
        }

        public T[] GetColumn(int colIdx)
        {
            if (IsColIndxInRange(colIdx))
            {
                var col = new T[rowCount];
                for (int i = 0; i < rowCount; i++)
                {
                    // Column elements lie colCount apart, so in a 3-column matrix, column 1 is
                    // read from indices 1, 4, 7 and so on.
                    col[i] = matrix[colIdx + colCount * i];
                }
                return col;
            }
            else
            {
                throw new IndexOutOfRangeException("Specified column does not exist within current size of Matrix");
            }
        }

        public void SetColumn(int colIdx, T[] data)
        {
            if (IsColIndxInRange(colIdx))
            {
                int length = data.Length;
                // The data length must equal the row count, and each value goes down the column at
                // a stride of colCount.
                if (rowCount == length)
                {
                    for (int i = 0; i < length; i++)
                    {
                        matrix[colIdx + colCount * i] = data[i];
                    }
                }
                else
                {
                    throw new ArgumentException("Input data does not have the same length as the column in the matrix");
                }
            }
            else
            {
                throw new IndexOutOfRangeException("Specified column does not exist within current size of Matrix");
            }
        }

        /// <summary>
        /// Copies a rowCount by colCount block of data into this matrix, with its top-left cell at
        /// (rowIdx, colIdx). The parameters hide the fields of the same names, so the loops use the
        /// block size while the range checks still use the matrix size. Checking the first and last
        /// cells covers the whole block; a 2 by 2 block at (1, 1) needs (2, 2) to be inside. data
        /// is read from its own (0, 0) onward, so it must be at least as large as the block.
        /// </summary>
        public void SetSubMatrix(int rowIdx, int rowCount, int colIdx, int colCount, DenseMatrix<T> data)
        {
            if (IsIndexInRange(rowIdx, colIdx) && IsIndexInRange(rowIdx + rowCount - 1, colIdx + colCount - 1))
            {
                for (int r = rowIdx; r < rowIdx + rowCount; r++)
                {
                    for (int c = colIdx; c < colIdx + colCount; c++)
                    {
                        this[r, c] = data[r - rowIdx, c - colIdx];
                    }
                }
            }
            else
            {
                throw new IndexOutOfRangeException("Submatrix is not within current size of the matrix");
            }
        }

        public DenseMatrix<T> Transpose()
        {
            // The result has swapped dimensions, so a 2 by 3 matrix gives a 3 by 2 one in which
            // result[c, r] equals this[r, c].
            var result = new DenseMatrix<T>(colCount, rowCount);
            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < colCount; c++)
                {
                    result[c, r] = this[r, c];
                }
            }
            return result;
        }

        /// <summary>
        /// Makes a new storage array and clones each element that implements ICloneable. Other
        /// elements, such as doubles, are copied as they are, so reference elements without
        /// ICloneable stay shared. The result is a plain DenseMatrix&lt;T&gt; whatever the runtime
        /// type of this object.
        /// </summary>
        public virtual object Clone()
        {
            var _result = new DenseMatrix<T>(this.rowCount, this.colCount);
            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < colCount; c++)
                {
                    var val = this[r, c];
                    if (val is ICloneable)
                    {
                        _result[r, c] = (T)(val as ICloneable).Clone();
                    }
                    else
                    {
                        _result[r, c] = val;
                    }
                }
            }
            return _result;
        }

        /// <summary>
        /// Formats each element with three decimals, separated by a comma and space with no
        /// trailing comma, and ends each row with \n; a 1 by 2 matrix holding 1 and 2.5 gives
        /// "1.000, 2.500" followed by a newline.
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;
            for (int r = 0; r < rowCount; r++)
            {
                var rowStr = string.Empty;
                for (int c = 0; c < colCount; c++)
                {
                    if (c < colCount - 1)
                    {
                        rowStr += String.Format("{0:F3}, ", this[r, c]);
                    }
                    else
                    {
                        rowStr += String.Format("{0:F3}", this[r, c]);
                    }
                }
                result = result + rowStr + "\n";
            }
            return result;
        }

        /// <summary>
        /// Only another DenseMatrix&lt;T&gt; of the same dimensions can be equal, and only if every
        /// element matches by Equals, so doubles must be exactly equal. The first mismatch returns
        /// false.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj is DenseMatrix<T>)
            {
                DenseMatrix<T> _compare = obj as DenseMatrix<T>;
                if (rowCount == _compare.RowCount && colCount == _compare.ColumnCount)
                {
                    for (int r = 0; r < rowCount; r++)
                    {
                        for (int c = 0; c < colCount; c++)
                        {
                            if (!this[r, c].Equals(_compare[r, c]))
                                return false;
                        }
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Public Methods

        #endregion Methods
    }
}
