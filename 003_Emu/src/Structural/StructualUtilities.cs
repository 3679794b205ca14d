/*
 * Static helpers for checking members: normal and bending stresses, Poisson's ratio, and
 * utilization ratios for biaxial bending and torsion, with factors chosen by cross-section type.
 */
using Emu.Structural.Data;
using Emu.Structural.CrossSection;
using System;
using System.Linq;

namespace Emu.Structural
{
    public static class StructualUtilities
    {
        public static double CalculatePoissonsRatio(double E, double G)
        {
            // From E = 2G(1 + ν). For example, E = 210000 and G = 80769 give about 0.3.
            return E / (2 * G) - 1;
        }

        /// <summary>
        /// Computes web bending and normal stress.
        /// </summary>
        /// <param name="M">bending moment</param>
        /// <param name="I">moment of inertia</param>
        /// <param name="z">distance from the element's neutral axis</param>
        /// <param name="N">normal force</param>
        /// <param name="A">area</param>
        public static double ComputeCombinedBendingNormalStess(double M, double I, double z, double N, double A)
        {
            return ComputeBendingStess(M, I, z) + ComputeNormalStress(N, A);
        }

        public static double ComputeNormalStress(double N, double A)
        {
            return N / A;
        }

        public static double ComputeBendingStess(double M, double I, double z)
        {

            // Elastic bending stress M·z/I. z carries the sign, so fibres on opposite sides of the
            // axis get stresses of opposite sign.
            return (M / I) * z;

        }
        public static double ComputeBiAxialBendingUtilization(double sigmaMxD, double sigmaMyD, double fmxd, double fmyd, double km)
        {
            // Each combination applies km to one axis, and the larger result governs. For example,
            // ratios 0.6 and 0.4 with km 0.7 give 0.88 and 0.82, so the result is 0.88.
            var utilXkmY = sigmaMxD / fmxd + km * (sigmaMyD / fmyd);
            var utilkmXY = km * (sigmaMxD / fmxd) + (sigmaMyD / fmyd);
            return Math.Max(utilXkmY, utilkmXY);

        }
        public static double GetKm(XSection xSec)
        {
            // Solid boxes get km 0.7; every other section type gets 1.
            if (xSec is SolidBox)
                return 0.7;
            return 1;

        }

        public static double ComputeTorsionalUtilization(double tauTorD, double fvd, XSection xSec)
        {
            return tauTorD / (KShape(xSec) * fvd);
        }
        public static double ComputeTorsionalUtilization(double tauTorD, double fvd, double kShape)
        {
            return tauTorD / (kShape * fvd);
        }
        public static double KShape(XSection xSec)
        {
            if (xSec is SolidBox)
            {
                var max = Math.Max(xSec.MaximumDepth, xSec.MaximumWidth);
                var min = Math.Min(xSec.MaximumDepth, xSec.MaximumWidth);
                // The factor grows with the aspect ratio and is capped at 2. For example, 200 by
                // 100 gives 1.3, while 1000 by 100 would give 2.5 and is capped to 2.
                return Math.Min(1.0 + 0.15 * (max / min), 2.0);
            }

            return 1.2; //for cicular sections and IShape..
        }
    }

}
