/*
 * Gives the moment at a point, the deflection P·L³/(48·E·I), the reaction P/2 and the peak moment
 * P·L/4 for a load P. MomentAtX takes x as a fraction of L.
 */
using System;

namespace Emu.Structural.Analytical
{
    public static class SimpBeamPointLoadAtMid
    {
        public static double MomentAtX(double P, double L, double x)
        {
            // x is clamped to 0..1, and the moment is P/2 times the distance to the nearer end: P
            // = 10, L = 4 and x = 0.25 give 5, while x = 0.5 gives 10, the value ComputeMaxMoment
            // returns.
            x = Math.Max(0, x);
            x = Math.Min(1, x);
            double valX = 0;
            if (x < 0.5)
            {
                var ct = x * L;
                valX = P * ct / 2;
            }
            else
            {
                var ct = (1 - x) * L;
                valX = P * ct / 2;
            }
            return valX;
        }

        public static double ComputeMaxDeflection(double P, double L, double E, double I)
        {
            return (P * Math.Pow(L, 3)) / (48 * E * I);
        }

        public static double ComputeReactionForce(double P)
        {
            return P / 2f;
        }

        public static double ComputeMaxMoment(double P, double L)
        {
            return (P * L) / 4f;
        }
    }
}
