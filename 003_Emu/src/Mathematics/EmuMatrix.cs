using Emu.Mathematics.Matrix;

namespace Emu.Mathematics
{
    /// <summary>
    /// Generic Matrix but more towards Scientific others
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EmuMatrix<T> : IMatrix<T>
    {
        private T[,] cells;

        public EmuMatrix(int iSize, int jSize)
        {
            cells = new T[iSize, jSize];
        }

        public T this[int i, int j]
        {
            get => cells[i, j];
            set => cells[i, j] = value;
        }
    }
}
