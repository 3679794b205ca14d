/*
 * Holds section properties supplied by the caller instead of deriving them from dimensions.
 * CalcSectionProperties does nothing, so the values set in the constructor or SetProperties stay
 * as given.
 */
using Emu.Geometry.Structs;
using Emu.Visualization;
using System;

namespace Emu.Structural.CrossSection
{
    public class GenericSection : XSection
    {
        /// <summary>
        /// Stores the supplied values without deriving anything.
        /// </summary>
        public GenericSection(int index, double A, double Ix, double Iy, double J)
        {
            Index = index;
            // The parameter A hides the inherited property, hence base.A; the other assignments
            // use this. for the same reason.
            base.A = A; ;
            this.Ix = Ix;
            this.Iy = Iy;
            this.J = J;
        }

        public override double MaximumDepth => throw new NotImplementedException();

        public override double MaximumWidth => throw new NotImplementedException();

        public override double ExternalPerimeterLength => throw new NotImplementedException();

        public override void CalcSectionProperties()
        {
        }

        /// <summary>
        /// Replaces all four values at once, and unlike the box sections, nothing is recomputed
        /// afterwards.
        /// </summary>
        public void SetProperties(double area, double Ix, double Iy, double J)
        {
            A = area;
            this.Ix = Ix;
            this.Iy = Iy;
            this.J = J;
        }

        public override EmuPoint[] ComputeGeometricRepresentation(EmuPlane plane)
        {
            throw new NotImplementedException();
        }

        public static string Description(double A)
        {
            return String.Format("User Defined:(A={0})", A);
        }

        /// <summary>
        /// Describes the section by its area only, as in "User Defined:(A=0.5)".
        /// </summary>
        public override String ToString()
        {
            return GenericSection.Description(A);
        }
    }
}
