/*
 * Combines shape properties by adding each shape's own Ix and Iy to its area times the squared
 * centroid offset, and by summing the areas.
 */
using Emu.Structural.CrossSection;
using System;
using System.Collections.Generic;

namespace Emu.Structural.Analytical
{
    public static class ParallelAxisTheorem
    {
        /// <summary>
        /// Combos
        /// </summary>
        /// <param name="shapes"></param>
        /// <returns></returns>
        /// <remarks>Individual Centroid should already be computed</remarks>
        public static SectionProperies Calculate(List<SectionProperies> shapes)
        {
            SectionProperies results = new SectionProperies();
            foreach (var shape in shapes)
            {
                // Ix takes the Y offset and Iy the X offset, so a shape with A = 2, Ix = 1 and
                // centroid Y = 3 adds 1 + 2 · 9 = 19. The result's centroid is not set.
                results.Ix += shape.Ix + shape.A * Math.Pow(Math.Abs(shape.Centroid.Y), 2);
                results.Iy += shape.Iy + shape.A * Math.Pow(Math.Abs(shape.Centroid.X), 2);
                results.A += shape.A;
            }
            return results;
        }
    }
}
