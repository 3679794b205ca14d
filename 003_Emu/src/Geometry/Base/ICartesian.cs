/*
 * Describes a three-coordinate entity with settable X, Y and Z, a read-only Length, and access to
 * one coordinate by an integer axis.
 */
namespace Emu.Geometry.Base
{
    public interface ICartesian
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }

        double Length { get; }

        double GetCoordinate(int axis);
    }
}
