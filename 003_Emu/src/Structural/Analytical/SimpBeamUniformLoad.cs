/*
 * Gives the moment at a fraction x of the span, the deflection 5·W·L⁴/(384·E·I) and the peak
 * moment W·L²/8.
 */
using System;

namespace Emu.Structural.Analytical
{
    public static class SimpBeamUniformLoad
    {
        public static double MomentAtX(double w, double L, double x)
        {
            // After x is clamped to 0..1, the moment is w·a·(L − a)/2 with a = x·L; w = 2, L = 4
            // and x = 0.5 give 4, which matches W·L²/8.
            x = Math.Max(0, x);
            x = Math.Min(1, x);
            var mx = x * L;
            var valX = (w * mx / 2.0) * (L - mx);
            return valX;
        }

        public static double ComputeMaxDeflectionSimplySuppBeamUniformDistLoad(double W, double L, double E, double I)
        {
            return 5 * W * Math.Pow(L, 4) / (384 * E * I);
        }

        public static double ComputeMaxMomentSimplySuppBeamUniformDistLoad(double W, double L)
        {
            return W * Math.Pow(L, 2) / 8;
        }
    }
}
