/*
 * Models a solid rectangle from width and height; the constructors and the H and B setters call
 * CalcSectionProperties, so area, Ix, Iy and J follow the dimensions. The static calculators also
 * work alone, and CalculateSectionProperties packs their results into a SectionProperies without
 * creating a section.
 */
using Emu.Geometry.Structs;
using Emu.Visualization;
using System;

namespace Emu.Structural.CrossSection
{
    public class SolidBox : XSection
    {
        private double height;
        private double width;

        /// <summary>
        /// Chains to the four-argument constructor with a null TextIndex.
        /// </summary>
        public SolidBox(int index, double width, double height)
            : this(index, width, height, null)
        {
        }

        public SolidBox(int index, double width, double height, string textIndex)
        {
            Index = index;
            this.height = height;
            this.width = width;
            TextIndex = textIndex;
            CalcSectionProperties();
        }

        public override double ExternalPerimeterLength => height * 2 + width * 2;

        public override double MaximumDepth => height;

        public override double MaximumWidth => width;

        public double H
        {
            get => height; set
            {
                height = value;
                CalcSectionProperties();
            }
        }

        public double B
        {
            get => width; set
            {
                width = value;
                CalcSectionProperties();
            }
        }

        public override EmuPoint[] ComputeGeometricRepresentation(EmuPlane plane)
        {
            return ElementMeshBuilder.BuildRectangularElementMesh(plane, width, height);
        }

        public override void CalcSectionProperties()
        {
            A = CalculateArea(width, height);
            Ix = CalculateIx(width, height);
            Iy = CalculateIy(width, height);
            J = CalculateJ(width, height);
        }

        public static double CalculateArea(double b, double h)
        {
            return b * h;
        }

        public static double CalculateIy(double b, double h)
        {
            // Reuses the Ix formula with the sides swapped, giving h·b³/12; b = 0.2 and h = 0.4
            // give Ix ≈ 0.00107 and Iy ≈ 0.00027.
            return CalculateIx(h, b);
        }

        public static double CalculateIx(double b, double h)
        {
            return b * Math.Pow(h, 3) / 12;
        }

        public static double CalculateJ(double b, double h)
        {
            // Equals b·h³/12 + h·b³/12, which is Ix + Iy for the same rectangle.
            return b * h / 12 * (Math.Pow(b, 2) + Math.Pow(h, 2));
        }

        public static SectionProperies CalculateSectionProperties(double width, double height)
        {
            return new SectionProperies
            {
                Ix = CalculateIx(width, height),
                Iy = CalculateIy(width, height),
                J = CalculateJ(width, height),
                A = CalculateArea(width, height)
            };
        }

        public static string Description(double width, double height)
        {
            // Width prints first, as in "Solid Box:(w=0.2, h=0.4)".
            return String.Format("Solid Box:(w={0}, h={1})", width, height);
        }

        public override String ToString()
        {
            return SolidBox.Description(width, height);
        }
    }
}
