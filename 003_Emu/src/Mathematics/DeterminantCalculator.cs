/*
 * Abstract base whose subclasses compute a determinant for an IFeMatrix.
 */
using Emu.Mathematics.Matrix;

namespace Emu.Mathematics
{
    public abstract class DeterminantCalculator
    {
        public abstract double ComputeDeterminant(IFeMatrix matrix);

        protected DeterminantCalculator()
        { }
    }
}
