using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Mathematics.Matrix;
using Emu.Structural.Elements;

namespace Emu.Structural.MatrixStiffness
{
    /// <summary>
    /// Builds the element stiffness matrices of a <see cref="MatrixModel"/> in global axes; rows and
    /// columns follow the element's DegreesOfFreedom.
    /// </summary>
    public class ElementStiffnessMatrixFactory
    {
        public ElementStiffnessMatrixFactory()
        {
        }

        /// <summary>
        /// 6x6 stiffness of a bar over the X, Y, Z dofs of its two nodes: G^T * Kle * G.
        /// </summary>
        public IFeMatrix BuildBarElementMatrix(MatrixBar bar)
        {
            IFeMatrix G = BarStiffnessMatrixBuilder.CreateGMatrix(BarStiffnessMatrixBuilder.CreateNMatrix(bar));
            return G.Transpose().Multiply(BarStiffnessMatrixBuilder.CreateKleMatrix(bar)).Multiply(G);
        }

        /// <summary>
        /// 12x12 stiffness of a 3-D Euler-Bernoulli beam (CALFEM beam3e): G^T * Kle * G. Local dofs
        /// per node u, v, w, fi, rot_y, rot_z with x along the beam (see
        /// <see cref="BernoulliBeamStiffnessMatrixBuilder"/>); bending in the local xz plane uses the
        /// section's Ix, bending in the local xy plane its Iy, torsion G*J.
        /// </summary>
        public IFeMatrix BuildBernoulliBeamStiffnessMatrix(MatrixBeam beam)
        {
            double L = beam.Length, E = beam.Material.E;
            double EIy = E * beam.CrossSection.Ix, EIz = E * beam.CrossSection.Iy;
            double a = E * beam.CrossSection.A / L, f = beam.Material.G * beam.CrossSection.J / L;
            double b = 12 * EIz / (L * L * L), c = 6 * EIz / (L * L), h = 2 * EIz / L;
            double d = 12 * EIy / (L * L * L), e = 6 * EIy / (L * L), g = 2 * EIy / L;

            IFeMatrix Kle = MatrixFactory.CreateDefaultMatrix(new double[,]
            {
                {  a,  0,  0,  0,     0,     0, -a,  0,  0,  0,     0,     0 },
                {  0,  b,  0,  0,     0,     c,  0, -b,  0,  0,     0,     c },
                {  0,  0,  d,  0,    -e,     0,  0,  0, -d,  0,    -e,     0 },
                {  0,  0,  0,  f,     0,     0,  0,  0,  0, -f,     0,     0 },
                {  0,  0, -e,  0, 2 * g,     0,  0,  0,  e,  0,     g,     0 },
                {  0,  c,  0,  0,     0, 2 * h,  0, -c,  0,  0,     0,     h },
                { -a,  0,  0,  0,     0,     0,  a,  0,  0,  0,     0,     0 },
                {  0, -b,  0,  0,     0,    -c,  0,  b,  0,  0,     0,    -c },
                {  0,  0, -d,  0,     e,     0,  0,  0,  d,  0,     e,     0 },
                {  0,  0,  0, -f,     0,     0,  0,  0,  0,  f,     0,     0 },
                {  0,  0, -e,  0,     g,     0,  0,  0,  e,  0, 2 * g,     0 },
                {  0,  c,  0,  0,     0,     h,  0, -c,  0,  0,     0, 2 * h }
            });

            IFeMatrix G = BernoulliBeamStiffnessMatrixBuilder.CalculateTransformationMatrixG(beam.InnerBeam);
            return G.Transpose().Multiply(Kle).Multiply(G);
        }
    }

    /// <summary>
    /// Matrices of a two-node bar that carries only axial force.
    /// </summary>
    public static class BarStiffnessMatrixBuilder
    {
        /// <summary>
        /// 1x2 strain of the axial end displacements: strain = B * [u1; u2].
        /// </summary>
        public static IFeMatrix CreateBMatrix(ILineElement<IMatrixNode> e)
        {
            return MatrixFactory.CreateDefaultMatrix(new double[,] { { -1 / e.Length, 1 / e.Length } });
        }

        /// <summary>
        /// 1x3 direction cosines of the bar axis.
        /// </summary>
        public static IFeMatrix CreateNMatrix(ILineElement<IMatrixNode> e)
        {
            EmuVector n = e.LineVector;
            n.Unitize();
            return MatrixFactory.CreateDefaultMatrix(new double[,] { { n.X, n.Y, n.Z } });
        }

        /// <summary>
        /// 2x6 [[n, 0], [0, n]]: turns the global translations of both ends into axial ones.
        /// </summary>
        public static IFeMatrix CreateGMatrix(IFeMatrix n)
        {
            IFeMatrix zero = MatrixFactory.CreateDefaultMatrix(n.RowCount, n.ColumnCount);
            return MatrixUtilities.CreateNestedMatrix(new IFeMatrix[,] { { n, zero }, { zero, n } });
        }

        /// <summary>
        /// 2x2 local stiffness EA/L * [[1, -1], [-1, 1]].
        /// </summary>
        public static IFeMatrix CreateKleMatrix(MatrixBar bar)
        {
            IFeMatrix Kle = MatrixFactory.CreateDefaultMatrix(new double[,] { { 1, -1 }, { -1, 1 } });
            Kle.Multiply(bar.Material.E * bar.CrossSection.A / bar.Length);
            return Kle;
        }
    }
}
