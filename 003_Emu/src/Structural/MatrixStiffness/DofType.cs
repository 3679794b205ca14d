/*
 * Six degree-of-freedom labels, X, Y and Z followed by XX, YY and ZZ, valued 0 to 5.
 */
namespace Emu.Structural.MatrixStiffness
{
    public enum DofType
    {
        X,
        Y,
        Z,
        XX,
        YY,
        ZZ
    }
}
