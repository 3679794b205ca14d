/*
 * Two backend choices, Core and MathNet; Core is the enum's default value.
 */
namespace Emu.Mathematics
{
    public enum MatrixLibraries
    {
        Core,
        MathNet
    }
}
