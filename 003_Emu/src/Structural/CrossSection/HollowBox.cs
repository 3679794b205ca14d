/*
 * Models a rectangular tube from outer width, outer depth and wall thickness, deriving area, Ix,
 * Iy and J by closed-form formulas. The constructor and each of the H, B and Thickness setters
 * call CalcSectionProperties, so the stored properties stay in step with the dimensions after any
 * change.
 */
using Emu.Geometry.Structs;
using Emu.Visualization;
using System;

namespace Emu.Structural.CrossSection
{
    public class HollowBox : XSection
    {
        private double thickness;
        private double width;
        private double depth;

        /// <summary>
        /// Defaults to index -1 and a 0.1 by 0.2 box with 0.01 walls; by the area formula below,
        /// that is 0.02 − 0.08 · 0.18 = 0.0056.
        /// </summary>
        public HollowBox()
            : this(-1, 0.1, 0.2, 0.01)
        {
        }

        public HollowBox(int index, double width, double depth, double thickness)
        {
            Index = index;
            this.width = width;
            this.depth = depth;
            this.thickness = thickness;
            CalcSectionProperties();
        }

        public override double ExternalPerimeterLength => 2 * width + 2 * depth;

        public override double MaximumDepth => depth;

        public override double MaximumWidth => width;

        public double H
        {
            get => depth; set
            {
                depth = value;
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

        public double Thickness
        {
            get => thickness; set
            {
                thickness = value;
                CalcSectionProperties();
            }
        }

        public override void CalcSectionProperties()
        {
            A = CalculateArea(width, depth, thickness);
            Ix = CalculateIx(width, depth, thickness);
            Iy = CalculateIy(width, depth, thickness);
            J = CalculateJ(width, depth, thickness);
        }

        public static double CalculateArea(double b, double h, double t)
        {
            // Outer rectangle minus the inner void, whose sides are each reduced by two wall
            // thicknesses.
            return b * h - (b - 2 * t) * (h - 2 * t);
        }

        // See https://en.wikipedia.org/wiki/List_of_second_moments_of_area
        public static double CalculateIy(double b, double h, double t)
        {
            // Iy uses the width cubed and Ix the depth cubed, each as the outer rectangle minus
            // the inner one.
            return (h * Math.Pow(b, 3) / 12) - ((h - 2 * t) * Math.Pow(b - 2 * t, 3) / 12);
        }

        // See https://en.wikipedia.org/wiki/List_of_second_moments_of_area
        public static double CalculateIx(double b, double h, double t)
        {
            return (b * Math.Pow(h, 3) / 12) - ((b - 2 * t) * Math.Pow(h - 2 * t, 3) / 12);
        }

        /// <summary>
        /// Works on the wall centreline lengths b − t and h − t: the numerator is
        /// 2·t²·(b−t)²·(h−t)² and the denominator is t·((b−t)+(h−t)).
        /// </summary>
        public static double CalculateJ(double b, double h, double t)
        {

            // Ref: http://www.roarkformulas.com/Sample%20Pages/Roark_08-13.pdf see page 290
            var num = 2 * t * t * Math.Pow(b - t, 2) * Math.Pow(h - t, 2);
            var denom = (b - t) * t + (h - t) * t;
            return num / denom;
        }

        public override EmuPoint[] ComputeGeometricRepresentation(EmuPlane plane)
        {
            // Only the outer width and depth are passed, so the thickness does not affect the
            // returned points.
            return ElementMeshBuilder.BuildRectangularElementMesh(plane, width, depth);
        }

        public static string Description(double maxDepth, double maxWidth, double thickness)
        {
            // maxDepth is argument {0} but prints as h, so the default box gives "Hollow
            // Box:(w=0.1, h=0.2, t=0.01)".
            return String.Format("Hollow Box:(w={1}, h={0}, t={2})", maxDepth, maxWidth, thickness);
        }

        public override String ToString()
        {
            return HollowBox.Description(MaximumDepth, MaximumWidth, Thickness);
        }
    }
}
