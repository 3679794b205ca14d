/*
 * Static class nesting two enums, one for element result kinds and one for integration methods, so
 * callers name them as Enums.ElementResultType and Enums.IntegrationMethod.
 */
using Emu.Structural.Data;

namespace Emu.Structural
{
    public static class Enums
    {
        public enum ElementResultType
        {
            MomentXX,
            MomentYY,
            Torsion,
            MomentTotal,
            ShearXX,
            ShearYY,
        }


        public enum IntegrationMethod
        {
            SymplecticEuler,
            RungeKutta4
        }
    }

}
