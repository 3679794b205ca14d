/*
 * Returns the moment P·L and the deflection P·L³/(3·E·I); for P = 10, L = 2 and E·I = 1, these
 * give 20 and 80/3.
 */
using System;

namespace Emu.Structural.Analytical
{
    public static class ClampBeamPointLoad
    {
        public static double ComputeMaxMomentClampedBeamPointLoad(double P, double L)
        {
            return P * L;
        }

        public static double ComputeMaxDeflectionClampedBeamPointLoad(double P, double L, double E, double I)
        {
            return (P * Math.Pow(L, 3)) / (3 * E * I);
        }
    }
}
