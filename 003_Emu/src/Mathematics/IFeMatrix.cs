/*
 * Defines a matrix contract over double entries: indexed access, shape queries, slicing,
 * arithmetic, inversion and determinant. It extends ICloneable, so copies come through Clone and
 * are typed as object.
 */
using Emu.Structural;
using System;

namespace Emu.Mathematics
{
    public interface IFeMatrix:ICloneable
    {
        /// <summary>
        /// The indexer both reads and writes an entry, while At(row, column) further down only
        /// reads one.
        /// </summary>
        double this[int i, int j] { get; set; }
        int RowCount { get; }
        int ColumnCount { get; }

        IFeMatrix SubMatrix(int rowStart, int rowEnd, int columnStart, int columnEnd);

        /// <summary>
        /// Add(double) returns an IFeMatrix, whereas Add(IFeMatrix) below returns void; the
        /// overloads differ in how the result is delivered.
        /// </summary>
        IFeMatrix Add(double scalar);

        IFeMatrix AddCreate(IFeMatrix mat);

        /// <summary>
        /// Void members such as Subtract, SetColumn, SetSubMatrix and Multiply(double) return
        /// nothing, so their effect must show up in an instance's state.
        /// </summary>
        void Subtract(IFeMatrix mat);

        IFeMatrix SubtractCreate(IFeMatrix mat);
       
        IFeMatrix Multiply(IFeMatrix other);

        IFeMatrix GetRow(int rowIdx);
        IFeMatrix GetColumn(int colIdx);
        void SetColumn(int colIdx, double[] data);
        void SetColumn(int colIdx, IFeMatrix column);

        IFeMatrix Transpose();

        void SetSubMatrix(int rowIndex, int colIndex, IFeMatrix matrix);

        IFeMatrix Inverse();
        IFeMatrix RemoveRow(int rowIndex);
        IFeMatrix RemoveColumn(int colIndex);

        bool IsSymmetric();
        void Print();
        void Multiply(double scalar);

        void Add(IFeMatrix other);
        double At(int row, int column);

        double Determinant();
        /// <summary>
        /// TwoDimArray exposes the entries as a plain double[,] for code that works with built-in
        /// arrays.
        /// </summary>
        double[,] TwoDimArray();
    }
}
