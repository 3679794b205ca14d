/*
 * Supplies the golden ratio and linear interpolation between two points: ratio 0 gives pt1, 1
 * gives pt2 and 0.5 gives their midpoint.
 */
using System;
using Emu.Geometry.Structs;
namespace Emu.Geometry.Danzer
{
    public class DanzerUtils
    {
        public static readonly double GOLDEN_RATIO = (1 + Math.Sqrt(5)) / 2.0;

        public static EmuPoint GetPointBetween(EmuPoint pt1, EmuPoint pt2, double ratio)
        {
            EmuVector vec = pt2 - pt1;
            return pt1 + vec * ratio;
        }
    }
}
