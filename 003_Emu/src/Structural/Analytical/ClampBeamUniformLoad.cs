/*
 * Returns the moment W·L·(L/2), which is W·L²/2, and the deflection W·L⁴/(8·E·I); W = 3 and L = 2
 * give a moment of 6.
 */
using System;

namespace Emu.Structural.Analytical
{
    public static class ClampBeamUniformLoad
    {
        public static double ComputeMaxMomentClampedBeamUniformDistLoad(double W, double L)
        {
            return W * L * (L / 2f);
        }

        public static double ComputeMaxDeflectionClampedBeamUniformDistLoad(double W, double L, double E, double I)
        {
            return W * Math.Pow(L, 4) / (8 * E * I);
        }
    }
}
