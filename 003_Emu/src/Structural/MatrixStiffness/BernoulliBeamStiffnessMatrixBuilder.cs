using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.Elements;
using System.Collections.Generic;

namespace Emu.Structural.MatrixStiffness
{
    /// <summary>
    /// 3-D Euler-Bernoulli beam after CALFEM (beam3e/beam3s). Local axes: x along the beam, y the X
    /// axis of the beam's CoordStart (made perpendicular to x), z = x cross y. Local dofs per node:
    /// u, v, w, fi (about x), rot_y, rot_z. Bending in the local xz plane (My, Vz) uses the section's
    /// Ix, bending in the local xy plane (Mz, Vy) its Iy, torsion G*J.
    /// </summary>
    public static class BernoulliBeamStiffnessMatrixBuilder
    {
        /// <summary>
        /// 12x12 block diagonal of the 3x3 rotation n from global to local axes (local = G * global),
        /// the rows of n being the local x, y and z axes.
        /// </summary>
        public static IFeMatrix CalculateTransformationMatrixG(Beam beam)
        {
            EmuVector n1 = beam.LineVector;
            n1.Unitize();
            EmuVector n3 = EmuVector.CrossProduct(n1, beam.CoordStart.XAxis);
            n3.Unitize();
            EmuVector n2 = EmuVector.CrossProduct(n3, n1);
            double[,] n = { { n1.X, n1.Y, n1.Z }, { n2.X, n2.Y, n2.Z }, { n3.X, n3.Y, n3.Z } };

            IFeMatrix G = MatrixFactory.CreateDefaultMatrix(12, 12);
            for (int block = 0; block < 12; block += 3)
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        G[block + i, block + j] = n[i, j];
            return G;
        }

        /// <summary>
        /// Section forces and displacements at nStations evenly spaced points from start to end (a
        /// single station sits at mid-span). q = {qx, qy, qz, qw} is the load per length in local
        /// axes (qw a torque), ed the 12x1 global displacements u1, v1, w1, rx1, ry1, rz1, u2, ...
        /// Displacements u, v, w, fi of the results are local.
        /// </summary>
        public static List<BeamResult> beam3s(Beam beam, double[] q, IFeMatrix ed, int nStations)
        {
            double L = beam.InitialLength;
            double EA = beam.Material.E * beam.CrossSection.A, GK = beam.Material.G * beam.CrossSection.J;
            double EIy = beam.Material.E * beam.CrossSection.Ix, EIz = beam.Material.E * beam.CrossSection.Iy;
            double qx = q[0], qy = q[1], qz = q[2], qw = q[3];

            IFeMatrix a = CalculateTransformationMatrixG(beam).Multiply(ed);

            // Each field is a polynomial plus the particular solution of its load; the polynomial
            // takes the local end values less that particular solution. rot_y = -dw/dx.
            double u1 = (a[6, 0] - a[0, 0]) / L + qx * L / (2 * EA);
            double fi1 = (a[9, 0] - a[3, 0]) / L + qw * L / (2 * GK);
            double[] v = Cubic(a[1, 0], a[5, 0], a[7, 0] - qy * L * L * L * L / (24 * EIz), a[11, 0] - qy * L * L * L / (6 * EIz), L);
            double[] w = Cubic(a[2, 0], -a[4, 0], a[8, 0] - qz * L * L * L * L / (24 * EIy), -a[10, 0] - qz * L * L * L / (6 * EIy), L);

            List<BeamResult> results = new List<BeamResult>();
            for (int i = 0; i < nStations; i++)
            {
                double x = nStations == 1 ? L / 2.0 : i * L / (nStations - 1);
                BeamResult r = new BeamResult();
                r.x = x;
                r.u = a[0, 0] + u1 * x - qx * x * x / (2 * EA);
                r.v = v[0] + v[1] * x + v[2] * x * x + v[3] * x * x * x + qy * x * x * x * x / (24 * EIz);
                r.w = w[0] + w[1] * x + w[2] * x * x + w[3] * x * x * x + qz * x * x * x * x / (24 * EIy);
                r.fi = a[3, 0] + fi1 * x - qw * x * x / (2 * GK);
                r.N = EA * (u1 - qx * x / EA);
                r.T = GK * (fi1 - qw * x / GK);
                r.Mz = EIz * (2 * v[2] + 6 * v[3] * x + qy * x * x / (2 * EIz));
                r.My = -EIy * (2 * w[2] + 6 * w[3] * x + qz * x * x / (2 * EIy));
                r.Vy = -EIz * (6 * v[3] + qy * x / EIz);
                r.Vz = -EIy * (6 * w[3] + qz * x / EIy);
                results.Add(r);
            }

            return results;
        }

        /// <summary>
        /// Coefficients c0..c3 of c0 + c1 x + c2 x^2 + c3 x^3 with values f1, f2 and slopes s1, s2
        /// at x = 0 and x = L.
        /// </summary>
        private static double[] Cubic(double f1, double s1, double f2, double s2, double L)
        {
            return new double[]
            {
                f1,
                s1,
                (3 * (f2 - f1) - (2 * s1 + s2) * L) / (L * L),
                (2 * (f1 - f2) + (s1 + s2) * L) / (L * L * L)
            };
        }
    }
}
