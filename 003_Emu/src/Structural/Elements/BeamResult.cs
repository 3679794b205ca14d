/*
 * Mutable value type made of eleven public double fields. Because it is a struct, assigning it
 * copies every field, so edits to a copy leave the source unchanged.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;


namespace Emu.Structural.Elements
{
    public struct BeamResult
    {
        public double x;
        public double N;
        public double Vy;
        public double Vz;
        public double T;
        public double My;
        public double Mz;
        public double u;
        public double v;
        public double w;
        public double fi;
    }
}
